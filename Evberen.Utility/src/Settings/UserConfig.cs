/*
 * Gives the program one shared, lazily created reader for an XML user configuration. Instance
 * builds the object on first use, Load fills its document from a file, and each property reads one
 * value below the document's root element by a slash-separated path. The properties only query
 * that document, so they reflect whatever Load last read.
 */
using System;
using System.Windows.Forms;
using Evberen.Utility.Win32Api;
using Evberen.Utility.Settings;
using Evberen.Utility.Misc;

namespace Evberen.Utility.Settings
{
	public class UserConfig
	{
        private EvberenXmlDocument xmlDoc;

        #region Construct & Dispose
        private static UserConfig instance;
        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object, and every
        /// caller shares it.
        /// </summary>
        private UserConfig()
        {
            this.xmlDoc = new EvberenXmlDocument("config");
        }

        public static UserConfig Instance
        {
            get
            {
                // Holding myLock makes the null check and the creation one step, so two threads
                // cannot both build an instance.
                lock (myLock)
                {
                    if (instance == null)
                    {
                        instance = new UserConfig();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Each call reads the file at path into the shared document, so a later call reads again.
        /// </summary>
        public void Load(string path)
        {
            xmlDoc.Load(path);
        }

        #endregion Construct & Dispose

        #region Properties

        public string AutoFileSaveFilename
        {
            get
            {
                return XmlHelper.GetValueByPath(this.xmlDoc.DocumentElement, "fileoptions/autofilesavefilename", null);
            }
        }

        public string DefaultFileSaveDirectory
        {
            get
            {
                string path = XmlHelper.GetValueByPath(this.xmlDoc.DocumentElement, "fileoptions/defaultfilesavedirectory", null);
                // Strips one trailing backslash: "C:\Data\" becomes "C:\Data", and a path ending
                // in two backslashes keeps one. A null value is returned unchanged.
                if (path != null && path.EndsWith("\\"))
                {
                    path = path.Substring(0, path.Length - 1);
                }
                return path;
            }
        }

        public string DefaultFileOpenDirectory
        {
            get
            {
                string path = XmlHelper.GetValueByPath(this.xmlDoc.DocumentElement, "fileoptions/defaultfileopendirectory", null);
                if (path != null && path.EndsWith("\\"))
                {
                    path = path.Substring(0, path.Length - 1);
                }
                return path;
            }
        }

        public string UserMode
        {
            get
            {
                string s = XmlHelper.GetValueByPath(this.xmlDoc.DocumentElement, "application/usermode", null);
                return s;
            }
        }

        public bool QuickTransferMode
        {
            get
            {
                // "true" is passed when asking for the value. Boolean.Parse accepts "true" or
                // "false" in any letter case and throws on any other text.
                return Boolean.Parse(XmlHelper.GetValueByPath(this.xmlDoc.DocumentElement, "application/quicktransfermode", "true"));
            }
        }

        #endregion Properties

        #region Common Variables

        private static object myLock = new object();

        #endregion Common Variables
    }
}
