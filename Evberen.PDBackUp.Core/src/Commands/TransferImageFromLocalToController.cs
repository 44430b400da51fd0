/*
 * Command that stores a progress handler and, only when Execute is called, forwards it to
 * ImageHandler.Instance.WriteImageToController on the shared singleton.
 */
using Evberen.Utility.Commands;
using Evberen.Utility.Threading;
using Evberen.Utility.Misc;

namespace Evberen.PDBackUp.Core.Commands
{
    public class TransferImageFromLocalToController : ICommand
    {
        #region Variables
        private NamedProgressHandler namedProgressHandler;
        #endregion Variables

        #region Constructors
        public TransferImageFromLocalToController(NamedProgressHandler namedProgressHandler)
        {
            this.namedProgressHandler = namedProgressHandler;
        }
        #endregion Constructors

        public void Execute()
        {
            ImageHandler.Instance.WriteImageToController( namedProgressHandler );
        }
    }
}
