using System.ServiceModel;

namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
	/// <summary>
	/// This is the netmanage server callback interface.
	/// </summary>
	[ServiceContract(Namespace = "http://www.vendor.example/NetmanageServerNamedPipe")]
	public interface INetmanageCallbacks
	{
		/// <summary>
		/// Called by the server to tell the client that the controller data has changed.
		/// Can for example be used to refresh all client side controller datatables after the user has changed something.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnControllerDataChanged();
	}
}
