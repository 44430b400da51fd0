/*
 * Keeps one static list of client callback channels. Clients add or remove themselves through the
 * subscribe calls, and FireOnControllerDataChanged notifies every open channel.
 */
namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System;
  using System.Collections.Generic;
  using System.ServiceModel;

  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public class NetmanageCallbackServices : INetmanageCallbackServices
  {
    public const string URI = "net.pipe://localhost/Pipe";

    private static readonly List<INetmanageCallbacks> subscribers = new List<INetmanageCallbacks>();

    /// <summary>
    /// Iterates over a copy so that channels found not Opened can be removed from the static list
    /// during the loop; such subscribers are dropped, not retried.
    /// </summary>
    public static void FireOnControllerDataChanged()
    {
      // Wir muessen bei den Statementaufrufen feststellen, dass wir einen veralteten Subscriber raushauen!
      new List<INetmanageCallbacks>(subscribers).ForEach(delegate (INetmanageCallbacks callback)
      {
        if (((ICommunicationObject)callback).State == CommunicationState.Opened)
        {
          callback.OnControllerDataChanged();
        }
        else
        {
          // Den hauen wir raus...
          subscribers.Remove(callback);
        }
      }
      );
    }

    public void SubscribeNetmanageEvents()
    {
      var currentCallback = OperationContext.Current.GetCallbackChannel<INetmanageCallbacks>();
      // The Contains check keeps a channel that subscribes twice from being notified twice.
      if (!subscribers.Contains(currentCallback))
      {
        subscribers.Add(currentCallback);
      }
    }

    public void UnsubscribeNetmanageEvents()
    {
      var currentCallback = OperationContext.Current.GetCallbackChannel<INetmanageCallbacks>();
      if (subscribers.Contains(currentCallback))
      {
        subscribers.Remove(currentCallback);
      }
    }
  }
}
