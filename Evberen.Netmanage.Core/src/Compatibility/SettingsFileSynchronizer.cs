/*
 * Keeps a fixed set of communication values identical across several settings files. One watcher
 * per path reports last-write changes. The handler finds which watched file changed and copies
 * five values from its Communication section into every other watched file that exists, saving a
 * destination only when one of its values changed. A key missing from the source falls back to the
 * value read through EngineSettings for that source file. While a copy is running, the
 * isSynchronizing flag drops further change events, and any exception during copying is logged
 * rather than rethrown.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;
using Evberen.Utility.Settings;
using System.IO;
using Evberen.Utility.Logger;

#endregion
namespace Evberen.Netmanage.Core.Compatibility
{
    /// <summary>
    /// Keeps the communication settings of several settings files in sync
    /// </summary>
    public class SettingsFileSynchronizer
    {
        /// <summary>
        /// Holds the caller's list itself rather than a copy; only Initialize reads it.
        /// </summary>
        private IList<string> settingFilePaths;
        /// <summary>
        /// Holds one watcher per entry of settingFilePaths, in the same order; this is also the set
        /// of copy destinations.
        /// </summary>
        private List<SingleFileSystemWatcher> fileSystemWatcher;
        /// <summary>
        /// True while a handler run is copying; any Changed event that sees it set returns at once.
        /// </summary>
        private bool isSynchronizing;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SettingsFileSynchronizer"/> class.
        /// </summary>
        /// <param name="settingFilePaths">The setting file paths.</param>
        public SettingsFileSynchronizer(IList<string> settingFilePaths)
        {
            if (settingFilePaths == null)
            {
                throw new ArgumentNullException("settingFilePaths", "'settingFilePaths' cannot be null.");
            }

            this.settingFilePaths = settingFilePaths;

            Initialize();
        }

        /// <summary>
        /// Gets the is synchronizing.
        /// </summary>
        /// <value>The is synchronizing.</value>
        public bool IsSynchronizing
        {
            get
            {
                return isSynchronizing;
            }
        }

        /// <summary>
        /// Handles the Changed event of the fileSystemWatcher control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.IO.FileSystemEventArgs"/> instance containing the event data.</param>
        void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Events seen while the flag is set are dropped, not queued, so a change that arrives
            // during a copy is not propagated by its own event.
            if (isSynchronizing)
            {
                return;
            }
            // The flag is set before the try and cleared in finally, so a failure never leaves it
            // stuck and blocking later events.
            this.isSynchronizing = true;
            try
            {
                try
                {
                    CopyAllPossibleSettings(e);
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed so the watcher's event callback does not
                    // throw.
                    ErrorLog.WriteError(ex);
                }
            }
            finally
            {
                this.isSynchronizing = false;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            this.fileSystemWatcher = new List<SingleFileSystemWatcher>();

            SingleFileSystemWatcher fileWatcher;
            foreach (string path in settingFilePaths)
            {
                fileWatcher = new SingleFileSystemWatcher(path);
                // Only LastWrite changes raise Changed. Events start flowing as soon as
                // EnableRaisingEvents is set, which happens before the constructor returns.
                fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                fileWatcher.Changed += new FileSystemEventHandler(this.fileSystemWatcher_Changed);
                fileWatcher.EnableRaisingEvents = true;                
                this.fileSystemWatcher.Add(fileWatcher);
            }
        }

        /// <summary>
        /// Copies the all possible settings.
        /// </summary>
        /// <param name="e">The e.</param>
        private void CopyAllPossibleSettings(FileSystemEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e", "'e' cannot be null.");
            }

            // The event's full path is mapped back to the watcher that owns it. An unmatched path,
            // or a source file that no longer exists, ends the run without copying.
            SingleFileSystemWatcher sourceForSyncronizing = FindSourceFileWatcher(e.FullPath);

            if ((null == sourceForSyncronizing) || !File.Exists(sourceForSyncronizing.SingleFilePath))
            {
                return;
            }

            foreach (SingleFileSystemWatcher watcher in this.fileSystemWatcher)
            {
                // Every other watcher whose file exists is a destination; missing files are
                // skipped, so no file is created here.
                if (watcher != sourceForSyncronizing && File.Exists(watcher.SingleFilePath))
                {
                    CopyPossibleSettings(sourceForSyncronizing.SingleFilePath, watcher.SingleFilePath);
                }
            }
        }

        /// <summary>
        /// Copies the possible settings.
        /// </summary>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="destinationFilePath">The destination file path.</param>
        private void CopyPossibleSettings(string sourceFilePath, string destinationFilePath)
        {
            if (string.IsNullOrEmpty(sourceFilePath))
            {
                throw new ArgumentNullException("sourceFilePath", "'sourceFilePath' cannot be null or empty.");
            }
            if (string.IsNullOrEmpty(destinationFilePath))
            {
                throw new ArgumentNullException("destinationFilePath", "'destinationFilePath' cannot be null or empty.");
            }

            // EngineSettings for the source file supplies the fallback values used when the source
            // file lacks a key.
            EngineSettings engineSettings = new EngineSettings(sourceFilePath);

            FileSettings sourceEngineSettings = new FileSettings(sourceFilePath);
            FileSettings destinationEngineSettings = new FileSettings(destinationFilePath);

            // Both files are loaded from disk on every change, so each run works on their current
            // contents.
            sourceEngineSettings.Load();
            destinationEngineSettings.Load();

            bool modified = false;
            // Each call handles one Communication value. The numeric fallbacks are formatted with
            // the invariant culture, so their text does not depend on the machine's locale, and
            // the last boolean uses bool.ToString, giving "True" or "False".
            CopyValue(sourceEngineSettings, destinationEngineSettings, "Communication", "AutorefreshEnabled", engineSettings.AutoRefreshEnabled.ToString(System.Globalization.CultureInfo.InvariantCulture), ref modified);
            CopyValue(sourceEngineSettings, destinationEngineSettings, "Communication", "AutorefreshCommunicationInterval", engineSettings.AutoRefreshCommunicationInterval.ToString(System.Globalization.CultureInfo.InvariantCulture), ref modified);
            CopyValue(sourceEngineSettings, destinationEngineSettings, "Communication", "SignalTimeout", engineSettings.SignalTimeout.ToString(System.Globalization.CultureInfo.InvariantCulture), ref modified);
            CopyValue(sourceEngineSettings, destinationEngineSettings, "Communication", "DeleteTimeout", engineSettings.DeleteTimeout.ToString(System.Globalization.CultureInfo.InvariantCulture), ref modified);
            CopyValue(sourceEngineSettings, destinationEngineSettings, "Communication", "AutoremoveDeletedController", engineSettings.AutoRemoveDeletableController.ToString(), ref modified);
            
            if (modified)
            {
                // The destination is written only when at least one value was added or changed.
                destinationEngineSettings.Save();
            }
        }

        private void CopyValue(FileSettings sourceEngineSettings, FileSettings destinationEngineSettings, string componentName, string parameterName, string defaultValue, ref bool modified)
        {
            if (sourceEngineSettings == null)
            {
                throw new ArgumentNullException("sourceEngineSettings", "'sourceEngineSettings' cannot be null.");
            }
            if (destinationEngineSettings == null)
            {
                throw new ArgumentNullException("destinationEngineSettings", "'destinationEngineSettings' cannot be null.");
            }
            if (string.IsNullOrEmpty(componentName))
            {
                throw new ArgumentNullException("componentName", "'componentName' cannot be null or empty.");
            }
            if (string.IsNullOrEmpty(parameterName))
            {
                throw new ArgumentNullException("parameterName", "'parameterName' cannot be null or empty.");
            }
            if (defaultValue == null)
            {
                throw new ArgumentNullException("defaultValue", "'defaultValue' cannot be null.");
            }

            // Get is called with a null default, and a null result is treated as a missing key and
            // replaced by the caller's default.
            string sourceData = sourceEngineSettings.Get(componentName, parameterName, null);
            if (sourceData == null)
            {
                sourceData = defaultValue;
            }

            string destinationData = destinationEngineSettings.Get(componentName, parameterName, null);
            // A present destination value is overwritten only when it differs ignoring case, and a
            // missing one is always added. Example: source "True" with destination "true" leaves
            // the file alone, while source "5" with destination "10" writes "5" and sets modified.
            if (destinationData != null && !destinationData.Equals(sourceData, StringComparison.OrdinalIgnoreCase))
            {
                destinationEngineSettings.Set(componentName, parameterName, sourceData);
                modified = true;
            }
            else if (destinationData == null)
            {
                destinationEngineSettings.Set(componentName, parameterName, sourceData);
                modified = true;
            }
        }

        /// <summary>
        /// Finds the source file watcher.
        /// </summary>
        /// <param name="changedFilePath">The changed file path.</param>
        /// <returns>The watcher of the changed file or null</returns>
        private SingleFileSystemWatcher FindSourceFileWatcher(string changedFilePath)
        {
            foreach (SingleFileSystemWatcher watcher in this.fileSystemWatcher)
            {
                // Both sides are normalized with Path.GetFullPath and compared ignoring case, so a
                // relative configured path still matches the absolute path from the event; the
                // first match wins.
                if (Path.GetFullPath(watcher.SingleFilePath).Equals(Path.GetFullPath(changedFilePath), StringComparison.OrdinalIgnoreCase))
                {
                    return watcher;
                }
            }

            return null;
        }
    }
}
