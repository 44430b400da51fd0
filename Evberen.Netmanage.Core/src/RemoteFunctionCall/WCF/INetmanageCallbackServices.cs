using System.ServiceModel;

namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
	/// <summary>
	/// This is the netmanage transfer object (data transfer services) callback interface.
	/// </summary>
	[ServiceContract(Namespace = "http://www.vendor.example/NetmanageServerNamedPipe", CallbackContract = typeof(INetmanageCallbacks), SessionMode = SessionMode.Required)]
	public interface INetmanageCallbackServices
	{
		/// <summary>
		/// Called by the client to subscribe for netmanage events.
		/// </summary>
		[OperationContract]
		void SubscribeNetmanageEvents();

		/// <summary>
		/// Called by the client to unsubscribe from netmanage events.
		/// </summary>
		[OperationContract]
		void UnsubscribeNetmanageEvents();
	}
}
