/*
 * Turns each incoming Net.Manage request into a ControllerData record and stores it in the
 * archive. One protocol object, reused for every call, decodes the buffer in place, and the record
 * is initialised from it. Gaps in the connection information are then filled from the record, and
 * the record is saved with the connection attached.
 */
using System;

using Evberen.Netmanage.Core.Communication;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Controller.Connection;

namespace Evberen.Netmanage.Core.ServerPlugin
{
  public class NetmanagePackageReceiver : INetmanagePackageReceiver
  {
    private readonly IControllersDataArchive controllersDataArchive;
    private readonly EngineSettings engineSettings;
    private readonly NetManageReceiveProtocol netmanageReceiveProtocol;

    [CLSCompliant(false)]
    public NetmanagePackageReceiver(IControllersDataArchive controllersDataArchive, EngineSettings engineSettings)
    {
      if (controllersDataArchive == null)
      {
        throw new ArgumentNullException("controllersDataArchive", "'controllersDataArchive' cannot be null.");
      }
      if (engineSettings == null)
      {
        throw new ArgumentNullException("engineSettings", "'engineSettings' cannot be null.");
      }

      this.controllersDataArchive = controllersDataArchive;
      this.engineSettings = engineSettings;
      netmanageReceiveProtocol = new NetManageReceiveProtocol();
    }

    public void ReceivePackage(Request netmanagePackage, IConnectionInformation connectionInformation)
    {
      OnReceiveRequest(netmanagePackage, connectionInformation);
    }

    // Netmanage Interface des Dlls behandeln
    private void OnReceiveRequest(Request request, IConnectionInformation connectionInformation)
    {
      if (request == null)
      {
        throw new ArgumentNullException("request", "'request' cannot be null.");
      }
      if (connectionInformation == null)
      {
        throw new ArgumentNullException("connectionInformation", "'connectionInformation' cannot be null.");
      }

      this.netmanageReceiveProtocol.EncodeDecode(request.Buffer);
      var controller = new ControllerData(this.engineSettings.CountColumns);
      // A request that Init rejects is dropped without storing anything or raising an error.
      if (!controller.Init(this.netmanageReceiveProtocol, request))
      {
        return;
      }

      if (connectionInformation.HasNetmanageInfo)
      {
        // The placeholder is written before the MAC is copied, so a connection without a MAC
        // address receives this placeholder text.
        if (controller.Values[0] == "")
        {
          controller.Values[0] = "<Error: Missing MAC Address>";
        }
        if (String.IsNullOrEmpty(connectionInformation.MacAddress) && connectionInformation.HasNetmanageInfo)
        {
          connectionInformation.MacAddress = controller.GetValue(0);
        }
        // Only empty connection fields are filled: position 4 supplies the IP address and position
        // 28 the node name, the positions the legacy reply packet writes them to.
        if (String.IsNullOrEmpty(connectionInformation.IpAddress))
        {
          connectionInformation.IpAddress = controller.GetValue(4);
        }
        if (String.IsNullOrEmpty(connectionInformation.NodeName))
        {
          connectionInformation.NodeName = controller.GetValue(28);
        }
      }
      // Position 27 is always overwritten with the connection mode text, whatever the packet held
      // there, so Values must have at least 28 entries.
      controller.Values[27] = connectionInformation.ConnectionMode.ToString();
      controller.ConnectionInformation = connectionInformation;
      controllersDataArchive.SetControllerData(controller);
    }
  }
}
