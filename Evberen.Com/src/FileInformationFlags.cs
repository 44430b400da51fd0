using System;

namespace Evberen.Com
{
    /// <summary>
    /// Types that a file in the PLC can have.
    /// </summary>
    [Serializable()]
    [Flags]
    public enum FileInformationFlags : int
    {
        /// <summary>
        /// FILE_DRIVE is 3, the same as FILE_FILE | FILE_DIRECTORY, so a bitwise test for either
        /// bit also matches drives.
        /// </summary>
        FILE_NONE       = 0,
        FILE_FILE       = 1,
        FILE_DIRECTORY  = 2,
        FILE_DRIVE      = 3,
        // The names that Evberen.IO and Evberen.PDBackUp.Core use.
        NotAnswered     = FILE_NONE,
        NotDirectory    = FILE_FILE,
        Directory       = FILE_DIRECTORY
    }
}
