/*
 * Resolves application folders from the executable's startup directory: the install, external
 * resource and temp paths, plus an upward search for a named directory. InstallPath chooses
 * between the executable's folder and two levels above it, and ExternalResourcePath builds on that
 * choice.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PDInfoManager
{
	/// <summary>
	/// Global activities core.
	/// </summary>
	public class Global
	{
		#region Constructor
		public Global()
		{
		}
		#endregion Constructor

		#region Public
		public static string OptimizePath(string path)
		{
			// DirectoryInfo.FullName resolves segments such as ".."; an invalid path falls through
			// and is returned unchanged.
			try
			{
				DirectoryInfo di = new DirectoryInfo(path);
				return di.FullName;
			}
			catch(Exception)
			{
			}
			return path;
		}

		public static string ExternalResourcePath
		{
			get
			{
				try
				{
					return InstallPath + @"\" + EXTERNAL_EXTERNALRESOURCE_NAME;
				}
				catch(Exception ex)
				{
                    Evberen.Utility.Logger.ErrorLog.WriteError(ex);
				}

				return null;
			}
		}

		public static string InstallPath
		{
			get
			{
                // If ExternalResource sits next to the executable, that folder is used; otherwise
                // two levels up is returned without any check.
                if (System.IO.Directory.Exists(ExePath + @"\" + EXTERNAL_EXTERNALRESOURCE_NAME))
				    return ExePath;
                else
                    return ExePath + @"\..\..";
			}
		}

		public static string ExePath
		{
			get
			{
				return Application.StartupPath;
			}
		}

		public static string TempPath
		{
			get
			{
				// This does not create the folder, while GetTempPathAndCreateIfNotExists builds
				// the same path and creates it.
				return ExePath + @"\" + EXTERNAL_TEMP_NAME;
			}
		}

        public static string GetTempPathAndCreateIfNotExists()
        {
            string retVal = ExePath + @"\" + EXTERNAL_TEMP_NAME;

            if( !System.IO.Directory.Exists( retVal ) )
                System.IO.Directory.CreateDirectory( retVal );

            return retVal;
        }

		public static string GetHigherPlaceOrEqualDirectory(string startPath, string name)
		{
			StringBuilder testPath = new StringBuilder(startPath, 256);
			// The number of attempts equals the backslash-separated segment count of Manager.Path.
			// With three segments, start\name, start\..\name and start\..\..\name are tried in
			// that order.
			int creepDown = Manager.Path.Split(@"\".ToCharArray()).Length;

			for(int i=0;i<creepDown;i++)
			{
				StringBuilder testPathForDatabase = new StringBuilder(testPath.ToString(), testPath.Length + 30);
				testPathForDatabase.Append(@"\");
				testPathForDatabase.Append(name);

				try
				{
					// A missing path makes GetAttributes throw, and the empty catch moves on to
					// the next level up; a match is returned normalized.
					if ((System.IO.File.GetAttributes(testPathForDatabase.ToString()) & FileAttributes.Directory) == FileAttributes.Directory)
						return OptimizePath(testPathForDatabase.ToString());
				}
				catch(Exception) {}

				testPath.Append(@"\..");
			}

			return null;
		}
		#endregion public

		#region Constants
		const string EXTERNAL_EXTERNALRESOURCE_NAME = "ExternalResource";
		const string EXTERNAL_TEMP_NAME = "Temp";
		#endregion Constants
	}
}
