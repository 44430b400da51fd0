using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Evberen.Controls.Elements.TreeListView;
using PDI_ApplicationData;
using PDI_UserData;
using PDI_View;
using PDInfoPlugInBase;
using Xunit;

namespace Evberen.Tests.PlugIns
{
	using Manager = PDInfoManager.Manager;

	/// <summary>
	/// The View and User data tabs on Manager.Data.
	/// </summary>
	public class PageTests
	{
		[Fact]
		public void TheViewListsTheObjectTreeWithItsParameters()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<objectpar><obj name=\"PacDrive\" id=\"02020000\" objectid=\"C400\" icon1=\"C400.ico\">" +
				"<par pid=\"IecState\" logaddr=\"02020030\" datatype=\"USINT\" datatypesize=\"1\" fieldtype=\"DEC\" value=\"2\" />" +
				"<obj name=\"Axis1\" id=\"02010001\" objectid=\"MC4\" icon1=\"MC4.ico\" /></obj></objectpar>");
			Manager.Instance.Data.Reset();
			Manager.Instance.Data.SetObjectPar(doc.DocumentElement);

			using (CtrlPlugInView page = new CtrlPlugInView())
			{
				page.DataChanged();

				TreeListView list = (TreeListView)page.Controls.Find("list", true)[0];
				TreeListViewItem controller = list.Items[0];
				Assert.Equal("PacDrive", controller.Text);
				Assert.Equal(2, controller.Items.Count);
				Assert.Equal("Value", list.Columns[2].Text);
			}
		}

		[Fact]
		public void TheMachineNameEnteredIsKeptInTheSavedFile()
		{
			Manager.Instance.Data.Reset();
			string file = Path.Combine(Path.GetTempPath(), "evberen-userdata-" + Guid.NewGuid().ToString("N") + ".pdi");
			using (CtrlPlugInUserData page = new CtrlPlugInUserData())
			{
				page.Controls.Find("txtControllerHardware", true)[0].Text = "HW-1";
				page.Controls.Find("txtMachineName", true)[0].Text = "Line 7";

				Assert.True(page.ApproveHide());
			}
			Manager.Instance.Data.Save(file);
			Manager.Instance.Data.Reset();
			Manager.Instance.Data.Load(file);

			Assert.Equal("Line 7", Manager.Instance.Data.GetUserInfo().SelectSingleNode("machinename").InnerText);
		}

		/// <summary>
		/// Sets the application data: the given plug-ins and the default data section's content.
		/// </summary>
		private static void SetApplicationData(string plugins, string data)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<application_data>" + plugins + "<datasections><datasection name=\"default\">" + data + "</datasection></datasections></application_data>");
			Manager.Instance.Data.SetApplicationData(doc.DocumentElement);
		}

		/// <summary>
		/// Sets application data with one plug-in of one page, whose view has the given columns and
		/// xpaths, and builds that plug-in's control as PD-Info does.
		/// </summary>
		private static Control ApplicationDataPage(string columnsAndXpaths, string data)
		{
			SetApplicationData("<plugins><plugin><button text=\"Line data\" /><pages><page viewname=\"main\"><button text=\"Main\" /></page></pages>" +
				"<views><view name=\"main\" showtype=\"generic\" title=\"Main\">" + columnsAndXpaths + "</view></views></plugin></plugins>", data);
			return (Control)((PlugInEntryDescription)new PDI_ApplicationData.PlugInConfig().GetPlugInEntries()[0]).plugincontrol;
		}

		[Fact]
		public void ASortedGenericViewKeepsEachGroupHeaderOnTop()
		{
			SetApplicationData("", "<a><item name=\"Delta\" /><item name=\"Alpha\" /><item name=\"Charlie\" /></a><b><item name=\"Echo\" /><item name=\"Bravo\" /></b>");
			XmlDocument view = new XmlDocument();
			view.LoadXml("<view name=\"axes\" showtype=\"generic\" title=\"Axes\" sortorder=\"ascending\" sortcolumn=\"0\">" +
				"<columns><column coltext=\"Name\" attributename=\"name\" colwidth=\"100\" /></columns><xpaths>" +
				"<xpath grouptext=\"Group A\" groupsortorder=\"ascending\" groupsortcolumn=\"0\">a/item</xpath>" +
				"<xpath grouptext=\"Group B\" groupsortorder=\"ascending\" groupsortcolumn=\"0\">b/item</xpath></xpaths></view>");

			using (Form form = new Form())
			{
				CtrlGenericView page = CtrlGenericView.CreateView(view);
				form.Controls.Add(page);
				form.Show();
				// The second refresh fills the list with the sorter of the first in place.
				page.DataChanged();
				page.DataChanged();

				ListView list = page.List;
				string[] rows = new string[list.Items.Count];
				for (int i = 0; i < rows.Length; i++)
					rows[i] = list.Items[i].Text;
				Assert.Equal(new string[] { "Group A", "Alpha", "Charlie", "Delta", "Group B", "Bravo", "Echo" }, rows);
			}
		}

		[Fact]
		public void AnApplicationDataPageListsItsRows()
		{
			using (Control general = ApplicationDataPage("<columns><column coltext=\"Axis\" attributename=\"name\" colwidth=\"100\" /></columns><xpaths><xpath>axis</xpath></xpaths>",
				"<axis name=\"Gripper X\" />"))
			{
				ListView list = ((CtrlGenericView)general.Controls[0]).List;
				Assert.Equal("Axis", list.Columns[0].Text);
				Assert.Equal("Gripper X", list.Items[0].Text);
			}
		}

		[Fact]
		public void AFirstColumnWithoutDataIsDroppedAndTheNextShowsItsOwnCells()
		{
			using (Control general = ApplicationDataPage("<showoptions showonlycolumnswithexistingdata=\"true\" /><columns><column coltext=\"Lot\" attributename=\"lot\" colwidth=\"100\" />" +
				"<column coltext=\"Axis\" attributename=\"name\" colwidth=\"100\" /></columns><xpaths><xpath>axis</xpath></xpaths>", "<axis name=\"Gripper X\" />"))
			{
				ListView list = ((CtrlGenericView)general.Controls[0]).List;
				Assert.Equal("Axis", list.Columns[0].Text);
				Assert.Equal("Gripper X", list.Items[0].Text);
			}
		}

		[Fact]
		public void AViewFilledWhileHiddenPutsItsGroupRowOnItsRowWhenShown()
		{
			using (Form form = new Form())
			{
				form.Show();
				Control general = ApplicationDataPage("<columns><column coltext=\"Lot\" attributename=\"name\" colwidth=\"100\" /></columns><xpaths><xpath grouptext=\"Nordstahl\">lot</xpath></xpaths>",
					"<lot name=\"L-100\" />");
				CtrlGenericView view = (CtrlGenericView)general.Controls[0];
				// As EventManager does with the views of a page that are not shown: the view is
				// hidden before its first paint, and shown later.
				form.Controls.Add(general);
				view.Visible = false;
				Application.DoEvents();
				view.Visible = true;
				Application.DoEvents();

				Evberen.Controls.Elements.ListView.ListView list = view.List;
				Assert.Equal(list.Items[0].Bounds.Top, list.GetEmbeddedControl(0, 0).Top);
			}
		}
	}
}
