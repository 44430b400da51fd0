/*
 * Turns the process arguments into a single command object. Everything after the first
 * "-NetmanageCommand" marker is treated as the command line: its first element selects the command
 * by case-insensitive name, and the remaining elements become that command's parameters. Parse
 * returns null when there are no arguments or no marker. An unknown or missing command name raises
 * FormatException, while too few or malformed parameters raise ArgumentException. The signal and
 * edit commands identify their target by an id that CreateId builds from the MAC address, and
 * GetUsage assembles the help text for all five commands.
 */
#region USING_DIRECTIVES

using System;
using Evberen.Netmanage.Core.Commands;
using Evberen.Netmanage.Core.Controller;
using System.Globalization;

#endregion

namespace Evberen.Netmanage.Core.CommandLine
{
    /// <summary>
    /// Parser for the NetManageCore command line arguments.
    /// </summary>
    public class NetmanageCommandLineParser
    {
        #region MEMBERS

        private const string DEFAULT_INTERFACE_NAME = "Ethernet";

        #endregion

        #region METHODS

        /// <summary>
        /// Returns the usage string.
        /// </summary>
        /// <returns>Returns the usage string</returns>
        public static string GetUsage()
        {
            // Concatenates the usage blocks of the five commands with a blank line between each;
            // the order here is the order they appear in the help text.
            string commands = NetmanageCommandLineArguments.CreateControllerListUsage;
            commands += "\n\n";
            commands += NetmanageCommandLineArguments.SignalOnUsage;
            commands += "\n\n";
            commands += NetmanageCommandLineArguments.SignalOffUsage;
            commands += "\n\n";
            commands += NetmanageCommandLineArguments.SetCommunicationSettingsUsage;
            commands += "\n\n";
            commands += NetmanageCommandLineArguments.PrintHelpUsage;
            
            // Usage is a format string filled with two arguments, the version of the assembly that
            // contains this parser and the joined command list, using the current culture.
            return string.Format(CultureInfo.CurrentCulture, NetmanageCommandLineArguments.Usage,
                new System.Reflection.AssemblyName(typeof(NetmanageCommandLineParser).Assembly.FullName).Version,
                commands);
        }

        /// <summary>
        /// Parses the specified arguments.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns>Returns a netmanage command</returns>
        public static INetmanageCommand Parse(string[] arguments)
        {
            if (arguments.Length == 0)
            {
                return null;
            }

            int netmanageCommandStartIndex = FindNetmanageCommandStartIndex(arguments);

            if (netmanageCommandStartIndex == -1)
            {
                return null;
            }

            // Takes everything after the marker. Example: {"-x", "-NetmanageCommand", "SignalOn",
            // "AA"} gives start index 1 and length 4 - 1 - 1 = 2, and copies "SignalOn" and "AA".
            // A marker in last position yields an empty array, which ParseCommands rejects with
            // FormatException.
            string[] commandLines = new string[arguments.Length - netmanageCommandStartIndex - 1];
            Array.Copy(arguments, netmanageCommandStartIndex + 1, commandLines, 0, commandLines.Length);
            
            return ParseCommands(commandLines);
        }

        private static INetmanageCommand ParseCommands(string[] arguments)
        {
            // Command names are matched case-insensitively against the first element. Each branch
            // also checks for an empty array, so the final throw covers both an empty command line
            // and an unknown name.
            if (arguments.Length > 0
                && arguments[0].Equals(NetmanageCommandLineArguments.SignalOnName, StringComparison.InvariantCultureIgnoreCase))
            {
                return ParseSignalOn(arguments);
            }
            if (arguments.Length > 0
                && arguments[0].Equals(NetmanageCommandLineArguments.SignalOffName, StringComparison.InvariantCultureIgnoreCase))
            {
                return ParseSignalOff(arguments);
            }
            if (arguments.Length > 0
                && arguments[0].Equals(NetmanageCommandLineArguments.CreateCrontrollerListName, StringComparison.InvariantCultureIgnoreCase))
            {
                return ParseCreateControllerList(arguments);
            }
            if (arguments.Length > 0
                && arguments[0].Equals(NetmanageCommandLineArguments.SetCommunicationSettingsName, StringComparison.InvariantCultureIgnoreCase))
            {
                return ParseSetCommunicationSettings(arguments);
            }
            // Help is reached through either of two names.
            if (arguments.Length > 0
                && (arguments[0].Equals(NetmanageCommandLineArguments.PrintHelpName, StringComparison.InvariantCultureIgnoreCase)
                || arguments[0].Equals(NetmanageCommandLineArguments.PrintHelpName1, StringComparison.InvariantCultureIgnoreCase)))
            {
                return ParsePrintHelp(arguments);
            }

            throw new FormatException(NetmanageCommandLineException.UnknownNetmanageCommand);
        }

        private static INetmanageCommand ParseSetCommunicationSettings(string[] arguments)
        {
            // Requires at least six elements: the name, MAC address, IP address, subnet mask,
            // gateway and the permanent flag; extra elements are ignored.
            if (arguments.Length < 6)
            {
                CreateInvalidNumberOfArgumentsExceptionMessage(NetmanageCommandLineArguments.SetCommunicationSettingsName, NetmanageCommandLineArguments.SetCommunicationSettingsUsage);
            }

            string macAddress = arguments[1];
            string ipAddress = arguments[2];
            string subnetMask = arguments[3];
            string gateWay = arguments[4];

            // Boot mode, boot interface and node name have no command-line parameters, so they are
            // passed as zero or empty, and netbios is passed as empty as well.
            int bootMode = 0;
            int bootModeMode = 0;
            string bootInterfaceName = "";
            int bootInterfaceNameMode = 0;
            string nodeName = "";
            int nodeNameMode = 0;
            // The credentials come from the engine settings of the server that runs the command.
            string user = NetmangeCommandSingletons.CoreEntry.EngineSettings.EditCommunicationUser;
            string password = NetmangeCommandSingletons.CoreEntry.EngineSettings.EditCommunicationPassword;
            string netbios = "";

            bool permanent = false;
            // bool.TryParse accepts "true" or "false" in any letter case; anything else stops
            // parsing with ArgumentException.
            if (!bool.TryParse(arguments[5], out permanent))
            {
                throw new ArgumentException("Invalid argument 'SetPermanently'. Must be 'true' or 'false'");
            }

            // The one flag drives all four mode arguments below: true gives 2 and false gives 1
            // for the IP address, subnet mask, gateway and netbios modes.
            int permanentValue = permanent ? 2 : 1;

            return new NetmanageEditCommunicationCommand(CreateId("2", macAddress),
                                                            macAddress,
                                                            user, password, ipAddress, permanentValue, subnetMask, permanentValue, gateWay, permanentValue, netbios, permanentValue, bootMode, bootModeMode, bootInterfaceName, bootInterfaceNameMode, nodeName, nodeNameMode);
        }

        /// <summary>
        /// Wraps the connection mode and MAC address in a NetmanageKey with a null third part and
        /// returns its ID; the commands later use that ID to look the controller up in the data
        /// archive.
        /// </summary>
        private static string CreateId(string connectionMode, string macAddress)
        {
            NetmanageKey key = new NetmanageKey(connectionMode, macAddress, null);
            return key.ID;
        }

        private static INetmanageCommand ParsePrintHelp(string[] arguments)
        {
            if (arguments.Length < 1)
            {
                CreateInvalidNumberOfArgumentsExceptionMessage(NetmanageCommandLineArguments.PrintHelpName + "|" + NetmanageCommandLineArguments.PrintHelpName1, NetmanageCommandLineArguments.PrintHelpUsage);
            }

            return new NetmanagePrintHelpCommand();
        }

        private static INetmanageCommand ParseCreateControllerList(string[] arguments)
        {
            if (arguments.Length < 2)
            {
                CreateInvalidNumberOfArgumentsExceptionMessage(NetmanageCommandLineArguments.CreateCrontrollerListName, NetmanageCommandLineArguments.CreateControllerListUsage);
            }

            string name = arguments[1];
            // The timeout defaults to 5 and is parsed only when exactly three elements are given,
            // so with four or more elements the default stands. A non-integer third element
            // throws.
            int timeoutToWait = 5;
            if (arguments.Length == 3 && !int.TryParse(arguments[2], out timeoutToWait))
            {
                throw new ArgumentException("Invalid 'RefreshTimeout' integer value");
            }

            return new NetmanageCreateControllerListCommand(name, timeoutToWait);
        }

        private static INetmanageCommand ParseSignalOn(string[] arguments)
        {
            if (arguments.Length < 2)
            {
                CreateInvalidNumberOfArgumentsExceptionMessage(NetmanageCommandLineArguments.SignalOnName, NetmanageCommandLineArguments.SignalOnUsage);
            }

            // The signal mode defaults to 2. An optional third element replaces it and must be a
            // non-negative integer, so "-1" or "abc" throws.
            int signalMode = 2;
            if (arguments.Length == 3 && (!int.TryParse(arguments[2], out signalMode) || signalMode < 0))
            {
                throw new ArgumentException("Invalid 'SignalMode' integer value");
            }

            string macAddress = arguments[1];

            return new NetmanageSignalCommand(CreateId("2", macAddress), macAddress, signalMode, true);
        }

        private static INetmanageCommand ParseSignalOff(string[] arguments)
        {
            if (arguments.Length < 2)
            {
                CreateInvalidNumberOfArgumentsExceptionMessage(NetmanageCommandLineArguments.SignalOffName, NetmanageCommandLineArguments.SignalOffUsage);
            }

            string macAddress = arguments[1];
            // Signal off reads only the MAC address and passes mode 0 with acceptMode false.
            return new NetmanageSignalCommand(CreateId("2", macAddress), macAddress, 0, false);
        }

        private static int FindNetmanageCommandStartIndex(string[] arguments)
        {
            for (int i = 0; i < arguments.Length; i++)
            {
                // The comparison ignores case and returns the first match, or -1 when the marker
                // is absent.
                if (arguments[i].Equals("-NetmanageCommand", StringComparison.InvariantCultureIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        private static string CreateInvalidNumberOfArgumentsExceptionMessage(string name, string usage)
        {
            // Always throws an ArgumentException that carries the command name and its usage text,
            // so each caller's length check ends parsing at this call.
            throw new ArgumentException(string.Format("Invalid number of '{0}' arguments. Usage: {1}", name, usage));
        }

        #endregion
    }
}
