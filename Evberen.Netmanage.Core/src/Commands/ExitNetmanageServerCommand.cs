using System;
using System.Windows.Forms;

namespace Evberen.Netmanage.Core.Commands
{
  /// <summary>
  ///   This command instructs the Net.Manage Server to immediately exit.
  /// </summary>
  [Serializable]
  public class ExitNetmanageServerCommand : INetmanageCommand
  {
    /// <summary>
    ///   Executes the command.
    /// </summary>
    public void Execute()
    {
      // Ends the message loops of the process that runs Execute, which is the server when sent
      // over the pipe.
      Application.Exit();
    }
  }
}
