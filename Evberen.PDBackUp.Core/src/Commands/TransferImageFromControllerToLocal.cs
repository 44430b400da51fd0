/*
 * Wraps ImageHandler.Instance.ReadImageFromController as a command. The constructor only stores
 * the progress handler, and Execute passes it to that singleton call, so no work happens until
 * Execute runs.
 */
using Evberen.Utility.Commands;
using Evberen.Utility.Threading;
using Evberen.Utility.Misc;

namespace Evberen.PDBackUp.Core.Commands
{
    public class TransferImageFromControllerToLocal : ICommand
    {
        #region Variables
        private NamedProgressHandler namedProgressHandler;
        #endregion Variables

        #region Constructors
        public TransferImageFromControllerToLocal(NamedProgressHandler namedProgressHandler)
        {
            this.namedProgressHandler = namedProgressHandler;
        }
        #endregion Constructors

        public void Execute()
        {
            ImageHandler.Instance.ReadImageFromController( namedProgressHandler );
        }
    }
}
