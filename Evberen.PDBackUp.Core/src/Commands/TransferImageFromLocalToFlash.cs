/*
 * Command whose Execute calls ImageHandler.Instance.WriteImageToFlash with the root of the stored
 * drive letter and with the stored progress handler.
 */
using Evberen.Utility.Commands;
using Evberen.Utility.Threading;
using Evberen.Utility.Misc;
using Evberen.Utility.Logger;

namespace Evberen.PDBackUp.Core.Commands
{
    public class TransferImageFromLocalToFlash : ICommand
    {
        #region Variables
        private string                  driveLetter;
        private NamedProgressHandler    namedProgressHandler;
        #endregion Variables

        #region Constructors
        public TransferImageFromLocalToFlash( string drive, NamedProgressHandler namedProgressHandler )
        {
            // Keeps just the first character of drive, so "F:\\" becomes "F" and Execute passes
            // "F:\\". A null or empty drive throws in the constructor.
            this.driveLetter = drive[0].ToString();
            this.namedProgressHandler = namedProgressHandler;
        }
        #endregion Constructors

        public void Execute()
        {
            ImageHandler.Instance.WriteImageToFlash( driveLetter + ":\\", namedProgressHandler );
        }
    }
}
