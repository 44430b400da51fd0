/*
 * Describes a controller image held in a local directory by inspecting its files. Refresh works
 * out the controller type from which boot files are present, the IP address from customer.par, the
 * firmware version from Max4.out or a size table under the application's Resource folder, and the
 * total size of the directory tree, then raises InfoChanged. IsOk decides whether the two text
 * formatters render these cached values or an Unknown text. Detecting the type also changes the
 * directory: it can reset file attributes and, for bootC2 images, copy BIN files into it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Evberen.Utility.Misc;
using ControllerTargetTypes = Evberen.Utility.Defines.Hardware.ControllerTargetTypes;
using Evberen.Utility.MultiLanguage;

namespace Evberen.PDBackUp.Core
{
    #region ImageInfo Class
    public class ImageInfo
    {
        #region Events
        /// <summary>
        /// Raised by Refresh and by the ImageDirectory and Source setters, with this instance as
        /// sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler   InfoChanged;
        #endregion Events

        #region Variables
        private string                  imageDirectory;
        private long                    imageSize;
        private VersionReader           firmwareVersion;
        private string                  ipAddress;
        /// <summary>
        /// Set only by Refresh; drives IsOk and both formatters.
        /// </summary>
        private ControllerTargetTypes   controllerType;
        /// <summary>
        /// Free text shown as the data source in the multiline format; Refresh never assigns it.
        /// </summary>
        private string                  source;
        #endregion Variables

        #region Class Properties
        public string ImageDirectory
        {
            get { return imageDirectory; }
            // Changing the directory re-reads nothing: the type, IP, version and size keep their
            // old values until Refresh is called.
            set
            {
                imageDirectory = value;
                OnInfoChanged();
            }
        }

        /// <summary>
        /// PC images count as valid without an IP or firmware version, and None never does. Any
        /// other type needs both a parsed firmware version and a non-empty IP. The values checked
        /// are the ones cached by the last Refresh.
        /// </summary>
        public bool IsOk
        {
            get
            {
                if (controllerType == ControllerTargetTypes.PC)
                    return true;
                if (controllerType == ControllerTargetTypes.None)
                    return false;
                if (firmwareVersion == null || ipAddress == string.Empty)
                    return false;
                return true;
            }
        }

        public long ImageSize
        {
            get { return imageSize; }
        }

        public VersionReader FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
        }

        public ControllerTargetTypes ControllerType
        {
            get { return controllerType; }
        }

        public string Source
        {
            get { return source; }
            set
            {
                source = value;
                OnInfoChanged();
            }
        }
        #endregion Class Properties

        public ImageInfo(string imageDirectory)
        {
            this.imageDirectory = imageDirectory;
        }

        /// <summary>
        /// The type is detected first because detection may reset attributes and copy BIN files
        /// into the directory, so the size computed last includes those files. InfoChanged fires
        /// once, after all four values are set.
        /// </summary>
        public void Refresh()
        {
            controllerType = GetControllerType();
            ipAddress = GetIPAdress();
            firmwareVersion = GetFirmwareVersion();
            imageSize = GetImageSize();

            OnInfoChanged();
        }

        public string GetImageInfoShortFormat()
        {
            string infoString = "";

            // When IsOk holds, the line reads type / IP / firmware / size. PCT_EXAX is shown as
            // C400/600 and other types by their enum name. A PC image can pass IsOk with no IP or
            // version, hence the "--" placeholders.
            if (IsOk == true)
            {
                //reading current info
                infoString += ( (controllerType == ControllerTargetTypes.PCT_EXAX) ? "C400/600" : controllerType.ToString() ) + " / ";
                infoString += ( ipAddress != string.Empty ) ? ipAddress : "--";
                infoString += " / ";
                infoString += (firmwareVersion != null) ? firmwareVersion.ToString() : "--";
                infoString += " / ";
                // Bytes are divided by 1024 twice and shown with at most one decimal, e.g.
                // 13107200 bytes gives "12.5 MB" and 10485760 gives "10 MB".
                infoString += string.Format("{0:0.#} MB", imageSize/1024.0/1024.0 );
            }
            else
            {
                infoString += MultiLanguageManager.Instance.GetResourceString( this, "Unknown", "Unbekannt" );
            }

            return infoString;
        }

        public string GetImageInfoMultilineFormat()
        {
            string infoString = "";

            // Each value sits under its label with a blank line between blocks, and labels are
            // looked up by key through MultiLanguageManager. A missing IP, firmware version or
            // source each falls back to the Unknown text.
            if (IsOk == true)
            {
                //reading current info
                infoString += MultiLanguageManager.Instance.GetResourceString( this, "CurrentImage", "Steuerung:" ) + "\r\n\r\n";
                infoString += MultiLanguageManager.Instance.GetResourceString( this, "Controller", "Steuerung:" ) + "\r\n";
                // Unlike the short format, the type name comes from the shared long-name lookup,
                // so PCT_EXAX is not special-cased here.
                infoString += Evberen.Utility.Defines.Hardware.GetLongControllerTypeName(controllerType) + "\r\n\r\n";
                infoString += MultiLanguageManager.Instance.GetResourceString( this, "IpAddress", "IP-Adresse:" ) + "\r\n";
                infoString += (ipAddress != string.Empty) ? ipAddress : MultiLanguageManager.Instance.GetResourceString(this, "Unknown", "Unbekannt");
                infoString += "\r\n\r\n";
                infoString += MultiLanguageManager.Instance.GetResourceString(this, "FirmwareVersion", "Firmware-Version:") + "\r\n";
                infoString += (firmwareVersion != null) ? firmwareVersion.ToString() : MultiLanguageManager.Instance.GetResourceString(this, "Unknown", "Unbekannt");
                infoString += "\r\n\r\n";
                infoString += MultiLanguageManager.Instance.GetResourceString(this, "ImageSize", "Imagegröße:") + "\r\n";
                infoString += String.Format("{0:0.#} MB", imageSize / 1024.0 / 1024.0);
                infoString += "\r\n\r\n";
                infoString += MultiLanguageManager.Instance.GetResourceString(this, "LastSource", "Datenquelle:") + "\r\n";
                // Source is checked for null as well as empty because it stays null until a caller
                // sets it.
                infoString += (source != null && source != string.Empty) ? source : MultiLanguageManager.Instance.GetResourceString(this, "Unknown", "Unbekannt");
            }
            else
            {
                //reading current info
                infoString += MultiLanguageManager.Instance.GetResourceString( this, "CurrentImage", "Steuerung:" ) + "\r\n\r\n";
                infoString += MultiLanguageManager.Instance.GetResourceString(this, "Unknown", "Unbekannt");
            }

            return infoString;
        }

        /// <summary>
        /// Measures the whole tree under ImageDirectory, not just its top level.
        /// </summary>
        public long GetImageSize()
        {
            return GetFileSize(ImageDirectory);
        }

        /// <summary>
        /// Sums file lengths recursively, e.g. files of 100 and 200 bytes plus a subfolder holding
        /// 50 bytes give 350. A missing path yields 0.
        /// </summary>
        public long GetFileSize( string path )
        {
            long fileSize = 0;

            try
            {
                if (Directory.Exists(path) == false)
                    return 0;

                string[] files;

                try
                {
                    files = Directory.GetFiles(path);
                    for (int index = 0; index < files.Length; index++)
                    {
                        if (File.Exists(files[index]) == true)
                        {
                            FileInfo fileInfo = new FileInfo(files[index]);
                            fileSize += fileInfo.Length;
                        }
                    }
                }
                catch
                {
                    // A failure while listing or measuring this folder's files discards the whole
                    // level and reports 0.
                    return 0;
                }

                string[] directories;

                try
                {
                    directories = Directory.GetDirectories(path);
                    for (int index = 0; index < directories.Length; index++)
                    {
                        // Each recursive call catches its own errors, so an unreadable subfolder
                        // adds 0 while its siblings still count.
                        fileSize += GetFileSize(directories[index]);
                    }
                }
                catch
                {
                    // If listing subfolders fails, the file bytes already summed for this level
                    // are dropped as well.
                    return 0;
                }
            }
            catch
            {
                return 0;
            }

            return fileSize;
        }

        /// <summary>
        /// The checks are ordered: Bootrom.sys wins over bootC2.sys, which wins over bootC1.sys.
        /// The three PC boot files are considered only when none of those exist, and no match
        /// leaves None.
        /// </summary>
        public ControllerTargetTypes GetControllerType()
        {
            ControllerTargetTypes controllerType = ControllerTargetTypes.None;

            if ( File.Exists(Path.Combine(imageDirectory, "Bootrom.sys")) == true )
            {
                controllerType = ControllerTargetTypes.P350;
                // Resets attributes on top-level files. An exception from this call is not caught
                // in this branch and leaves the method.
                SetGlobalAttributesNormal();
                return controllerType;
            }
            else if ( File.Exists(Path.Combine(imageDirectory, "bootC2.sys")) == true )
            {
                controllerType = ControllerTargetTypes.C200;

                // Missing C2 BIN files are copied in before attributes are reset, so the copies
                // get Normal attributes too.
                AddBINFiles();

                SetGlobalAttributesNormal();
                return controllerType;
            }
            else if ( File.Exists(Path.Combine(imageDirectory, "bootC1.sys")) == true )
            {
                string ffd_file_path = Path.Combine(imageDirectory, "customer.scf");

                // Without customer.scf, a bootC1 image is taken to be PCT_EXAX.
                if (File.Exists(ffd_file_path) == false)
                {
                    controllerType = ControllerTargetTypes.PCT_EXAX;
                    SetGlobalAttributesNormal();
                    return controllerType;
                }

                StreamReader sr = null;

                try
                {
                    sr = File.OpenText(ffd_file_path);

                    string line = null;
                    // Only lines ending in ffffffff, in any case, are considered. The first such
                    // line whose two-character prefix is one of the listed ones picks the type and
                    // stops the scan.
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.ToLower().EndsWith("ffffffff") == false)
                            continue;

                        if (line.ToLower().StartsWith("01"))
                        {
                            controllerType = ControllerTargetTypes.P350;
                            break;
                        }
                        else if (line.ToLower().StartsWith("5c"))
                        {
                            controllerType = ControllerTargetTypes.C200;
                            break;
                        }
                        else if (line.ToLower().StartsWith("5f"))
                        {
                            controllerType = ControllerTargetTypes.C310;
                            break;
                        }
                        else if (line.ToLower().StartsWith("4e"))
                        {
                            controllerType = ControllerTargetTypes.S510;
                            break;
                        }
                        else
                        {
                            // An unlisted prefix sets None but scanning continues, so a later
                            // listed line can still win; if none does, the result stays None.
                            controllerType = ControllerTargetTypes.None;
                        }
                    }

                    if (sr != null)
                        sr.Close();
                    sr = null;

                    // Reached only when the scan completes. An exception from reading or from
                    // resetting attributes lands in the catch and yields None.
                    SetGlobalAttributesNormal();
                }
                catch
                {
                    controllerType = ControllerTargetTypes.None;
                }
                finally
                {
                    // Closes the reader if an exception skipped the close above. The earlier close
                    // sets sr to null, so the reader is not closed twice.
                    if (sr != null)
                        sr.Close();
                    sr = null;
                }
            }
            else if (File.Exists(Path.Combine(imageDirectory, "boot.ini")) == true &&
                File.Exists(Path.Combine(imageDirectory, "Ntdetect.com")) == true &&
                File.Exists(Path.Combine(imageDirectory, "ntldr")) == true)
            {
                // PC images need all three boot files and skip the attribute reset.
                controllerType = ControllerTargetTypes.PC;
            }

            return controllerType;
        }

        /// <summary>
        /// Returns empty when customer.par cannot be opened or has no matching line.
        /// </summary>
        public string GetIPAdress()
        {
            string ipAddress = string.Empty;
            string path = Path.Combine(imageDirectory, "customer.par");

            StreamReader sr = null;

            try
            {
                sr = File.OpenText(path);
            }
            catch
            {
                return string.Empty;
            }

            string line = null;
            while ((line = sr.ReadLine()) != null)
            {
                // Lines of fewer than 3 characters are skipped. Longer lines lose their first two
                // characters before the prefix test.
                if (line.Length < 3)
                    continue;

                line = line.Remove(0, 2);
                // The IP is the text from index 9 of the shortened line onward, e.g.
                // "010003abcXYZ" yields "XYZ".
                if (line.ToLower().StartsWith("010003"))
                {
                    // A matching line shorter than 9 characters after the removal yields empty.
                    ipAddress = (line.Length >= 9) ? line.Substring(9) : string.Empty;
                    // Only the first matching line is used.
                    break;
                }
            }

            if (sr != null)
                sr.Close();

            return ipAddress;
        }

        /// <summary>
        /// Returns null when versions.inf cannot be opened (the error is logged), when the image
        /// has no Max4.out, or when neither source yields a version.
        /// </summary>
        public VersionReader GetFirmwareVersion()
        {
            StreamReader firmwareStream = null;
            try
            {
                long fileSize = 0;
                string sourcePath = Application.StartupPath + "\\Resource\\versions.inf";
                // The version table is opened before Max4.out is checked. A missing table
                // therefore makes the method return null even when Max4.out carries a version
                // marker.
                firmwareStream = File.OpenText(sourcePath);

                string imageMax4Out = Path.Combine(imageDirectory, "Max4.out");
                if (File.Exists(imageMax4Out) == false)
                    return null;

                FileInfo fi = new FileInfo(imageMax4Out);
                fileSize = fi.Length;

                //try to read from Max4.out
                string resultFromMax4 = GetFirmwareVersionByMAx4Content(fi.FullName);
                // A version embedded in Max4.out takes precedence over the size-based table.
                if (resultFromMax4 != null)
                    return VersionReader.Parse(resultFromMax4);

                string line = null;
                while ((line = firmwareStream.ReadLine()) != null)
                {
                    // As a fallback, the size of Max4.out in bytes is matched as a decimal prefix
                    // of a table line, and the version is the text from character 10 on. A
                    // matching line shorter than 10 characters throws, which is logged and gives
                    // null.
                    if (line.ToLower().StartsWith(fileSize.ToString()) == true)
                    {
                        string firmwareVersion = line.Substring(10); 
                        if (firmwareVersion != null)
                            return VersionReader.Parse(firmwareVersion);
                        else 
                            return null;
                    }
                }

                if (resultFromMax4 != null)
                    return VersionReader.Parse(resultFromMax4);

                return null;
            }
            catch(Exception ex)
            {
                Evberen.Utility.Logger.ErrorLog.WriteError(ex);
                return null;
            }
            finally
            {
                // Errors while closing the table are swallowed so they cannot replace the method's
                // return value.
                try
                {
                    if (firmwareStream != null)
                        firmwareStream.Close();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Reads the whole file and looks for the 18-character marker Max4VersionIdStart, followed
        /// by six characters and then End.
        /// </summary>
        public string GetFirmwareVersionByMAx4Content(string max4Path)
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(max4Path);
                string content = sr.ReadToEnd();

                int startIndex = content.IndexOf("Max4VersionIdStart");
                if (startIndex != -1)
                {
                    // The search window is three characters wide and starts at startIndex + 24, so
                    // End must come directly after the six characters. If the file ends before
                    // that window, IndexOf throws and the catch returns null.
                    int endIndex = content.IndexOf("End", startIndex + 24, 3);
                    if (endIndex != -1)
                    {
                        // Splits the six characters into three two-character groups, e.g. the
                        // marker followed by 010203End gives V01.02.03.
                        return "V" + content.Substring(startIndex + 18, 2) + "." + content.Substring(startIndex + 20, 2) + "." + content.Substring(startIndex + 22, 2);
                    }
                }
            }
            catch
            { }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            return null;
        }

        #region OnEvents
        /// <summary>
        /// The null check avoids an exception when no handler is attached.
        /// </summary>
        private void OnInfoChanged()
        {
            if (InfoChanged != null)
                InfoChanged(this, EventArgs.Empty);
        }
        #endregion OnEvents

        #region Services
        /// <summary>
        /// Sets each file directly in the image directory to Normal, which clears read-only, hidden
        /// and similar flags; subfolders are not visited. The first failure returns false and
        /// leaves the later files unchanged. Listing the files is outside the try, so a missing
        /// directory throws to the caller.
        /// </summary>
        private bool SetGlobalAttributesNormal()
        {
            DirectoryInfo imageDirInfo = new DirectoryInfo(imageDirectory + "\\");
            FileInfo[] filesInfo = imageDirInfo.GetFiles();

            foreach (FileInfo fi in filesInfo)
            {
                try
                {
                    File.SetAttributes(fi.FullName, FileAttributes.Normal);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies C2_0210.bin and then C2_0110.bin from the Resource folder under the application's
        /// startup path, each only if the image lacks it. A failed first copy returns false without
        /// trying the second.
        /// </summary>
        private bool AddBINFiles()
        {
            if (File.Exists(Path.Combine(imageDirectory, "C2_0210.bin")) == false)
            {
                try
                {
                    File.Copy(Application.StartupPath + "\\Resource\\C2_0210.bin", Path.Combine(imageDirectory, "C2_0210.bin"), true);
                }
                catch
                {
                    return false;
                }
            }

            if (File.Exists(Path.Combine(imageDirectory, "C2_0110.bin")) == false)
            {
                try
                {
                    File.Copy(Application.StartupPath + "\\Resource\\C2_0110.bin", Path.Combine(imageDirectory, "C2_0110.bin"), true);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }
        #endregion Services
    }
    #endregion ImageInfo Class
}
