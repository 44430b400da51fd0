using System;

namespace Evberen.Com
{
    /// <summary>
    /// Directory-Information Interface
    /// The returned Directory-Information has this type.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDirectoryInformation
    {
        /// <summary>
        /// Getter for the Count of PacDriveFileInformations
        /// </summary>
        int Count
        {
            get;
        }

        /// <summary>
        /// Adds an PacDriveFileInformation at the end of the PacDriveDirectoryList.
        /// </summary>
        /// <param name="fileInfo">The PacDriveFileInformation to be added.</param>
        [CLSCompliant(false)]
        void Add(IFileInformation fileInfo);

        /// <summary>
        /// Indexer: 
        /// Getter for an PacDriveFileInformation at the specified index.
        /// Setter for an PacDriveFileInformation at the specified index.
        /// </summary>
        IFileInformation this[int index]
        {
            // The index is zero-based, up to Count - 1.
            get;
            set;
        }

        /// <summary>
        /// Removes the PacDriveFileInformation at the specified index.
        /// </summary>
        /// <param name="index">index at which to remove the PacDriveFileInformation.</param>
        void RemoveAt(int index);

        /// <summary>
        /// Removes the specified PacDriveFileInformation from the list.
        /// </summary>
        /// <param name="fileInfo">the PacDriveFileInformation to be removed.</param>
        [CLSCompliant(false)]
        void Remove(IFileInformation fileInfo);

        /// <summary>
        /// Clears all PacDriveFileInformations.
        /// </summary>
        void Clear();

        /// <summary>
        /// Getter and setter for the Mask of the Directory.
        /// </summary>
        string Mask
        {
            // The mask is the filter that was passed to ReadDirectoryInfoStart.
            get;
            set;
        }
    }
}
