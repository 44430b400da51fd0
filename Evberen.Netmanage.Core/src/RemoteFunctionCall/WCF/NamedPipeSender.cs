/*
 * Sends a command object over a named pipe to the server's INetmanageServices endpoint, which
 * executes it there. The command is passed by ref, so state set during remote execution, such as
 * the Infos of GetNetmanageServerInfoCommand, comes back in the caller's variable.
 */
namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System;
  using System.Reflection;
  using System.ServiceModel;

  using Evberen.Netmanage.Core.Commands;

  public class NamedPipeSender
  {
    public void ExecuteNetmanageCommand(ref INetmanageCommand command)
    {
      if(command == null)
      {
        throw new ArgumentNullException("command", "'command' cannot be null.");
      }
      this.ExecuteNetmanageCommand(ref command, NamedPipeReceiver.DEFAULT_PIPE_NAME);
    }

    public void ExecuteNetmanageCommand(ref INetmanageCommand command, string pipeName)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command", "'command' cannot be null.");
      }

      if(string.IsNullOrEmpty(pipeName))
      {
        throw new ArgumentNullException("pipeName", "'pipeName' cannot be null or empty.");
      }

      // The address is the shared base URI plus the pipe name, matching the relative endpoint
      // NamedPipeReceiver registers under that base.
      var uri = new EndpointAddress(
                  string.Format("{0}/{1}", NetmanageServices.URI, pipeName));

      ChannelFactory<INetmanageServices> channel = null;
      try
      {
        channel = new ChannelFactory<INetmanageServices>(new NetNamedPipeBinding(), uri);
        channel.Open();

        var netmanageServices = channel.CreateChannel();
        netmanageServices.ExecuteCommand(ref command);

        // The factory is closed only on success; every catch branch aborts it before rethrowing.
        channel.Close();
      }
      catch (FaultException ex)
      {
        if (channel != null)
        {
          channel.Abort();
        }

        // The receiver enables exception details in faults, so the detail is an ExceptionDetail;
        // its Type, the remote exception's type name, becomes the message of the new exception.
        var prop = ex.GetType().GetProperty("Detail");
        var val = prop.GetValue(ex, null);
        if (val != null)
        {
          throw new Exception(((ExceptionDetail)val).Type, ex);
        }
        throw;
      }
      catch (CommunicationException)
      {
        if (channel != null)
        {
          channel.Abort();
        }
        throw;
      }
      catch (TimeoutException e)
      {
        if (channel != null)
        {
          channel.Abort();
        }
        throw e;
      }
      catch (Exception)
      {
        if (channel != null)
        {
          channel.Abort();
        }
        throw;
      }
    }
  }
}
