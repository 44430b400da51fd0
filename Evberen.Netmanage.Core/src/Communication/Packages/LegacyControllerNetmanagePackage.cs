/*
 * Builds a reply packet in the legacy Net.Manage layout from five optional string properties.
 * CreatePublicResponse fills a send buffer with 30 positional elements, taking each value through
 * a getter that swaps null or whitespace for a fixed default. Position carries the meaning: MAC,
 * IP address and node name sit at 0, 4 and 28, the same positions NetmanagePackageReceiver reads
 * them back from.
 */
using Evberen.Netmanage.Core.Communication.Protocol;

namespace Evberen.Netmanage.Core.Communication.Packages
{
  public class LegacyControllerNetmanagePackage
  {
    private readonly NetManageProtocol netmanageProtocol;

    public LegacyControllerNetmanagePackage()
    {
      netmanageProtocol = new NetManageProtocol();
    }

    public string MacAddress { get; set; }
    public string IpAddress { get; set; }
    public string NodeName { get; set; }
    public string Controller { get; set; }
    public string FirmwareVersion { get; set; }


    public byte[] CreatePublicResponse()
    {
      var mac = "FF:FF:FF:FF:FF:FF";
      var protocollVersion = 1;

      // The header takes the fixed MAC string and protocol version 1, not the MacAddress property,
      // which only appears as element 0.
      var sendPackage = new NetManageSendProtocol(mac, 0, protocollVersion);
      sendPackage.AddElement(GetMacAddress());
      sendPackage.AddElement("0");
      // Element 2 is the Controller value; when it is blank, the literal "-2" is sent instead of
      // an empty string.
      sendPackage.AddElement(GetController());
      sendPackage.AddElement("");
      sendPackage.AddElement(GetIpAddress());
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("0");
      sendPackage.AddElement(GetFirmwareVersion());
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      sendPackage.AddElement("");
      // Element 28 is the node name; adding, removing or reordering any element above shifts every
      // later position.
      sendPackage.AddElement(GetNodeName());
      sendPackage.AddElement("");

      return sendPackage.CreateSendBuffer();
    }

    private string GetMacAddress()
    {
      if (!string.IsNullOrWhiteSpace(MacAddress))
      {
        return MacAddress;
      }
      return "";
    }

    private string GetController()
    {
      if (!string.IsNullOrWhiteSpace(Controller))
      {
        return Controller;
      }
      return "-2";
    }

    private string GetIpAddress()
    {
      if (!string.IsNullOrWhiteSpace(IpAddress))
      {
        return IpAddress;
      }
      return "";
    }

    private string GetFirmwareVersion()
    {
      if (!string.IsNullOrWhiteSpace(FirmwareVersion))
      {
        return FirmwareVersion;
      }
      return "";
    }

    private string GetNodeName()
    {
      if (!string.IsNullOrWhiteSpace(NodeName))
      {
        return NodeName;
      }
      return "";
    }
  }
}
