/*
 * Maps a scanned controller's positional value array to named columns and turns raw string values
 * from that array into display text. The column table pairs each name with a VectorIndex that
 * equals one of the Offset constants, and GetFieldIndex searches it by name. The static
 * constructor loads one shared ControllerInfo, from an XML file beside the assembly when it exists
 * and from embedded resources otherwise. The static helpers ask that ControllerInfo first and use
 * hard-coded switches or return null only when it failed to load. Icon, CoDeSys V3 and feature
 * lookups read the controller type from Values[2] and the signal state from Values[1].
 */
using System;
using Evberen.Netmanage.Core.Controller.Defines;
using Evberen.Netmanage.Core.Controller.Defines.CoDeSysV3;
using Evberen.Netmanage.Core.Converter;

namespace Evberen.Netmanage.Core.Controller
{
    public class ControllerDefinition
    {
        public const string DefaultColumns = "00111000010011000";
        /// <summary>
        /// Equals both the 30 vector offsets 0 to 29 declared below and the 30 entries of
        /// ColumnHeaderDefinitions.
        /// </summary>
        public const int ColMaxCount = 30;
        /// <summary>
        /// Searches ColumnHeaderDefinitions in order with an exact, case-sensitive comparison and
        /// returns the first match's VectorIndex. That is the position in a controller's value
        /// array, not the position in the table: "ProgrammingSystem" is the 18th entry yet returns
        /// 24. An unknown name throws FieldDoesntExistException instead of returning a sentinel, so
        /// callers must catch it or pass only known names.
        /// </summary>
        public int GetFieldIndex(string name, bool mapP600Communication)
        {
            // Translate name
            string fieldName = name;
            for (int i = 0; i < ColumnHeaderDefinitions.Length; i++)
            {
                if (ColumnHeaderDefinitions[i].Name == fieldName)
                    return ColumnHeaderDefinitions[i].VectorIndex;
            }

            throw new FieldDoesntExistException("Name of field doesn't exist");
        }

        public int GetFieldIndex(string name)
        {
            return GetFieldIndex(name, false);
        }

        /// <summary>
        /// One display column. Name is the key GetFieldIndex matches, VectorIndex selects the value
        /// in the controller's array, and SortMode holds either Strings or Numeric.
        /// </summary>
        public struct ColumnHeader
        {
            public enum ColumnSortMode
            {
                Strings,
                Numeric
            }
            internal int ID;
            public string Name;
            internal bool DefaultVisible;
            internal bool Visible;
            internal int SortIndex;
            internal int Width;
            internal int SortOrder;
            internal int VectorIndex;
            internal ColumnSortMode SortMode;
            public ColumnHeader(int id, string name, bool defaultVisible, bool visible, int sortIndex, int width, int sortOrder, int vectorIndex, ColumnSortMode sortMode)
            {
                ID = id;
                Name = name;
                DefaultVisible = defaultVisible;
                Visible = visible;
                SortIndex = sortIndex;
                Width = width;
                SortOrder = sortOrder;
                VectorIndex = vectorIndex;
                SortMode = sortMode;
            }

            /// <summary>
            /// Leaves out the sort mode, which then defaults to Strings. Entries such as
            /// TimeSinceBoot use the other constructor to get Numeric.
            /// </summary>
            public ColumnHeader(int id, string name, bool defaultVisible, bool visible, int sortIndex, int width, int sortOrder, int vectorIndex)
            {
                ID = id;
                Name = name;
                DefaultVisible = defaultVisible;
                Visible = visible;
                SortIndex = sortIndex;
                Width = width;
                SortOrder = sortOrder;
                VectorIndex = vectorIndex;
                SortMode = ColumnSortMode.Strings;
            }
        };

        /// <summary>
        /// Table order is not vector order. ProgrammingSystem (vector 24) sits right after
        /// ProjectDescription (16), and from the 18th entry on the array position and VectorIndex
        /// differ, so values must be read through VectorIndex. Because this is an instance field,
        /// each ControllerDefinition builds its own array, and changing a Visible or Width here
        /// does not touch other instances.
        /// </summary>
        public ColumnHeader[] ColumnHeaderDefinitions = { 
            new ColumnHeader(7000, "MacAddress", false, false, 0, 130, 0, 0),
            new ColumnHeader(7001, "SignalState", false, false, -1, 70, 0, 1, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7002, "Controller", true, true, 0, 105, 0, 2),
            new ColumnHeader(7003, "TimeSinceBoot", true, true, 0, 110, 1, 3, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7004, "IP_Address", true, true, 0, 100, 0, 4),
            new ColumnHeader(7005, "IP_SubNetMask", false, false, 0, 100, 0, 5),
            new ColumnHeader(7006, "IP_Gateway", false, false, 0, 100, 0, 6),
            new ColumnHeader(7007, "NetbiosName", false, false, 0, 120, 0, 7),
            new ColumnHeader(7008, "DhcpState", false, false, 0, 90, 0, 8),
            new ColumnHeader(7009, "FW_Version", true, true, 0, 150, 0, 9),
            new ColumnHeader(7010, "KernalVersion", false, false, 0, 100, 0, 10),
            new ColumnHeader(7011, "ControllerType", false, false, 0, 190, 0, 11),
            new ColumnHeader(7012, "ProjectName", true, true, 0, 120, 0, 12),
            new ColumnHeader(7013, "ProjectDate", true, true, 0, 120, 0, 13),
            new ColumnHeader(7014, "ProjectVersion", false, false, 0, 120, 0, 14),
            new ColumnHeader(7015, "ProjectAuthor", false, false, 0, 120, 0, 15),
            new ColumnHeader(7016, "ProjectDescription", false, false, 0, 120, 0, 16),
            new ColumnHeader(7024, "ProgrammingSystem", false, false, 0, 120, 0, 24),
            new ColumnHeader(7017, "RemoteCommunicationAccess", false, false, -1, 100, 0, 17, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7018, "P600_IP_Address", false, false, 0, 100, 0, 18),
            new ColumnHeader(7019, "P600_IP_SubNetMask", false, false, 0, 100, 0, 19),
            new ColumnHeader(7020, "P600_IP_Gateway", false, false, 0, 100, 0, 20),
            new ColumnHeader(7021, "P600_NetbiosName", false, false, 0, 120, 0, 21),
            new ColumnHeader(7022, "P600_RoutingActivated", false, false, 0, 120, 0, 22, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7023, "P600_GatewayStarted", false, false, 0, 120, 0, 23, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7024, "BootMode", false, false, 0, 90, 0, 25, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7025, "NetworkName", false, false, 0, 120, 0, 26),
            new ColumnHeader(7026, "ConnectionMode", false, false, 0, 90, 0, 27, ColumnHeader.ColumnSortMode.Numeric),
            new ColumnHeader(7027, "NodeName", false, false, 0, 120, 0, 28),
            new ColumnHeader(7028, "CartridgeIDs", false, false, 0, 120, 0, 29, ColumnHeader.ColumnSortMode.Numeric)
        };

        public const int SortDesc = 0;
        public const int SortAsc = 1;

        /// <summary>
        /// These equal the VectorIndex values in ColumnHeaderDefinitions. Values[OffsetController]
        /// (2) and Values[OffsetSignalstate] (1) are the slots that the icon and feature helpers
        /// below parse.
        /// </summary>
        public const int OffsetMacAddress = 0;
        public const int OffsetSignalstate = 1;
        public const int OffsetController = 2;
        public const int OffsetTimesinceboot = 3;
        public const int OffsetIpaddress = 4;
        public const int OffsetSubnetmask = 5;
        public const int OffsetGateway = 6;
        public const int OffsetNetbiosname = 7;
        public const int OffsetDhcpstate = 8;
        public const int OffsetFwversion = 9;
        public const int OffsetKernalversion = 10;
        public const int OffsetControllertype = 11;
        public const int OffsetProjectname = 12;
        public const int OffsetProjectdate = 13;
        public const int OffsetProjectversion = 14;
        public const int OffsetProjectauthor = 15;
        public const int OffsetProjectdescription = 16;
        public const int OffsetAccessmode = 17;
        public const int OffsetP600Ipaddress = 18;
        public const int OffsetP600Subnetmask = 19;
        public const int OffsetP600Gateway = 20;
        public const int OffsetP600Netbiosname = 21;
        public const int OffsetP600RoutingActivated = 22;
        public const int OffsetP600GatewayStarted = 23;
        public const int OffsetProgrammingSystem = 24;
        public const int OffsetBootMode = 25;
        public const int OffsetNetworkName = 26;
        public const int OffsetConnectionMode = 27;
        public const int OffsetNodeName = 28;
        public const int OffsetCartridgeIDs = 29;

        /// <summary>
        /// Thrown by GetFieldIndex when no column carries the requested name.
        /// </summary>
        [global::System.Serializable]
        public class FieldDoesntExistException : System.ApplicationException
        {
            public FieldDoesntExistException() { }
            public FieldDoesntExistException(string description) : base(description) { }
        }

        // Controller Types
        public enum NetmanageHWType
        {
            /// <summary>
            /// These numbers are the controller type codes parsed from Values[2]. The fallback
            /// switches in GetHwType and ControllerImageIndex compare against them.
            /// </summary>
            P600 = 0,
            PacDriveM = 1,
            C600 = 2,
            C200 = 3,
            C400 = 4
        }

        // Signal state types
        public enum SignalState
        {
            /// <summary>
            /// States 0 to 2 are parsed from Values[1], and ControllerImageIndex adds them to a
            /// controller's icon block to pick the plain, optical or optical-and-acoustical image.
            /// </summary>
            NoSignal = 0,
            Optical = 1,
            OpticalAndAcoustical = 2
        }

        public const string NetmanageEvberenRegistryKey = @"Software\Evberen\NetManage";

        /// <summary>
        /// Shared by every static helper. Null means loading the resource definitions failed, which
        /// sends those helpers to their hard-coded fallbacks or null results.
        /// </summary>
        static ControllerInfo controllerInfo = null;

        static ControllerDefinition()
        {
            try
            {
                string path = System.Reflection.Assembly.GetAssembly(typeof(ControllerDefinition)).CodeBase;

                if (path.ToLower().StartsWith("file://"))
                {
                    path = path.Substring("file://".Length);
                    path = path.TrimStart('/');
                }

                path = path.Replace(@"/", @"\");

                path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), @"ExternalResources\Netmanage.Resources.xml");

                // A missing file is not an error, because the parameterless ControllerInfo reads
                // the copy of the XML embedded in the assembly.
                if (System.IO.File.Exists(path))
                    controllerInfo = new ControllerInfo(path);
                else
                    controllerInfo = new ControllerInfo();
            }
            catch
            {
                // Any failure while locating or parsing either source leaves the field null
                // instead of making the type initializer throw. Such failures include malformed
                // XML, a bad version range or a repeated controller TypeID.
                controllerInfo = null;
            }
        }

        /// <summary>
        /// Null or empty input returns the P600 name without parsing, and non-numeric input throws
        /// from int.Parse because nothing here catches it. With resource data the name comes from
        /// ControllerInfo, so an unknown code such as 9 gives the -1 entry's name followed by "
        /// [9]". Only without resource data does the switch run, and there unknown codes give
        /// "unknown".
        /// </summary>
        public static string GetHwType(string hwType)
        {
            string strHwType = "PacDrive P600";

            if ((hwType != null) && (hwType.Length > 0))
            {
                int v = int.Parse(hwType, Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance);

                if (controllerInfo != null)
                    return controllerInfo.GetControllerName(v);

                switch (v)
                {
                    case (int)NetmanageHWType.PacDriveM: { strHwType = "PacDrive MAx-4"; break; }
                    case (int)NetmanageHWType.P600: { strHwType = "PacDrive P600"; break; }
                    case (int)NetmanageHWType.C600: { strHwType = "PacDrive C600"; break; }
                    case (int)NetmanageHWType.C200: { strHwType = "PacDrive C200"; break; }
                    case (int)NetmanageHWType.C400: { strHwType = "PacDrive C400"; break; }
                    default: { strHwType = "unknown"; break; }
                }
            }

            return strHwType;
        }

        //Determine connection state
        public static string GetDhcpState(string dhcpStateShort)
        {
            // The value stays -1, and so maps to "unknown", only for null or empty input. For
            // non-numeric text, int.TryParse writes 0 when it fails, so such text reports "Not
            // connected". An out-of-range number such as 7 falls to "unknown".
            int dhcpState = -1;

            if ((dhcpStateShort != null) && (dhcpStateShort.Length > 0))
                int.TryParse(dhcpStateShort,
                    System.Globalization.NumberStyles.Integer,
                    Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance, out dhcpState);

            switch (dhcpState)
            {
                case 0: { return "Not connected"; }
                case 1: { return "Try to connect"; }
                case 2: { return "Error: Connection not possible"; }
                case 3: { return "Connected"; }
                case 4: { return "Lease invalid"; }
                case 5: { return "Lease renew"; }
                default: { return "unknown"; }
            }
        }

        //Determine TimeSinceBoot
        public static string GetTime(string strTime)
        {
            // The input is whole seconds, and multiplying by 10,000,000 turns them into 100-ns
            // TimeSpan ticks. For example 93784 is 1 day 2 h 3 min 4 s and formats as "01d 02h 03m
            // 04s". 3725 has no whole day, so it formats as "01h 02m 05s" with the day part
            // dropped. Non-numeric input throws from long.Parse.
            if ((strTime != null) && (strTime.Length > 0))
            {
                System.TimeSpan t = new System.TimeSpan(long.Parse(strTime, Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance) * 10000000);
                if (t.Days > 0)
                    return String.Format(Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance, "{0:00}d {1:00}h {2:00}m {3:00}s", t.Days, t.Hours, t.Minutes, t.Seconds);
                return String.Format(Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance, "{0:00}h {1:00}m {2:00}s", t.Hours, t.Minutes, t.Seconds);
            }

            return "";
        }

        //Determine project date
        public static string GetDate(string date)
        {
            if ((date != null) && (date.Length > 0))
            {
                // A non-numeric value or one that overflows DateTime throws inside this try. The
                // caller then gets an empty string, the same as for null input.
                try
                {
                    System.DateTime d = new System.DateTime(1970, 1, 1);//CoDeSys V3 Application.CompileTime starts at 01/01/1970
                    d = d.AddSeconds(double.Parse(date, Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance));
                    // The argument indices reorder month, day, year into
                    // year-month-day-hour:minute:second, so 86400 seconds yields
                    // "1970-01-02-00:00:00". No time-zone conversion is applied.
                    return String.Format(Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance, "{2:0000}-{0:00}-{1:00}-{3:00}:{4:00}:{5:00}", d.Month, d.Day, d.Year, d.Hour, d.Minute, d.Second);
                }
                catch
                {
                }
            }

            return "";
        }

        /// <summary>
        /// Returns a position in an image list holding four images per controller (plain, optical,
        /// optical-and-acoustical, removed), offset by 2. The block number is ControllerInfo's icon
        /// index, or the hard-coded one when resource data did not load. Example: a C200 without
        /// resource data has block 1, and optical signal 1 gives 2 + 1*4 + 1 = 7. Null data,
        /// unknown fallback types and any exception, such as a short or unparsable Values array,
        /// give -1.
        /// </summary>
        public static int ControllerImageIndex(ControllerData controllerData)
        {
            if (controllerData == null)
                return -1;

            try
            {
                int controllerType = int.Parse(controllerData.Values[2], Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance);

                int controllerImageIndex = -1;

                if (controllerInfo != null)
                {
                    controllerImageIndex = controllerInfo.GetIconIndex(controllerType);

                    if (controllerImageIndex == -1)
                        return -1;
                }
                else
                {
                    switch (controllerType)
                    {
                        case (int)NetmanageHWType.PacDriveM: { controllerImageIndex = 0; break; }
                        case (int)NetmanageHWType.P600: { controllerImageIndex = 4; break; }
                        case (int)NetmanageHWType.C600: { controllerImageIndex = 3; break; }
                        case (int)NetmanageHWType.C200: { controllerImageIndex = 1; break; }
                        case (int)NetmanageHWType.C400: { controllerImageIndex = 2; break; }
                        default: return -1;
                    }
                }

                // check signal state
                int signalState = TryToReadState(controllerData);
                // A DELETABLE controller ignores its reported signal and selects the fourth image
                // in its block, the removed overlay.
                if (controllerData.ControllerLifeState == ControllerData.LifeState.DELETABLE)
                    signalState = 3;

                return 2 + controllerImageIndex * 4 + signalState;
            }
            catch (Exception)
            {
            }

            return -1;
        }

        /// <summary>
        /// Falls back to 0 (NoSignal) when Values[1] is missing or unparsable. A bad signal value
        /// then shows the plain icon rather than failing the whole index calculation.
        /// </summary>
        private static int TryToReadState(ControllerData controllerData)
        {
            try
            {
                return int.Parse(controllerData.Values[1], Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null for null data, missing resource data, type -1, a type unknown to
        /// ControllerInfo, or an unparsable Values[2]. This lookup has no hard-coded fallback.
        /// </summary>
        public static ControllerInfoCoDeSysV3 GetControllerInfoCoDeSysV3(ControllerData controllerData)
        {
            if (controllerData == null)
                return null;

            try
            {
                int controllerType = int.Parse(controllerData.Values[2], Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance);

                if (controllerInfo != null && controllerType != -1)
                    return controllerInfo.GetControllerInfoCoDeSysV3(controllerType);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Follows the same null rules as GetControllerInfoCoDeSysV3, and also returns null when
        /// the controller's XML entry has no SupportedFeatures element.
        /// </summary>
        public static SupportedControllerFeatures GetSupportedControllerFeatures(ControllerData controllerData)
        {
            if (controllerData == null)
                return null;

            try
            {
                int controllerType = int.Parse(controllerData.Values[2], Evberen.Netmanage.Core.Converter.NetmanageConvertingCultureInfo.Instance);

                if (controllerInfo != null && controllerType != -1)
                    return controllerInfo.GetSupportedControllerFeatures(controllerType);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Holds four images per controller in XML order, and is null when resource data failed to
        /// load.
        /// </summary>
        public static System.Windows.Forms.ImageList ControllerIcons
        {
            get { return controllerInfo == null ? null : controllerInfo.Icons; }
        }

        /// <summary>
        /// Images are keyed by connection mode ID written as text.
        /// </summary>
        public static System.Windows.Forms.ImageList ConnectionModeIcons
        {
            get { return controllerInfo == null ? null : controllerInfo.ConnectionModeIcons; }
        }

        public static ControllerInfo ControllerInfo
        {
            // Returns the same instance the static helpers use, so anything changed through it
            // affects them too.
            get { return controllerInfo == null ? null : controllerInfo; }
        }
    }
}
