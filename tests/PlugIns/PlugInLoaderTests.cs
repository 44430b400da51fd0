using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Evberen.Controls.Elements.TabbedAdv.Controls;
using PD_Info.Ctrl;
using PDI_ApplicationData;
using Xunit;

namespace Evberen.Tests.PlugIns
{
	using Manager = PDInfoManager.Manager;

	/// <summary>
	/// PD-Info's own loader, CtrlPlugIn, on a folder with copies of the plug-in dlls.
	/// </summary>
	public class PlugInLoaderTests
	{
		/// <summary>
		/// The generic views register with PrintManager.Instance, which names its files after the
		/// entry assembly that the test runner's AppDomain lacks, so the test gives it its own.
		/// </summary>
		private class PrintManager : Evberen.Utility.Printing.PrintManager
		{
		}

		private const string Plugin =
			"<plugin><button text=\"Application {0}\" /><pages><page viewname=\"communicationLog\"><button text=\"Log\" /></page></pages>" +
			"<views><view name=\"communicationLog\" showtype=\"generic\" title=\"Log\"><columns /><xpaths /></view></views></plugin>";

		private static void SetApplicationData(int plugins)
		{
			string xml = "<application_data><plugins>";
			for (int i = 1; i <= plugins; i++)
				xml += string.Format(Plugin, i);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml + "</plugins><datasections><datasection name=\"default\" /></datasections></application_data>");
			Manager.Instance.Data.SetApplicationData(doc.DocumentElement);
		}

		private static string[] TabNames(CtrlPlugIn ctrl)
		{
			TabbedAdv tabs = (TabbedAdv)ctrl.Controls.Find("tabbedAdv1", false)[0];
			string[] names = new string[tabs.TabPages.Count];
			for (int i = 0; i < names.Length; i++)
				names[i] = tabs.TabPages[i].Name;
			return names;
		}

		[Fact]
		public void PlugInsBecomeTabsByRankAndApplicationDataYieldsGenericViewTabs()
		{
			// PDI_General has no PlugInConfig and is passed over.
			string dir = Path.Combine(Path.GetTempPath(), "evberen-plugins-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string bin = Path.GetDirectoryName(typeof(CtrlPlugIn).Assembly.Location);
			foreach (string name in new string[] { "PDI_General", "PDI_View", "PDI_UserData", "PDI_SercosVisu", "PDI_ApplicationData" })
				File.Copy(Path.Combine(bin, name + ".dll"), Path.Combine(dir, name + ".dll"));
			// A file that is no assembly is passed over, and the others still load.
			File.WriteAllText(Path.Combine(dir, "PDI_Broken.dll"), "no assembly");
			typeof(CtrlPlugIn).GetField("DLLPATHintern", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
			typeof(PrintManager).BaseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new PrintManager());

			Manager.Instance.Data.Reset();
			SetApplicationData(1);
			using (Form form = new Form())
			{
				CtrlPlugIn ctrl = new CtrlPlugIn();
				form.Controls.Add(ctrl);
				ctrl.InitializePlugIns();

				Assert.Equal(new string[] { "General_1", "tabsercosvisu", "tabuserdata", "tabview" }, TabNames(ctrl));
				CtrlPlugInGeneral general = (CtrlPlugInGeneral)ctrl.Controls.Find("CtrlPlugInGeneral", false)[0];
				Assert.IsAssignableFrom<CtrlGenericView>(general.Controls[0]);

				// New application data rebuilds the generic-view tabs ahead of the ranked ones.
				SetApplicationData(2);
				Assert.Equal(new string[] { "General_1", "General_2", "tabsercosvisu", "tabuserdata", "tabview" }, TabNames(ctrl));
				Assert.Equal(2, ctrl.Controls.Find("CtrlPlugInGeneral", false).Length);
			}
		}
	}
}
