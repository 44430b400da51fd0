using System;
using System.Xml;
using System.IO;
using Evberen.Utility.Misc;
using static Evberen.Utility.Defines.Hardware;

namespace Evberen.Utility.Settings
{
	/// <summary>
	/// Creates file names out of a definition.
	/// </summary>
    public class FilenameCreator
    {
        private string definition;
        private XmlNode userInfoNode;
        private ControllerTargetTypes controllerType;
        private VersionReader firmwareVersion;

        /// <summary>
        /// Without controller type and firmware information.
        /// </summary>
        /// <param name="definition"></param>
        public FilenameCreator(string definition)
            : this(definition, null, ControllerTargetTypes.None, null)
        { }

        public FilenameCreator(string definition, ControllerTargetTypes controllerType, VersionReader firmwareVersion)
            : this(definition, null, controllerType, firmwareVersion)
        {

        }

        /// <summary>
        /// Without controller type and firmware information.
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="userInfoNode"></param>
        public FilenameCreator(string definition, XmlNode userInfoNode)
            : this(definition, userInfoNode, ControllerTargetTypes.None, null)
        { }


        /// <summary>
        /// With controller type and firmware information. 
        /// "&lt;controllertype&gt;" is replaced with the name of the controller type and 
        /// "&lt;firmwareversion&gt;" with the firmware version, or "Unknown" if not available.
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="userInfoNode"></param>
        public FilenameCreator(string definition, XmlNode userInfoNode, ControllerTargetTypes controllerType, VersionReader firmwareVersion)
        {
            this.definition = definition;
            this.userInfoNode = userInfoNode;
            this.controllerType = controllerType;
            this.firmwareVersion = firmwareVersion;
        }

		/// <summary>
		/// Replaces all not allowed signs (\ / : * ? "  &lt; &gt; |) with a placeHolder.
		/// </summary>
		/// <param name="input">The input string</param>
		/// <param name="placeHolder">Placeholder such as "-"</param>
		/// <returns>The corrected input string</returns>
		public string ReplaceNotAllowedFileSign(string input, string placeHolder)
		{
			// replace not allowed files. 
			string[] s = { "\\", "/", ":", "*", "?", "\"", "<", ">", "|" };

			string ret = input;

			foreach (string c in s)
			{
				// Each listed character is replaced in turn, e.g. "a:b?c" with "-" gives "a-b-c".
				ret = ret.Replace(c, placeHolder);
			}

			return ret;
		}


        /// <summary>
        /// Replaces: &lt;username&gt;, &lt;hardwarecode&gt; and &lt;machinename&gt; with 
        /// the corresponding entry from the usernode. 
        /// </summary>
        /// <param name="input"></param>
        private string ReplaceUserInfo(string input)
        {
            string ret = input;

            // Without a user node the user tags stay in the name as they are, angle brackets
            // included.
            if (userInfoNode != null)
            {
                // A missing entry gives an empty string, so the tag is simply removed.
                string username = XmlHelper.GetValueByPath(userInfoNode, "username", "");
                string machinename = XmlHelper.GetValueByPath(userInfoNode, "machinename", "");
                string hardwarecode = XmlHelper.GetValueByPath(userInfoNode, "controllerhardware", "");

                ret = ret.Replace("<username>", username);
                ret = ret.Replace("<machinename>", machinename);
                ret = ret.Replace("<hardwarecode>", hardwarecode);
            }

            return ret;

        }

        private string ReplaceControllerTypeAndVersion(string input)
        {
            string ret = input;

            if (controllerType != ControllerTargetTypes.None)
            {
                ret = ret.Replace("<controllertype>", controllerType.ToString());
            }
            else
            {
                // ControllerTargetTypes.None is written as "Unknown", not as "None".
                ret = ret.Replace("<controllertype>", "Unknown");
            }

            // The firmware version is written as its integer form; with no version reader it
            // becomes "Unknown".
            ret = ret.Replace("<firmwareversion>", firmwareVersion != null ? firmwareVersion.VersionToInt.ToString() : "Unknown");

            return ret;
        }

        /// <summary>
        /// Creates an name, which is unique in the directory. 
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public string GetNextName(string directory)
        {
            string ret = this.definition;

            //	<username>
            //	<machinename>
            ret = ReplaceUserInfo(ret);
            // User info is applied first, so a user value that itself contains a tag such as
            // "<date>" is also replaced by the later steps.
            ret = ReplaceControllerTypeAndVersion(ret);

            //	<date>
            string date = DateTime.Now.ToString("yyyy-MM-dd");
            // Date and time read the clock separately, so around midnight they can belong to
            // different days.
            ret = ret.Replace("<date>", date);

            //	<time>
            string time = DateTime.Now.ToString("HH-mm-ss");
            ret = ret.Replace("<time>", time);

            //	<counter>
            if (ret.IndexOf("<counter>") != -1)
            {
                // Tries 1, 2, 3 and so on until no file with that name exists in the directory;
                // null only if every counter up to int.MaxValue is taken.
                for (int i = 1; i < int.MaxValue; i++)
                {
                    string fileName = ret.Replace("<counter>", i.ToString());
                    // Unsafe file characters are replaced with "x" only in counter names, so a
                    // template without a counter is returned unsanitized.
                    fileName = ReplaceNotAllowedFileSign(fileName, "x");

                    // The check is not reserved, so another writer may create the same name before
                    // the caller does.
                    if (!File.Exists(System.IO.Path.Combine(directory, fileName)))
                    {
                        return fileName;
                    }
                }
                return null;
            }
            else
            {
                // no counter define!
                return ret;
            }
        }


    }
}
