using System.Collections;
using System.Xml;
using PDInfoManager;
using PDInfoPlugInBase;
using PDI_General;

namespace PDI_ApplicationData
{
	/// <summary>
	/// Builds one tab for each plug-in entry of the application data: its views are generic
	/// views, its menu the toggle buttons of CtrlDetailGeneral. The pages are named General_1,
	/// General_2, ... in the order of the entries.
	/// </summary>
	public class PlugInConfig : PlugInConfigBase
	{
		public ArrayList GetPlugInEntries()
		{
			ArrayList pluginEntries = new ArrayList();

			XmlNode applicationData = Manager.Instance.Data.GetApplicationData();
			if (applicationData == null)
			{
				return pluginEntries;
			}

			int counter = 1;
			foreach (XmlNode pluginNode in applicationData.SelectNodes("plugins/plugin"))
			{
				string pagename = "General_" + counter++;

				PlugInEntryDescription entry = new PlugInEntryDescription();
				entry.assembly = this.GetType().Assembly;
				entry.tabname = pagename;
				CtrlDetailGeneral menuDetailGeneral = new CtrlDetailGeneral("detail" + pagename, pagename, pluginNode, pagename);
				entry.menudetailcontrol = menuDetailGeneral;
				entry.plugincontrol = new CtrlPlugInGeneral(menuDetailGeneral, pagename, pluginNode.SelectNodes("views/view"));

				pluginEntries.Add(entry);
			}
			return pluginEntries;
		}
	}
}
