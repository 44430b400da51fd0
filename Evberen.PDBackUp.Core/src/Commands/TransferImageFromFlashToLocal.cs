/*
 * Command whose Execute calls ImageHandler.Instance.ReadImageFromFlash with a drive root built
 * from the stored letter and with the stored progress handler.
 */
using Evberen.Utility.Commands;
using Evberen.Utility.Threading;
using Evberen.Utility.Misc;

namespace Evberen.PDBackUp.Core.Commands
{
    public class TransferImageFromFlashToLocal : ICommand
    {
        #region Variables
        private string driveLetter;
        private NamedProgressHandler namedProgressHandler;
        #endregion Variables

        #region Constructors
        public TransferImageFromFlashToLocal(string drive, NamedProgressHandler namedProgressHandler)
        {
            // Only the first character is kept, so "E:\\" and "E" both lead to the root "E:\\". A
            // null or empty drive throws here rather than in Execute.
            this.driveLetter = drive[0].ToString();
            this.namedProgressHandler = namedProgressHandler;
        }
        #endregion Constructors

        public void Execute()
        {
            ImageHandler.Instance.ReadImageFromFlash( driveLetter + ":\\", namedProgressHandler );
        }
    }
}
