using System;
using Evberen.Netmanage.Core.CommandLine;

namespace Evberen.Netmanage.Core.Commands
{
  /// <summary>
  ///   This command instructs the Net.Manage Service printing out its help.
  /// </summary>
  [Serializable]
  public class NetmanagePrintHelpCommand : INetmanageCommand
  {
    public void Execute()
    {
      Console.WriteLine();
      // Writes to the console of the process that executes the command.
      Console.WriteLine(NetmanageCommandLineParser.GetUsage());
    }
  }
}
