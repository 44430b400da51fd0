using System;
using System.Threading;
using System.Windows.Forms;
using Evberen.Com;
using Evberen.Controls.PLCConnect;
using Evberen.Tests.Common;
using Evberen.Utility.Settings;
using Xunit;

namespace Evberen.Tests.NetControls
{
	/// <summary>
	/// The connection panel of PD-Info's connect page, shown in a form as the connect page shows
	/// it, against the PD-ALI stand-in controller (stubs/Win2PDLayer).
	/// </summary>
	public class PLCConnectControlTests
	{
		private static Form Show(PLCConnectControl control)
		{
			Form form = new Form();
			form.Size = new System.Drawing.Size(640, 360);
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			form.Show();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void StartConnectsOverTcpIpAndANewControlLoadsTheChoiceBack()
		{
			ControllerFolder.Create();
			IComDriver driver = ComFactory.Instance.Create("pdali");
			bool finished = false;
			bool success = false;
			ConnectStartHandler onFinished = delegate(object sender, bool ok, ConnectErrors error) { finished = true; success = ok; };
			driver.ConnectStartFinishedEvent += onFinished;
			try
			{
				PLCConnectControl control = new PLCConnectControl();
				using (Form form = Show(control))
				{
					control.CommunicationType = CommunicationType.TcpIp;
					control.IPAddress = "127.0.0.1";
					// The connect page starts the connection from the control's StartClick.
					bool started = false;
					control.StartClick += delegate { started = control.ConnectStart(); };
					((Button)control.Controls.Find("blueButtonStart", true)[0]).PerformClick();
					Assert.True(started);

					DateTime end = DateTime.Now.AddSeconds(10);
					while (!finished && DateTime.Now < end)
					{
						Application.DoEvents();
						Thread.Sleep(5);
					}
					Assert.True(success);
					Assert.True(driver.IsConnected);
				}
				driver.Disconnect();
			}
			finally
			{
				driver.ConnectStartFinishedEvent -= onFinished;
			}

			// The next control reads what Start wrote into the user settings file.
			SettingsManager.UserFile.Load();
			PLCConnectControl next = new PLCConnectControl();
			using (Show(next))
			{
				Assert.Equal(CommunicationType.TcpIp, next.CommunicationType);
				Assert.Equal("127.0.0.1", next.IPAddress);
			}
		}

		[Fact]
		public void StoredTypeWhosePanelIsHiddenIsNotActivated()
		{
			SettingsManager.UserFile.Set("PLCConnect", "CommunicationType", "tcpip");
			PLCConnectControl control = new PLCConnectControl();
			using (Show(control))
			{
				control.TcpIpVisible = false;
				control.LoadLastSettings();

				Assert.Equal(CommunicationType.None, control.CommunicationType);
				Assert.False(control.ConnectStart());
			}
		}
	}
}
