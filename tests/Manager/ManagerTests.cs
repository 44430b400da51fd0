using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Evberen.Tests.Common;
using Evberen.Utility.Events;
using PDInfoGUIServices.Communication;
using PDInfoManager;
using Xunit;

namespace Evberen.Tests.Manager
{
	using File = System.IO.File;
	using Manager = PDInfoManager.Manager;

	/// <summary>
	/// PDInfoManager and PDInfoGUIServices through Manager.Instance, against the stand-in controller.
	/// </summary>
	public class ManagerTests
	{
		/// <summary>
		/// The sample controller with a customer.scf (the C400, one drive and the RTB) and a running
		/// IEC application with one data element.
		/// </summary>
		private static void CreateController(string firmware)
		{
			string dir = ControllerFolder.Create();
			File.WriteAllText(Path.Combine(dir, "controller.ini"), "type=C400/VxWorks/5.4/32\nfirmware=" + firmware + "\niec=running\n");
			File.WriteAllText(Path.Combine(dir, "ide0", "customer.scf"), "5F 02020000 ffffffff\n10 02010001 02020000\n20 02020040 02020000\n");
			File.AppendAllText(Path.Combine(dir, "parameters.txt"), "0x02020030 = 2\n");
			Directory.CreateDirectory(Path.Combine(dir, "ram0"));
			Directory.CreateDirectory(Path.Combine(dir, "application"));
			File.WriteAllText(Path.Combine(dir, "ram0", "diag_com.pd"), "<diag_com><version>1.0</version><marker_area_start_address>100</marker_area_start_address></diag_com>");
			File.WriteAllText(Path.Combine(dir, "application", "list.xml"), "<list><data_element id=\"1\" name=\"views\" type=\"xml\"/></list>");
			File.WriteAllText(Path.Combine(dir, "application", "1.xml"), "<datasections><datasection name=\"default\"><node name=\"Axis1\"/></datasection></datasections>");
		}

		private static void WaitFor(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(done());
		}

		/// <summary>
		/// Connects to the controller and runs the whole update; returns the errors it reports.
		/// </summary>
		private static ArrayList ConnectAndUpdate()
		{
			bool connected = false;
			ArrayList errors = null;
			Manager.ConnectResultHandler onConnect = delegate(bool success, Evberen.Com.ConnectErrors error) { connected = success; };
			Manager.ResultWithErrorListHandler onUpdate = delegate(ArrayList list) { errors = list; };
			Manager.Instance.ConnectFinished += onConnect;
			Manager.Instance.UpdateDataFinished += onUpdate;
			try
			{
				Manager.Instance.ConnectStart("127.0.0.1");
				WaitFor(() => connected);
				Assert.True(Manager.Instance.UpdateDataStart());
				WaitFor(() => errors != null);
			}
			finally
			{
				Manager.Instance.ConnectFinished -= onConnect;
				Manager.Instance.UpdateDataFinished -= onUpdate;
				Manager.Instance.Disconnect();
			}
			return errors;
		}

		[Fact]
		public void UpdateDataReadsApplicationDataMessageLoggerParametersAndSercosConfiguration()
		{
			CreateController("V00.24.33");

			Assert.Empty(ConnectAndUpdate());

			XmlNode logger = Manager.Instance.Data.GetMessageLoggers().SelectSingleNode("(//messagelogger)[last()]");
			Assert.Contains("Axis 1 not ready", logger.OuterXml);
			XmlNode objectPar = Manager.Instance.Data.GetObjectPar();
			Assert.Equal("Running", objectPar.SelectSingleNode("obj[@objectid='C400']/par[@pid='IecState']/@value").Value);
			Assert.Equal("123456", objectPar.SelectSingleNode("obj/par[@pid='SerialNumber']/@value").Value);
			Assert.Equal("02010001", objectPar.SelectSingleNode("obj/obj[@objectid='MC4']/@id").Value);
			Assert.Equal("ring closed", objectPar.SelectSingleNode("obj/obj[@name='RTB']/par[@pid='RingStatus']/@value").Value);
			Assert.Null(objectPar.SelectSingleNode("//par[@value='not readable']"));
			Assert.NotNull(Manager.Instance.Data.GetApplicationData().SelectSingleNode("datasections/datasection[@name='default']/node"));
			XmlNode sercos = Manager.Instance.Data.GetSercosConfigInfo();
			Assert.Equal("ring closed", sercos.Attributes["ringstatus_parameter"].Value);
			Assert.Equal(3, sercos.SelectNodes("SERCOS_CONFIG_INFO_VERSION1/SCI/SCI_ENTRY").Count);
		}

		[Fact]
		public void FirmwareWithoutOwnDescriptionIsReadWithTheNextLowerOne()
		{
			CreateController("V00.24.53");

			Assert.Equal(new object[] { Manager.Errors.FallbackIni }, ConnectAndUpdate().ToArray());
			Assert.Equal("OV002433_PacDriveC400.ini", Manager.Instance.FallbackIni);
			Assert.Equal("Running", Manager.Instance.Data.GetObjectPar().SelectSingleNode("obj/par[@pid='IecState']/@value").Value);
		}

		[Fact]
		public void AnUpdateThatFailsInTheSercosPhaseLetsTheNextOneStart()
		{
			CreateController("V00.24.33");
			bool connected = false;
			ArrayList errors = null;
			int reports = 0;
			Manager.ConnectResultHandler onConnect = delegate(bool success, Evberen.Com.ConnectErrors error) { connected = success; };
			Manager.ResultWithErrorListHandler onUpdate = delegate(ArrayList list) { errors = list; };
			// The second report of 850 permille, which opens the Sercos phase, fails.
			Manager.ProgressHandler onProgress = delegate(uint permille)
			{
				if (permille == 850 && ++reports == 2)
					throw new InvalidOperationException("progress");
			};
			Manager.Instance.ConnectFinished += onConnect;
			Manager.Instance.UpdateDataFinished += onUpdate;
			try
			{
				Manager.Instance.ConnectStart("127.0.0.1");
				WaitFor(() => connected);
				Manager.Instance.CurrentComProgress += onProgress;
				Assert.True(Manager.Instance.UpdateDataStart());
				WaitFor(() => errors != null);
				Manager.Instance.CurrentComProgress -= onProgress;
				Assert.Equal(new object[] { Manager.Errors.ReadSCI }, errors.ToArray());

				errors = null;
				Assert.True(Manager.Instance.UpdateDataStart());
				WaitFor(() => errors != null);
				Assert.Empty(errors);
			}
			finally
			{
				Manager.Instance.CurrentComProgress -= onProgress;
				Manager.Instance.ConnectFinished -= onConnect;
				Manager.Instance.UpdateDataFinished -= onUpdate;
				Manager.Instance.Disconnect();
			}
		}

		[Fact]
		public void AMessageLoggerSavedOverALongerFileLeavesNothingOfIt()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, new string('x', 10000));
			string text = "Messagelogger\nNo;Date;Time;Class;Code;Source;Axis;Text\n1;2026-01-05;10:00:01;Info;100;System;0;started\n";
			Manager.Instance.Data.AddMessageLogger(MessageloggerFile.FileToXml(text, "id", "42"));

			Manager.Instance.SaveMessageLogger(42, file);

			Assert.Equal(MessageloggerFile.XmlToFile(Manager.Instance.Data.GetMessageLogger(42)), File.ReadAllText(file));
			File.Delete(file);
		}

		[Fact]
		public void SavedPdiFileLoadsBackTheSameData()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdi");
			Manager.Instance.Data.AddMessageLogger(MessageloggerFile.FileToXml("Messagelogger\nNo;Date;Time;Class;Code;Source;Axis;Text\n1;2026-01-05;10:00:01;Info;100;System;0;started\n", "id", "1"));
			Manager.Instance.Data.AddConnectionLogEntry("saved");
			string saved = Manager.Instance.Data.GetRoot().OuterXml;

			Manager.Instance.SaveData(file);
			Manager.Instance.Data.Reset();
			Manager.Instance.LoadData(file);

			Assert.Equal(saved, Manager.Instance.Data.GetRoot().OuterXml);
			File.Delete(file);
		}

		[Fact]
		public void FileOfAnIncompatibleVersionIsRefused()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(file, "<pdinfo version=\"2.0.0.0\"><data><userinfo/></data></pdinfo>");

			Assert.Throws<XmlData.DataFileNotCompatibleException>(() => Manager.Instance.LoadData(file));
			Assert.Null(Manager.Instance.Data.GetUserInfo());
			File.Delete(file);
		}

		/// <summary>
		/// Stands for the connect page of PD-Info: records the parameters it is shown with.
		/// </summary>
		private class ConnectPage : IEventPage
		{
			public Hashtable Shown;
			public string Pagename { get { return "connect"; } }
			public void ShowPageEvent(Hashtable parameters, bool isTop) { Shown = parameters; }
			public ArrayList GetDataIds() { return new ArrayList(); }
			public void DataChanged() { }
			public void ParamPageEvent(Hashtable parameters) { }
			public bool ApproveHide() { return true; }
			public void HidePageEvent() { }
		}

		[Fact]
		public void UpdateDataWhileOfflineAsksForTheConnectPage()
		{
			Manager.Instance.Disconnect();
			ConnectPage page = new ConnectPage();
			EventManager.Instance.RegisterPage(page, null);
			try
			{
				Assert.True(GUIComManager.Instance.DoCommunication(ExecuteCom.UpdateData, "home", "home"));
				Assert.Equal("connect", page.Shown["action"]);
			}
			finally
			{
				GUIComManager.Instance.ConnectCanceled();
				EventManager.Instance.UnRegisterPage(page);
			}
		}
	}
}
