/*
 * Command that feeds a raw Netmanage package received on a connection into the shared package
 * receiver. Execute wraps the stored bytes in a Request, marks the connection as carrying
 * Netmanage information, and hands both to NetmanagePackageReceiver.
 */
using System;

namespace Evberen.Netmanage.Core.Commands
{
    #region Using

    using System.Net.Sockets;

    using Evberen.Netmanage.Core.Communication;
    using Evberen.Netmanage.Core.Communication.Protocol;
    using Evberen.Netmanage.Core.Controller;
    using Evberen.Netmanage.Core.Controller.Connection;

    #endregion

    /// <summary>
    /// Marked serializable, so both stored fields must also be serializable whenever the command is
    /// serialized.
    /// </summary>
    [Serializable]
    public class AddControllerCommand : INetmanageCommand
    {
        #region Fields

        private readonly byte[] receivedNetmanagePackage;
        private readonly IConnectionInformation connectionInformation;

        #endregion

        #region Constructors

        public AddControllerCommand(
            byte[] receivedNetmanagePackage,
            IConnectionInformation connectionInformation )
        {
            if( receivedNetmanagePackage == null )
            {
                throw new ArgumentNullException( "receivedNetmanagePackage", "'receivedNetmanagePackage' cannot be null." );
            }
            if( connectionInformation == null )
            {
                throw new ArgumentNullException( "connectionInformation", "'connectionInformation' cannot be null." );
            }
            this.connectionInformation = connectionInformation;
            this.receivedNetmanagePackage = receivedNetmanagePackage;
        }

        #endregion

        public void Execute()
        {
            CoreEntry coreEntry = NetmangeCommandSingletons.CoreEntry;

            // Passing the full array length treats the whole buffer as one package; the third
            // argument is null.
            Request request = new Request(
                this.receivedNetmanagePackage,
                this.receivedNetmanagePackage.Length,
                null );

            // Set before dispatch, so the receiver and any later merging already see this
            // connection as carrying Netmanage information.
            this.connectionInformation.HasNetmanageInfo = true;

            NetmangeCommandSingletons.NetmanagePackageReceiver.ReceivePackage( request, connectionInformation );
        }
    }
}
