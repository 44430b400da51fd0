#region USING_DIRECTIVES

using System;
using System.IO;

#endregion

namespace Evberen.Netmanage.Core.Compatibility
{
    /// <summary>
    /// FileSystemWatcher for single files
    /// </summary>
    public class SingleFileSystemWatcher : FileSystemWatcher
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleFileSystemWatcher"/> class.
        /// </summary>
        /// <param name="singleFilePath">The file.</param>
        public SingleFileSystemWatcher(string singleFilePath)
            : base(System.IO.Path.GetDirectoryName(singleFilePath), System.IO.Path.GetFileName(singleFilePath))
        {
            if (string.IsNullOrEmpty(singleFilePath))
            {
                throw new ArgumentNullException("singleFilePath", "'singleFilePath' cannot be null or empty.");
            }

            // The path is kept as given, not made full; callers compare it through
            // Path.GetFullPath.
            this.SingleFilePath = singleFilePath;
        }

        /// <summary>
        /// Gets the single file path.
        /// </summary>
        /// <value>The single file path.</value>
        public string SingleFilePath { get; set; }
    }
}
