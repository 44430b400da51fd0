// Stand-in for the Netmanage controllers on the network (a device, not rebuilt): it listens for
// the netmanage requests on the loopback address, and answers a refresh (command 1000) with one
// response packet per controller of its configuration, built by Evberen.Netmanage.Core's own
// protocol classes and sent back to the sender's address at the reply port. It never broadcasts.
// Usage: mono NetmanageController.exe [configuration.xml] (default: NetmanageController.xml beside it)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;

using Evberen.Netmanage.Core.Communication.Packages;
using Evberen.Netmanage.Core.Communication.Protocol;

namespace NetmanageController
{
	public class Program
	{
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
				if (!NetManageReceiveProtocol.CheckHeader(request, length, ref command, ref version) || command != (int)NetManageProtocol.Command.RequestPublish)
				{
					Console.WriteLine("Ignored a packet of " + length + " bytes (command " + command + ") from " + sender);
					continue;
				}

				IPEndPoint replyEndPoint = new IPEndPoint(((IPEndPoint)sender).Address, replyPort);
				foreach (XmlElement controller in root.SelectNodes("Controller"))
				{
					LegacyControllerNetmanagePackage package = new LegacyControllerNetmanagePackage();
					package.MacAddress = controller.GetAttribute("MacAddress");
					package.Controller = controller.GetAttribute("Controller");
					package.IpAddress = controller.GetAttribute("IpAddress");
					package.FirmwareVersion = controller.GetAttribute("FirmwareVersion");
					package.NodeName = controller.GetAttribute("NodeName");
					byte[] response = package.CreatePublicResponse();
					socket.SendTo(response, replyEndPoint);
					Console.WriteLine("Answered the refresh of " + sender + " for " + package.MacAddress + " at " + replyEndPoint);
				}
			}
		}
	}
}
