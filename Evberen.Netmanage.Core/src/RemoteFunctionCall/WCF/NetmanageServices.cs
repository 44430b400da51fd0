/*
 * Runs each received command inside the server process; one shared instance accepts concurrent
 * calls, so commands may execute in parallel and off the UI context.
 */
namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System.ServiceModel;

  using Evberen.Netmanage.Core.Commands;

  [ServiceBehavior(
    ConcurrencyMode = ConcurrencyMode.Multiple,
    InstanceContextMode = InstanceContextMode.Single,
    UseSynchronizationContext = false)]
  public class NetmanageServices : INetmanageServices
  {
    public const string URI = "net.pipe://localhost/Pipe";

    public void ExecuteCommand(ref INetmanageCommand command)
    {
      command.Execute();
    }
  }
}
