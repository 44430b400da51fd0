using Evberen.Netmanage.Core.Communication;
using Evberen.Netmanage.Core.Controller.Connection;

namespace Evberen.Netmanage.Core.ServerPlugin
{
	/// <summary>
	/// This is the interface, the server plugins shall use to forward
	/// the received netmanage packages.
	/// </summary>
	public interface INetmanagePackageReceiver
	{
		/// <summary>
		/// Gets called by the server plugins up receiving a netmanage package.
		/// </summary>
		/// <param name="netmanagePackage">The package received.</param>
		/// <param name="connectionInformation">The connection info the package was received over.</param>
		void ReceivePackage(Request netmanagePackage, IConnectionInformation connectionInformation);
	}
}
