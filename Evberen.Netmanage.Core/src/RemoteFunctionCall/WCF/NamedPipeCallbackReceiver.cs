/*
 * Opens a duplex channel to the callback pipe, with the given callbacks object as the target of
 * server calls, and subscribes it to controller data change events; the channel is not kept.
 */
namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System.ServiceModel;

  public class NamedPipeCallbackReceiver
  {
    public NamedPipeCallbackReceiver(INetmanageCallbacks netmanageCallbacks)
    {
      var uri = new EndpointAddress(
                  string.Format("{0}/{1}", NetmanageCallbackServices.URI, NamedPipeCallbackSender.DEFAULT_PIPE_NAME));

      var channel = new DuplexChannelFactory<INetmanageCallbackServices>(netmanageCallbacks, new NetNamedPipeBinding(), uri);

      var netmanageCallbackServices = channel.CreateChannel();
      netmanageCallbackServices.SubscribeNetmanageEvents();
    }
  }
}
