using System.ServiceModel;
using Evberen.Netmanage.Core.Commands;
using Evberen.Netmanage.Core.Controller.Connection;

namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
	/// <summary>
	/// This is the netmanage server wcf interface used to communicate with the server.
	/// The known types shall contain all datatypes the communication that should/can be arised.
	/// </summary>
	[ServiceKnownType(typeof(ConnectionInformation))]
	[ServiceKnownType(typeof(AddControllerCommand))]
	[ServiceKnownType(typeof(GetNetmanageServerInfoCommand))]
	[ServiceKnownType(typeof(NetmanageCreateControllerListCommand))]
	[ServiceKnownType(typeof(NetmanageEditCommunicationCommand))]
	[ServiceKnownType(typeof(NetmanagePrintHelpCommand))]
	[ServiceKnownType(typeof(NetmanageSetNodeNameCommand))]
	[ServiceKnownType(typeof(NetmanageSignalCommand))]
	[ServiceKnownType(typeof(RefreshCommunicationCommand))]
	[ServiceKnownType(typeof(RemoveControllerCommand))]
	[ServiceKnownType(typeof(RemoveDeletableControllerCommand))]
	[ServiceKnownType(typeof(ExitNetmanageServerCommand))]
	[ServiceKnownType(typeof(string[]))]
	[ServiceKnownType(typeof(System.Collections.Hashtable))]
	[ServiceContract(Namespace = "http://www.vendor.example/NetmanageServerNamedPipe")]
	public interface INetmanageServices
	{
		/// <summary>
		/// Called by the client to execute a command on the server.
		/// Execution may be blocking, so be careful.
		/// </summary>
		/// <param name="command">The command to execute.</param>
		[OperationContract]
		void ExecuteCommand(ref INetmanageCommand command);
	}
}
