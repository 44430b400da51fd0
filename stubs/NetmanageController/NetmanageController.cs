// Stand-in for the Netmanage controllers on the network (a device, not rebuilt): it listens for
// the netmanage requests on the loopback address, and answers a refresh (command 1000) with one
// response packet per controller of its configuration, built by Evberen.Netmanage.Core's own
// protocol classes and sent back to the sender's address at the reply port. It never broadcasts.
// An edit-communication request (command 1002) for one of its MAC addresses sets that
// controller's IP address, subnet mask, gateway and NetBIOS name (each whose mode is not 0), which
// later refreshes report; mode 2 also stores them in the configuration file.
// Usage: mono NetmanageController.exe [configuration.xml] (default: NetmanageController.xml beside it)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;

using Evberen.Netmanage.Core.Communication;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Controller;

namespace NetmanageController
{
	public class Program
	{
		// The packet header: MAC address (18), command (4), version (2), checksum (2), size (4).
		private const int HeaderSize = 30;

		public static void Main(string[] args)
		{
			string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetmanageController.xml");
			XmlDocument configuration = new XmlDocument();
			configuration.Load(path);
			XmlElement root = configuration.DocumentElement;
			IPAddress listenAddress = IPAddress.Parse(root.GetAttribute("ListenAddress"));
			if (!IPAddress.IsLoopback(listenAddress))
			{
				throw new ArgumentException("The stand-in controller listens on a loopback address only.");
			}
			int replyPort = int.Parse(root.GetAttribute("ReplyPort"));

			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
			socket.Bind(new IPEndPoint(listenAddress, int.Parse(root.GetAttribute("ListenPort"))));
			Console.WriteLine("Netmanage controller stand-in listening on " + socket.LocalEndPoint);

			NetManageReceiveProtocol protocol = new NetManageReceiveProtocol();
			byte[] buffer = new byte[2048];
			while (true)
			{
				EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
				int length = socket.ReceiveFrom(buffer, ref sender);
				byte[] request = new byte[length];
				Array.Copy(buffer, request, length);
				protocol.EncodeDecode(request);

				int command = 0;
				short version = 0;
				NetManageProtocolHeader header = length >= HeaderSize ? new NetManageProtocolHeader(request, 0) : null;
				if (header != null && header.Command == (int)NetManageProtocol.Command.RequestEditCommunication && Checksum.GetChecksumIsOk(request, length, HeaderSize - 6))
				{
					Edit(root, path, header.MacAddress, request, length);
					continue;
				}
				if (!NetManageReceiveProtocol.CheckHeader(request, length, ref command, ref version) || command != (int)NetManageProtocol.Command.RequestPublish)
				{
					Console.WriteLine("Ignored a packet of " + length + " bytes (command " + command + ") from " + sender);
					continue;
				}

				IPEndPoint replyEndPoint = new IPEndPoint(((IPEndPoint)sender).Address, replyPort);
				foreach (XmlElement controller in root.SelectNodes("Controller"))
				{
					string[] values = new string[ControllerDefinition.ColMaxCount];
					values[ControllerDefinition.OffsetMacAddress] = controller.GetAttribute("MacAddress");
					values[ControllerDefinition.OffsetSignalstate] = "0";
					values[ControllerDefinition.OffsetController] = controller.GetAttribute("Controller");
					values[ControllerDefinition.OffsetIpaddress] = controller.GetAttribute("IpAddress");
					values[ControllerDefinition.OffsetSubnetmask] = controller.GetAttribute("SubnetMask");
					values[ControllerDefinition.OffsetGateway] = controller.GetAttribute("Gateway");
					values[ControllerDefinition.OffsetNetbiosname] = controller.GetAttribute("NetbiosName");
					values[ControllerDefinition.OffsetDhcpstate] = "0";
					values[ControllerDefinition.OffsetFwversion] = controller.GetAttribute("FirmwareVersion");
					values[ControllerDefinition.OffsetNodeName] = controller.GetAttribute("NodeName");
					NetManageSendProtocol response = new NetManageSendProtocol(NetManageProtocol.SendAllMacAddress, (int)NetManageProtocol.Command.ResponsePublish, 1);
					foreach (string value in values)
					{
						response.AddElement(value == null ? "" : value);
					}
					socket.SendTo(response.CreateSendBuffer(), replyEndPoint);
					Console.WriteLine("Answered the refresh of " + sender + " for " + values[ControllerDefinition.OffsetMacAddress] + " at " + replyEndPoint);
				}
			}
		}

		/// <summary>
		/// The request's values: user, password, then IP address, subnet mask, gateway and NetBIOS
		/// name, each followed by its mode (0 leaves it, 1 sets it, 2 sets and stores it).
		/// </summary>
		private static void Edit(XmlElement root, string path, string macAddress, byte[] request, int length)
		{
			XmlElement controller = null;
			foreach (XmlElement candidate in root.SelectNodes("Controller"))
			{
				if (candidate.GetAttribute("MacAddress") == macAddress)
				{
					controller = candidate;
				}
			}
			string[] values = null;
			if (controller == null || !NetManageReceiveProtocol.GetDataBlockFormatString(request, HeaderSize, length, ref values, 10) || values.Length < 10)
			{
				Console.WriteLine("Ignored an edit-communication request for " + macAddress);
				return;
			}
			string[] attributes = { "IpAddress", "SubnetMask", "Gateway", "NetbiosName" };
			bool store = false;
			for (int i = 0; i < attributes.Length; i++)
			{
				string mode = values[3 + 2 * i];
				if (mode != "0")
				{
					controller.SetAttribute(attributes[i], values[2 + 2 * i]);
				}
				store |= mode == "2";
			}
			if (store)
			{
				root.OwnerDocument.Save(path);
			}
			Console.WriteLine("Edited the communication of " + macAddress + ": " + controller.OuterXml);
		}
	}
}
