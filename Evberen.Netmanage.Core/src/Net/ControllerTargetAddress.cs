using System;
using Evberen.Netmanage.Core.Controller;
using Evberen.Utility.Defines;

namespace Evberen.Netmanage.Core.Net
{
  public class ControllerTargetAddress
  {
    private readonly global::Evberen.Netmanage.Core.Controller.Controller controller;
    private readonly ControllerInformation controllerInformation;
    private string url;

    public ControllerTargetAddress(global::Evberen.Netmanage.Core.Controller.Controller controller)
    {
      if (controller == null)
      {
        throw new ArgumentNullException("controller", "'controller' cannot be null.");
      }
      this.controller = controller;
      controllerInformation = new ControllerInformation(this.controller);
    }
    
    public string URL
    {
      get
      {
        if (url == null)
        {
          InitializeURL();
        }
        return url;
      }
    }

    public string TargetAddress
    {
      get
      {
        if (URL == null)
        {
          return null;
        }
        var positionOfSeperator = URL.IndexOf("://");
        if (positionOfSeperator > 0)
        {
          return URL.Substring(positionOfSeperator + 3);
        }
        return URL;
      }
    }

    private bool IsPacDriveM
    {
      get
      {
        var tmpControllerPrg = 0;
        // Position 2 of the controller data counts as PacDrive M only if it parses as an integer
        // from 0 to 3.
        if (Int32.TryParse(controller.Data.GetValue(2), out tmpControllerPrg))
        {
          if (tmpControllerPrg >= 0 && tmpControllerPrg < 4)
          {
            return true;
          }
        }
        return false;
      }
    }

    private void InitializeURL()
    {
      if (IsPacDriveM)
      {
        InitializeUrlUsingPacDriveM();
      }
      else
      {
        InitializeUrlUsingPacDrive3();
      }
    }

    private void InitializeUrlUsingPacDrive3()
    {
      var connectionModeNumber = -1;
      var success = false;
      if (controller["ConnectionMode"] != null)
      {
        success = Int32.TryParse(controller["ConnectionMode"], out connectionModeNumber);
      }
      // A parsed ConnectionMode other than 2 or 4 gives a plain node-name URL without the remote
      // address prefix; an empty node name then leaves just the scheme.
      if (success && connectionModeNumber != 2 && connectionModeNumber != 4)
      {
          url = "enodename3://" + controller["NodeName"];
        return;
      }

      if (!String.IsNullOrEmpty(controller["NodeName"]))
      {
          url = "enodename3://" + this.BuildNatAddressPart() + controller["NodeName"];
        return;
      }

      if (!String.IsNullOrEmpty(controller.ConnectionIpAddress))
      {
          url = "etcp3://" + this.BuildNatAddressPart() + controller.ConnectionIpAddress;
      }
    }

    private string BuildNatAddressPart()
    {
      if (this.controller.Data.ConnectionInformation != null && !string.IsNullOrEmpty(this.controller.Data.ConnectionInformation.RemoteIpAddress))
      {
        return controller.Data.ConnectionInformation.RemoteIpAddress + ",";
      }
      return "";
    }

    private void InitializeUrlUsingPacDriveM()
    {
      url = "etcp2://" + controller.ConnectionIpAddress;
    }
  }
}
