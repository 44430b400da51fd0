/*
 * Flag set of file attributes whose bit values match the Windows FILE_ATTRIBUTE constants and
 * System.IO.FileAttributes, so a numeric value carries the same meaning in both.
 */
using System;

namespace Evberen.Com
{
    /// <summary>
    /// Attributes that a file can have.
    /// </summary>
    [Serializable()]
    [Flags]
    public enum FileInformationAttributes : int
    {
        FILE_ATTRIBUTE_NONE         = 0,
        /// <summary>
        /// Each member is a single bit, so attributes combine with |. For example, ReadOnly |
        /// Hidden | Archive gives 1 + 2 + 32 = 35. No member uses bit value 8.
        /// </summary>
        FILE_ATTRIBUTE_READONLY     = 1,
        FILE_ATTRIBUTE_HIDDEN       = 2,
        FILE_ATTRIBUTE_SYSTEM       = 4,
        FILE_ATTRIBUTE_DIRECTORY    = 16,
        FILE_ATTRIBUTE_ARCHIVE      = 32,
        FILE_ATTRIBUTE_DEVICE       = 64,
        FILE_ATTRIBUTE_NORMAL       = 128,
        FILE_ATTRIBUTE_TEMPORARY    = 256,
        FILE_ATTRIBUTE_SPARSE_FILE  = 512,
        FILE_ATTRIBUTE_REPARSE_POINT= 1024,
        FILE_ATTRIBUTE_COMPRESSED   = 2048,
        FILE_ATTRIBUTE_OFFLINE      = 4096,
        FILE_ATTRIBUTE_NOT_CONTENT_INDEXED  = 8192,
        FILE_ATTRIBUTE_ENCRYPTED    = 16384,
        // The names that Evberen.IO uses, as in System.IO.FileAttributes.
        ReadOnly            = FILE_ATTRIBUTE_READONLY,
        /// <summary>
        /// These short names are aliases with the same values as the FILE_ATTRIBUTE members, so
        /// Enum.ToString may print either name. Directory, Temporary, SparseFile and ReparsePoint
        /// have no short alias.
        /// </summary>
        Hidden              = FILE_ATTRIBUTE_HIDDEN,
        System              = FILE_ATTRIBUTE_SYSTEM,
        Archive             = FILE_ATTRIBUTE_ARCHIVE,
        Device              = FILE_ATTRIBUTE_DEVICE,
        Normal              = FILE_ATTRIBUTE_NORMAL,
        Compressed          = FILE_ATTRIBUTE_COMPRESSED,
        Offline             = FILE_ATTRIBUTE_OFFLINE,
        NotContentIndexed   = FILE_ATTRIBUTE_NOT_CONTENT_INDEXED,
        Encrypted           = FILE_ATTRIBUTE_ENCRYPTED
    }
}
