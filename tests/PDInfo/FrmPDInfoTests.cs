using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evberen.Com;
using Evberen.Tests.Common;
using Evberen.Utility.Events;
using Evberen.Utility.Printing;
using PD_Info;
using PD_Info.Ctrl;
using PD_Info.Commandline;
using Xunit;

namespace Evberen.Tests.PDInfo
{
	/// <summary>
	/// The main form, in an application domain of its own, so that its subscriptions to the
	/// Manager singleton end with it. Main runs there first (with -help), which makes PD-Info.exe
	/// the entry assembly and sets up the string tables as in the program.
	/// </summary>
	public class FrmPDInfoTests
	{
		static void InProgramDomain(CrossAppDomainDelegate test, params string[] data)
		{
			string bin = Path.GetDirectoryName(typeof(FrmPDInfo).Assembly.Location);
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = bin;
			setup.ConfigurationFile = Path.Combine(bin, "PD-Info.exe.config");
			AppDomain domain = AppDomain.CreateDomain("PD-Info", null, setup);
			try
			{
				domain.ExecuteAssembly(Path.Combine(bin, "PD-Info.exe"), new string[] { "-help" });
				for (int i = 0; i < data.Length; i += 2)
					domain.SetData(data[i], data[i + 1]);
				domain.DoCallBack(test);
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		[Fact]
		public void MainFormOpensOnTheHomePage()
		{
			InProgramDomain(ShowHomePage);
		}

		static void ShowHomePage()
		{
			using (FrmPDInfo form = new FrmPDInfo("PacDrive Diagnostics"))
			{
				form.Show();
				Application.DoEvents();
				IEventPage top = EventManager.Instance.GetTopControl();
				Assert.Equal("home", top.Pagename);
				Assert.True(((Control) top).Visible);
			}
		}

		[Fact]
		public void ConnectGatewayConnectsWithTheGivenParameters()
		{
			ControllerFolder.Create();
			InProgramDomain(ConnectGateway);
		}

		static void ConnectGateway()
		{
			IComDriver driver = ComFactory.Instance.Create("pdali");
			driver.GetDialogParameters().SetTcpIpConnection("127.0.0.1", "");
			string base64 = driver.GetCommunicationParametersAsBase64();
			// The last connection went to another TCP/IP address, which the connect page shows.
			Evberen.Utility.Settings.SettingsManager.UserFile.Set("PLCConnect", "CommunicationType", "tcpip");
			Evberen.Utility.Settings.SettingsManager.UserFile.Set("PLCConnect", "tcpiptarget", "198.51.100.77");
			Command connect = new Command("connect");
			Command gateway = new Command("gateway");
			gateway.Parameters.Add("base64", base64);
			connect.SubCommands.Add(gateway);
			try
			{
				using (FrmPDInfo form = new FrmPDInfo("PacDrive Diagnostics"))
				{
					form.Show();
					Application.DoEvents();
					// The connect page with its address box active, as after a user typed in it.
					EventManager.Instance.ShowPage("connect");
					Application.DoEvents();
					object page = EventManager.Instance.GetTopControl();
					Control plcConnect = (Control) page.GetType().GetField("plcConnectControl1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
					Control address = plcConnect.Controls.Find("txtIPAddress", true)[0];
					address.Select();
					CommandLine.Instance.baseCommand.SubCommands.Add(connect);
					EventManager.Instance.ShowPage("connect[action='connect_commandline']");
					DateTime end = DateTime.Now.AddSeconds(20);
					while (!PDInfoManager.Manager.Instance.IsConnected && DateTime.Now < end)
					{
						Application.DoEvents();
						Thread.Sleep(10);
					}
					Assert.True(PDInfoManager.Manager.Instance.IsConnected);
					Assert.Equal("127.0.0.1", PDInfoManager.Manager.Instance.GetComParInstanceName());
					PDInfoManager.Manager.Instance.Disconnect();
				}
			}
			finally
			{
				ControllerFolder.ReleaseDriver();
			}
		}

		[Fact]
		public void PlugInPagesAreOfferedForPrintWithTheirContent()
		{
			InProgramDomain(PrintViewPage);
		}

		static void PrintViewPage()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			PrintPage("view", folder);
			string html = File.ReadAllText(Path.Combine(folder, "index.html"));
			Directory.Delete(folder, true);
			Assert.Contains("headline('View')", html);
			Assert.Contains("PacDrive", html);
			Assert.Contains("IecState", html);
		}

		[Fact]
		public void TheSercosPageIsPrintedWithItsDrawing()
		{
			InProgramDomain(PrintSercosPage);
		}

		static void PrintSercosPage()
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml("<sercosconfiginfo><SERCOS_CONFIG_INFO_VERSION1><SCI><SCI_ENTRY LogAdr=\"0x02010001\" DeviceType=\"1\" Address=\"1\" PhysicalPosition=\"0\" ControllerType=\"MC-4\" MotorType=\"\" /></SCI></SERCOS_CONFIG_INFO_VERSION1></sercosconfiginfo>");
			PDInfoManager.Manager.Instance.Data.SetSercosConfigInfo(doc.DocumentElement);
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			// A folder named with a backslash, as PrintManager names the one below the program.
			PrintPage("sercosvisu", folder + "\\print");
			string html = File.ReadAllText(Path.Combine(folder, "print", "index.html"));
			bool drawing = File.Exists(Path.Combine(folder, "print", "SercosVisu.png"));
			Directory.Delete(folder, true);
			Assert.Contains("headline('Sercos')", html);
			Assert.True(drawing);
		}

		/// <summary>
		/// Prints the named page of the main form, with the object parameters of a controller.
		/// </summary>
		static void PrintPage(string pagename, string folder)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml("<objectpar><obj name=\"PacDrive\" id=\"02020000\" objectid=\"C400\" icon1=\"C400.ico\">" +
				"<par pid=\"IecState\" logaddr=\"02020030\" datatype=\"USINT\" datatypesize=\"1\" fieldtype=\"DEC\" value=\"2\" /></obj></objectpar>");
			PDInfoManager.Manager.Instance.Data.SetObjectPar(doc.DocumentElement);
			// The plug-ins lie beside PD-Info.exe, not beside the test runner.
			typeof(CtrlPlugIn).GetField("DLLPATHintern", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.GetDirectoryName(typeof(FrmPDInfo).Assembly.Location));
			using (FrmPDInfo form = new FrmPDInfo("PacDrive Diagnostics"))
			{
				form.Show();
				Application.DoEvents();
				IPrintPage found = null;
				foreach (IPrintPage page in PrintManager.Instance.GetPrintablePages())
				{
					// Only named pages are offered; the Sercos page's inner view has no name.
					Assert.False(string.IsNullOrEmpty(page.PrintPageName));
					if (page is IEventPage && ((IEventPage) page).Pagename == pagename)
						found = page;
				}
				Assert.NotNull(found);

				PrintManager.Instance.Print(new ArrayList(new object[] { found }), folder);
			}
		}

		[Fact]
		public void FileOpenedFromTheCommandLineIsSentByMail()
		{
			string outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("EVBEREN_MAPI_OUTBOX", outbox);
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdi");
			InProgramDomain(SaveFile, "file", file);

			InProgramDomain(OpenAndSend, "file", file);

			Assert.Single(Directory.GetFiles(outbox, "*.pdi", SearchOption.AllDirectories));
		}

		static void SaveFile()
		{
			PDInfoManager.Manager.Instance.Data.AddConnectionLogEntry("saved by the test", false);
			PDInfoManager.Manager.Instance.SaveData((string) AppDomain.CurrentDomain.GetData("file"));
		}

		static void OpenAndSend()
		{
			Command open = new Command("open");
			open.Parameters.Add("file", AppDomain.CurrentDomain.GetData("file"));
			CommandLine.Instance.baseCommand.SubCommands.Add(open);
			using (FrmPDInfo form = new FrmPDInfo("PacDrive Diagnostics"))
			{
				form.Show();
				Application.DoEvents();
				object home = EventManager.Instance.GetTopControl();
				Button send = (Button) home.GetType().GetField("frameButtonEMail", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(home);
				Assert.True(send.Enabled);
				send.PerformClick();
			}
		}
	}
}
