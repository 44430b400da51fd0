using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using PDI_ApplicationData;
using PDI_SercosVisu;
using PDI_SercosVisu.SercosVisu;
using Xunit;

namespace Evberen.Tests.PlugIns
{
	using Manager = PDInfoManager.Manager;

	/// <summary>
	/// The Sercos tab: Xml2Components and GraphInfo with the shipped component descriptions, and
	/// the page itself without a configuration.
	/// </summary>
	public class SercosVisuTests
	{
		private const string Drive = "<SCI_ENTRY LogAdr=\"0x0201000{0}\" DeviceType=\"1\" Address=\"{0}\" PhysicalPosition=\"0\" ControllerType=\"MC-4\" MotorType=\"\" />";

		private static XmlNode Node(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		/// <summary>
		/// The component descriptions shipped beside the plug-in.
		/// </summary>
		private static ComponentDescriptionList Descriptions()
		{
			using (FileStream fs = File.OpenRead(Path.Combine(Path.GetDirectoryName(typeof(Manager).Assembly.Location), "ExternalResource", "PDI_SercosVisu", "ComponentDescriptions.xml")))
			{
				return (ComponentDescriptionList)new XmlSerializer(typeof(ComponentDescriptionList)).Deserialize(fs);
			}
		}

		[Fact]
		public void ThreeDrivesAreLaidOutInARingWithTheController()
		{
			ComponentDescriptionList descriptions = Descriptions();
			XmlNode sercos = Node("<sercosconfiginfo><SERCOS_CONFIG_INFO_VERSION1><SCI>" + string.Format(Drive, 1) + string.Format(Drive, 2) + string.Format(Drive, 3) + "</SCI></SERCOS_CONFIG_INFO_VERSION1></sercosconfiginfo>");
			XmlNode objpar = Node("<objectpar><obj name=\"PacDrive\" id=\"02020000\" objectid=\"C400\"><par pid=\"RingStatus\" value=\"ring closed\" /></obj></objectpar>");

			Xml2Components converter = new Xml2Components();
			converter.SetComponentDescriptionList(descriptions);
			ArrayList devices = converter.GetDevices(sercos, objpar);
			GraphInfo graph = new GraphInfo(new SercosPanel(), descriptions);
			graph.SetFacilityConfiguration(devices, objpar);

			// The controller, the three drives and a motor below each drive.
			Assert.Equal(7, devices.Count);
			Device controller = (Device)devices[0];
			Assert.Equal(11, controller.DeviceType);
			ArrayList drives = new ArrayList();
			foreach (Device device in devices)
			{
				if (device.DeviceType == 1)
					drives.Add(device);
			}
			Assert.Equal(3, drives.Count);

			// The ring: controller → drive 1 → drive 2 → drive 3 → controller, each motor on its drive.
			Device previous = controller;
			foreach (Device drive in drives)
			{
				Assert.Same(previous, drive.GetConnectorByFunction("in").ConnectedConnector.ParentDevice);
				Assert.Equal(18, drive.GetConnectorByFunction("1").ConnectedConnector.ParentDevice.DeviceType);
				Assert.Same(drive, graph.GetComponent(new System.Drawing.Point(drive.Coordinates.X + 10, drive.Coordinates.Y + 10)));
				previous = drive;
			}
			Assert.Same(controller, previous.GetConnectorByFunction("out").ConnectedConnector.ParentDevice);
		}

		[Fact]
		public void ASelectedDriveShowsItsParameters()
		{
			XmlNode sercos = Node("<sercosconfiginfo><SERCOS_CONFIG_INFO_VERSION1><SCI>" + string.Format(Drive, 1) + "</SCI></SERCOS_CONFIG_INFO_VERSION1></sercosconfiginfo>");
			XmlNode objpar = Node("<objectpar><obj name=\"C400\" id=\"02020000\" objectid=\"C400\">" +
				"<obj name=\"MC4_0\" id=\"02010001\" objectid=\"MC4\"><par pid=\"DiagCode\" value=\"0\" /><par pid=\"Temperature\" value=\"35\" /></obj></obj></objectpar>");
			Xml2Components converter = new Xml2Components();
			converter.SetComponentDescriptionList(Descriptions());
			Device drive = null;
			foreach (Device device in converter.GetDevices(sercos, objpar))
			{
				if (device.DeviceType == 1)
					drive = device;
			}

			// As the page does on a selection: the drive's view, filled from the object parameters.
			XmlDocument description = new XmlDocument();
			description.LoadXml(drive.GetXMLParameterNode().OuterXml);
			CtrlGenericView view = CtrlGenericView.CreateView(description);
			view.UpdateData(objpar);

			string rows = "";
			foreach (ListViewItem item in view.List.Items)
				rows += item.SubItems[0].Text + "=" + (item.SubItems.Count > 1 ? item.SubItems[1].Text : "") + ";";
			Assert.Contains("DiagCode=0;", rows);
			Assert.Contains("Temperature=35;", rows);
		}

		[Fact]
		public void WithoutSercosConfigurationThePageShowsItsNoDataText()
		{
			Manager.Instance.Data.Reset();
			using (Form form = new Form())
			{
				CtrlPlugInSercosVisu page = new CtrlPlugInSercosVisu();
				form.Controls.Add(page);
				form.Show();
				page.DataChanged();
				Application.DoEvents();

				Assert.True(page.Controls.Find("lblNoDataAvailable", true)[0].Visible);
			}
		}
	}
}
