/*
 * Derives typed facts from a Controller's string fields on first use and caches them:
 * FirmwareVersion parses the "FW_Version" field and ControllerType the "ControllerType" field.
 * Both properties are lazy, so the controller's values are read at the first property access, not
 * at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Evberen.Netmanage.Core.Controller
{
  public class ControllerInformation
  {
    private readonly global::Evberen.Netmanage.Core.Controller.Controller controller;
    private Version firmwareVersion;
    private global::Evberen.Utility.Defines.Hardware.ControllerTargetTypes controllerType;
    private bool isControllerTypeInitialized;

    public ControllerInformation(global::Evberen.Netmanage.Core.Controller.Controller controller)
    {
      if (controller == null)
      {
        throw new ArgumentNullException("controller", "'controller' cannot be null.");
      }
      this.controller = controller;
    }

    public Version FirmwareVersion
    {
      get
      {
        // A parsed or fallback version is never null, so parsing happens once per instance.
        if (firmwareVersion == null)
        {
          InitializeFirmwareVersion();
        }
        return firmwareVersion;
      }
    }

    [CLSCompliant(false)]
    public global::Evberen.Utility.Defines.Hardware.ControllerTargetTypes ControllerType
    {
      get
      {
        if (!isControllerTypeInitialized)
        {
          // The flag is set before parsing, so InitializeControllerType runs at most once even if
          // it throws.
          isControllerTypeInitialized = true;
          InitializeControllerType();
        }
        return controllerType;
      }
    }

    private void InitializeFirmwareVersion()
    {
      if (string.IsNullOrEmpty(controller["FW_Version"]))
      {
        firmwareVersion = new Version(0, 0, 0, 0);
        return;
      }
      var version = controller["FW_Version"];
      var versionToParse = version;

      // Fangen wir beim FirmwareVersions Raus wie Controller selber.
      if (version.StartsWith("V", StringComparison.OrdinalIgnoreCase))
      {
        versionToParse = version.Substring(1);
      }

      // Ketzt Frangen wir die Extended Information wie '(147)'...
      var indexOfFirstNonNumeral = 0;
      // Counts the leading run of digits and dots; for "V2.1.3(147)" the V is removed above, the
      // count stops at '(' after 5 characters, and "2.1.3" is parsed.
      foreach (var c in versionToParse.ToCharArray())
      {
        if ((c != '.') && ((c < '0') || (c > '9')))
        {
          break;
        }
        indexOfFirstNonNumeral++;
      }
      versionToParse = versionToParse.Substring(0, indexOfFirstNonNumeral);

      Version tmpFirmwareVersion;
      if (Version.TryParse(versionToParse, out tmpFirmwareVersion))
      {
        firmwareVersion = tmpFirmwareVersion;
      }
      else
      {
        firmwareVersion = new Version(0, 0, 0, 0);
      }
    }

    private void InitializeControllerType()
    {
      if (controller["ControllerType"] == null)
      {
        controllerType = default(global::Evberen.Utility.Defines.Hardware.ControllerTargetTypes);
      }
      controllerType = global::Evberen.Utility.Defines.Hardware.ParseControllerType(controller["ControllerType"]);
    }
  }
}
