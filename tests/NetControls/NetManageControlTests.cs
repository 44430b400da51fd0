using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Evberen.Controls.CommandBar;
using Evberen.Controls.PLCConnect;
using Evberen.Netmanage.Controls;
using Evberen.Netmanage.Controls.CommandBar;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.List;
using GlacialComponents.Controls;
using Xunit;

namespace Evberen.Tests.NetControls
{
	/// <summary>
	/// The "search network" window of the connect panel: the controller list of a tool-side
	/// CoreEntry, fed by a server CoreEntry from the answers of the stand-in Netmanage controller
	/// (bin/NetmanageController.exe), and the favourites bar.
	/// </summary>
	public class NetManageControlTests
	{
		private static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// The settings shipped in bin/PD-Netmanage, installed where CoreEntry reads them.
		/// </summary>
		private static void InstallSettings()
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evberen", CoreEntry.SettingsApplicationName, CoreEntry.SettingsVersion);
			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PD-Netmanage", CoreEntry.SettingsVersion)))
			{
				string installed = Path.Combine(folder, Path.GetFileName(file));
				if (!File.Exists(installed))
				{
					File.Copy(file, installed);
				}
			}
		}

		private static Process StartController(string macAddress, string ipAddress)
		{
			string configuration = Path.Combine(Path.GetTempPath(), "netmanage-controller-" + Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(configuration,
				"<NetmanageController ListenAddress=\"127.0.0.1\" ListenPort=\"27127\" ReplyPort=\"27126\">" +
				"<Controller MacAddress=\"" + macAddress + "\" Controller=\"2\" IpAddress=\"" + ipAddress + "\" FirmwareVersion=\"V2.4.0\" NodeName=\"C600_1\" />" +
				"</NetmanageController>");
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetmanageController.exe") + "\" \"" + configuration + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			Process controller = Process.Start(start);
			// It prints one line once it listens.
			controller.StandardOutput.ReadLine();
			return controller;
		}

		/// <summary>
		/// The tool side runs on a thread of its own that ends with the test: the named mutex its
		/// CoreEntry takes (and never releases) is then given up, as when the tool process ends,
		/// and does not keep the Netmanage server of later tests alive.
		/// </summary>
		[Fact]
		public void ListShowsTheAnnouncedControllerAndTheDetailViewItsValues()
		{
			Exception failure = null;
			Thread tool = new Thread(delegate()
			{
				try
				{
					ListAndDetailView();
				}
				catch (Exception exception)
				{
					failure = exception;
				}
			});
			tool.SetApartmentState(ApartmentState.STA);
			tool.Start();
			tool.Join();
			if (failure != null)
			{
				throw new Exception(failure.Message, failure);
			}
		}

		private static void ListAndDetailView()
		{
			InstallSettings();
			string macAddress = "00:80:F4:" + new Random().Next(0x1000000).ToString("X6").Insert(4, ":").Insert(2, ":");
			Process controller = StartController(macAddress, "127.0.0.9");
			CoreEntry tool = null;
			try
			{
				using (CoreEntry server = new CoreEntry(true))
				using (Form form = new Form())
				{
					server.StartListening();
					try
					{
						form.Size = new System.Drawing.Size(700, 420);
						// Titled as the server's window, the tool finds the running server (the
						// server CoreEntry above) and starts no PD-NetmanageServer.exe of its own.
						form.Text = server.EngineSettings.NetmanageServerTitle;
						NetManageControl netManageControl = new NetManageControl();
						netManageControl.Dock = DockStyle.Fill;
						form.Controls.Add(netManageControl);
						// Init before the control is shown: its Load then starts listening and
						// refreshes.
						netManageControl.Init();
						tool = (CoreEntry)typeof(NetManageControl).GetField("coreEntry", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(netManageControl);
						form.Show();

						CtrlControllerGlobalView globalView = (CtrlControllerGlobalView)netManageControl.Controls.Find("ctrlControllerGlobalView2", true)[0];
						CtrlControllerDetailView detailView = new CtrlControllerDetailView();
						form.Controls.Add(detailView);
						ListColumnSet detailColumns = new ListColumnSet("Detail");
						detailColumns.AddControllerColumn("MacAddress");
						detailColumns.AddControllerColumn("IP_Address");
						detailColumns.AddControllerColumn("FW_Version");
						detailView.Init(tool, globalView, detailColumns);

						Pump(delegate { return globalView.GetController().GetController(macAddress) != null; });
						Assert.NotNull(globalView.GetController().GetController(macAddress));
						Application.DoEvents();

						globalView.SelectController(macAddress);
						Assert.Equal("127.0.0.9", netManageControl.IPAddress);
						GlacialList detailList = (GlacialList)detailView.Controls[0];
						Assert.Equal(3, detailList.Items.Count);
						string[] values = new string[3];
						for (int i = 0; i < 3; i++)
						{
							values[i] = detailList.Items[i].SubItems[0].Text + "=" + detailList.Items[i].SubItems[1].Text;
						}
						Assert.Contains("MacAddress=" + macAddress, values);
						Assert.Contains("IP_Address=127.0.0.9", values);
						Assert.Contains("FW_Version=V2.4.0", values);
					}
					finally
					{
						server.StopListening();
						server.ControllersDataArchive.RemoveController(macAddress);
					}
				}
			}
			finally
			{
				// The control stops its CoreEntry but never disposes it.
				if (tool != null)
				{
					tool.Dispose();
				}
				controller.Kill();
				controller.WaitForExit();
			}
		}

		[Fact]
		public void EditedCommunicationIsReportedByTheNextRefresh()
		{
			InstallSettings();
			string macAddress = "00:80:F4:" + new Random().Next(0x1000000).ToString("X6").Insert(4, ":").Insert(2, ":");
			Process controller = StartController(macAddress, "127.0.0.9");
			try
			{
				using (CoreEntry server = new CoreEntry(true))
				{
					server.StartListening();
					try
					{
						Assert.True(server.EditCommunication(macAddress, "User", "Password", "127.0.0.10", 1, "255.0.0.0", 1, "127.0.0.1", 1, "C600_2", 1));
						server.RefreshCommunication();
						Pump(delegate { return server.ControllersDataArchive.GetControllerData(macAddress) != null; });

						Evberen.Netmanage.Core.Controller.Controller edited = new Evberen.Netmanage.Core.Controller.Controller(server.ControllersDataArchive.GetControllerData(macAddress));
						Assert.Equal("127.0.0.10", edited["IP_Address"]);
						Assert.Equal("255.0.0.0", edited["IP_SubNetMask"]);
						Assert.Equal("C600_2", edited["NetbiosName"]);
					}
					finally
					{
						server.StopListening();
						server.ControllersDataArchive.RemoveController(macAddress);
					}
				}
			}
			finally
			{
				controller.Kill();
				controller.WaitForExit();
			}
		}

		[Fact]
		public void FavoriteFilterComesBackThroughXml()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<Favorites><Favorite name=\"Line A\"><id name=\"00:80:F4:00:00:01\" description=\"C600 / 127.0.0.2 / Press\" /><id name=\"00:80:F4:00:00:02\" description=\"\" /></Favorite><Favorite name=\"Line B\" /></Favorites>");
			using (Form form = new Form())
			{
				CommandBarManager manager = new CommandBarManager(form);
				CtrlFavoriteCommandBar saved = new CtrlFavoriteCommandBar(manager);
				saved.FromXml(document.DocumentElement);

				CtrlFavoriteCommandBar loaded = new CtrlFavoriteCommandBar(manager);
				loaded.FromXml(saved.ToXml());
				System.Collections.ArrayList filterList = null;
				bool filterIsEnabled = false;
				loaded.FilterChanged += delegate(System.Collections.ArrayList list, bool enabled) { filterList = list; filterIsEnabled = enabled; };
				loaded.SelectedFilter = "Line A";

				Assert.True(filterIsEnabled);
				Assert.Equal(new object[] { "00:80:F4:00:00:01", "00:80:F4:00:00:02" }, filterList.ToArray());
				Assert.Equal(document.DocumentElement.OuterXml, loaded.ToXml().OuterXml);
			}
		}

		[Fact]
		public void FavoriteMenuItemsHaveTheirTexts()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<Favorites><Favorite name=\"Line A\" /></Favorites>");
			using (Form form = new Form())
			{
				CtrlFavoriteCommandBar favorites = new CtrlFavoriteCommandBar(new CommandBarManager(form));
				favorites.FromXml(document.DocumentElement);

				// "New favorite" and the favourite's own menu: Select, Rename, Delete.
				System.Collections.ArrayList items = new System.Collections.ArrayList(favorites.GetMenu());
				items.AddRange(favorites.GetMenuItems("Line A"));
				int named = 0;
				foreach (CommandBarItem item in items)
				{
					if (!(item is CommandBarSeparator) && !(item is CommandBarMenu))
					{
						Assert.False(string.IsNullOrEmpty(item.Text));
						named++;
					}
				}
				Assert.Equal(4, named);
			}
		}
	}
}
