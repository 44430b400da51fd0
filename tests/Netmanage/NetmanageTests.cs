using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.CommandLine;
using Evberen.Netmanage.Core.Commands;
using Evberen.Netmanage.Core.Communication;
using Evberen.Netmanage.Core.Communication.Packages;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Exceptions;
using Evberen.NetmanageServer;
using Xunit;

namespace Evberen.Tests.Netmanage
{
	/// <summary>
	/// The netmanage core and server: response packets of the controllers, the controller archive
	/// shared by the server and the tools, and the server's autokill. The settings files shipped in
	/// bin/PD-Netmanage are installed into the all users folder where CoreEntry reads them.
	/// </summary>
	public class NetmanageTests
	{
		private static readonly string SettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evberen", CoreEntry.SettingsApplicationName, CoreEntry.SettingsVersion);

		public NetmanageTests()
		{
			Directory.CreateDirectory(SettingsFolder);
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PD-Netmanage", CoreEntry.SettingsVersion)))
			{
				string installed = Path.Combine(SettingsFolder, Path.GetFileName(file));
				if (!File.Exists(installed))
				{
					File.Copy(file, installed);
				}
			}
		}

		/// <summary>
		/// A response as a controller sends it, built by the core's own protocol classes.
		/// </summary>
		private static byte[] NewResponse(string macAddress, string controllerType, string ipAddress, string firmwareVersion)
		{
			LegacyControllerNetmanagePackage package = new LegacyControllerNetmanagePackage();
			package.MacAddress = macAddress;
			package.Controller = controllerType;
			package.IpAddress = ipAddress;
			package.FirmwareVersion = firmwareVersion;
			return package.CreatePublicResponse();
		}

		[Fact]
		public void ResponsePacketIsParsedIntoControllerData()
		{
			NetManageReceiveProtocol protocol = new NetManageReceiveProtocol();
			byte[] packet = NewResponse("00:80:F4:00:00:0A", "2", "127.0.0.5", "V2.4.0");
			protocol.EncodeDecode(packet);

			ControllerData controllerData = new ControllerData(ControllerDefinition.ColMaxCount);
			Assert.True(controllerData.Init(protocol, new Request(packet, packet.Length, null)));

			Controller controller = new Controller(controllerData);
			Assert.Equal("00:80:F4:00:00:0A", controller.Id);
			Assert.Equal("PacDrive C600", controller["Controller"]);
			Assert.Equal("127.0.0.5", controller["IP_Address"]);
			Assert.Equal("V2.4.0", controller["FW_Version"]);
		}

		[Fact]
		public void SignalCommandsAreTakenAsTheirUsageSpellsThem()
		{
			Assert.Contains("-NetmanageSignalOn <macAddress>", NetmanageCommandLineParser.GetUsage());
			Assert.IsType<NetmanageSignalCommand>(NetmanageCommandLineParser.Parse(new string[] { "-NetmanageCommand", "-NetmanageSignalOn", "00:80:F4:00:00:0A" }));
			Assert.IsType<NetmanageSignalCommand>(NetmanageCommandLineParser.Parse(new string[] { "-NetmanageCommand", "-NetmanageSignalOff", "00:80:F4:00:00:0A" }));
		}

		[Fact]
		public void PacketWithWrongChecksumIsRefused()
		{
			NetManageReceiveProtocol protocol = new NetManageReceiveProtocol();
			byte[] packet = NewResponse("00:80:F4:00:00:0B", "1", "127.0.0.6", "V1.0");
			protocol.EncodeDecode(packet);
			packet[24] ^= 0xFF;

			ControllerData controllerData = new ControllerData(ControllerDefinition.ColMaxCount);
			IllegalNetManageProtocolException exception = Assert.Throws<IllegalNetManageProtocolException>(() => controllerData.Init(protocol, new Request(packet, packet.Length, null)));
			Assert.Contains("checksum", exception.Message);
		}

		[Fact]
		public void ArchiveWrittenByServerIsReadByTool()
		{
			string macAddress = "00:80:F4:" + new Random().Next(0x1000000).ToString("X6").Insert(4, ":").Insert(2, ":");
			using (CoreEntry server = new CoreEntry(true))
			using (CoreEntry tool = new CoreEntry(false))
			{
				server.StartListening();
				try
				{
					using (UdpClient controller = new UdpClient())
					{
						byte[] packet = NewResponse(macAddress, "1", "127.0.0.7", "V1.2.3");
						controller.Send(packet, packet.Length, "127.0.0.1", server.EngineSettings.ReceiveSocketPort);
					}

					DateTime end = DateTime.Now.AddSeconds(5);
					while (tool.ControllersDataArchive.GetControllerData(macAddress) == null && DateTime.Now < end)
					{
						Thread.Sleep(50);
					}
					Controller received = new Controller(tool.ControllersDataArchive.GetControllerData(macAddress));
					Assert.Equal("PacDrive MAx-4", received["Controller"]);
					Assert.Equal("127.0.0.7", received["IP_Address"]);
					Assert.Equal("V1.2.3", received["FW_Version"]);
				}
				finally
				{
					server.StopListening();
					server.ControllersDataArchive.RemoveController(macAddress);
				}
			}
		}

		[Fact]
		public void ControllerThatDoesntAnswerBecomesDeletableAndIsRemoved()
		{
			NetManageReceiveProtocol protocol = new NetManageReceiveProtocol();
			byte[] packet = NewResponse("00:80:F4:00:00:0C", "3", "127.0.0.8", "V3.0");
			ControllerData controllerData = new ControllerData(ControllerDefinition.ColMaxCount);
			controllerData.Init(protocol, new Request(packet, packet.Length, null));
			using (CoreEntry tool = new CoreEntry(false))
			{
				IControllersDataArchive archive = tool.ControllersDataArchive;
				tool.EngineSettings.DeleteTimeout = 0;
				archive.SetControllerData(controllerData);
				Assert.Equal(ControllerData.LifeState.ALIVE, archive.GetControllerData("00:80:F4:00:00:0C").ControllerLifeState);

				Thread.Sleep(20);
				archive.UpdateDeletableControllerTimeouts(null);
				Assert.Equal(ControllerData.LifeState.DELETABLE, archive.GetControllerData("00:80:F4:00:00:0C").ControllerLifeState);

				tool.RemoveDeletables();
				Assert.Null(archive.GetControllerData("00:80:F4:00:00:0C"));
			}
		}

		[Fact]
		public void ServerEndsWhenNoToolHoldsTheKillMutex()
		{
			EngineSettings engineSettings = new EngineSettings(Path.Combine(SettingsFolder, "Engine.Settings.xml"));
			engineSettings.Load();
			Thread serverThread = new Thread(() => { using (new Engine(true)) { } });
			serverThread.IsBackground = true;

			using (Mutex toolMutex = new Mutex(true, engineSettings.NetmanageKillWaitName))
			{
				serverThread.Start();
				Assert.False(serverThread.Join(3000));
				toolMutex.ReleaseMutex();
			}
			Assert.True(serverThread.Join(5000));
		}
	}
}
