namespace Evberen.Utility.Misc {
using System;
using System.Globalization;

#region public sealed class EvberenPreferences
/// <summary>
/// Evberen preferences like the registry or file path.
/// </summary>
public sealed class EvberenPreferences {

	#region public static string EvberenAllUsersApplicationDataPath
	/// <summary>
	/// Gets the evberen all users application data path.
	/// </summary>
	public static string EvberenAllUsersApplicationDataPath {
		get {
			// Appends a fixed subfolder with no trailing separator. Callers must add "\\" before
			// further names.
			return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+"\\Evberen";
		}
	}
	#endregion
	#region public static string EvberenUserApplicationDataPath
	/// <summary>
	/// Gets the evberen user application data path.
	/// </summary>
	public static string EvberenUserApplicationDataPath {
		get {
			return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Evberen";
		}
	}
	#endregion
	#region public static string EvberenProgramFilesPath
	/// <summary>
	/// Gets the evberen program files path.
	/// </summary>
	public static string EvberenProgramFilesPath {
		get {
			return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)+"\\Evberen";
		}
	}
	#endregion
	#region public static string EvberenCommonProgramFilesPath
	/// <summary>
	/// Gets the evberen common program files path.
	/// </summary>
	public static string EvberenCommonProgramFilesPath {
		get {
			return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)+"\\Evberen";
		}
	}
	#endregion
	#region public static string EvberenRegistryPath
	/// <summary>
	/// Gets the evberen registry path.
	/// </summary>
	public static string EvberenRegistryPath {
		get {
			// Relative subkey. The caller chooses the hive it is opened under.
			return @"Software\Evberen";
		}
	}
	#endregion

	#region public static string GetEvberenCommonProgramFilesPath(string applicationName, string version)
	/// <summary>
	/// Gets the evberen common program files path.
	/// </summary>
	/// <param name="applicationName">Application name.</param>
	/// <param name="version">Application version.</param>
	/// <returns>Evberen common programfiles path e.g for EvberenManUtility2: C:\WINDOWS\system32\Evberen\EvberenManager\4.0.</returns>
	public static string GetEvberenCommonProgramFilesPath(string applicationName, string version) {
		// Both arguments are required. A null name would otherwise silently become an empty path
		// part.
		if (applicationName==null||version==null) {
			throw new ArgumentNullException();
		}
		
		return EvberenCommonProgramFilesPath+@"\"+applicationName+@"\"+GetShortVersion(version);
	}
	#endregion
	#region public static string GetEvberenAllUsersApplicationDataPath(string applicationName, string version)
	/// <summary>
	/// Gets the evberen all users application data path.
	/// </summary>
	/// <param name="applicationName">Application name.</param>
	/// <param name="version">Application version.</param>
	/// <returns>Evberen all users application data path e.g for EvberenManUtility2: C:\Documents and Settings\All Users\Application Data\Evberen\EvberenManager\4.0.</returns>
	public static string GetEvberenAllUsersApplicationDataPath(string applicationName, string version) {
		if (applicationName==null||version==null) {
			throw new ArgumentNullException();
		}
		
		// Same layout as the common program files path, but under the all-users data folder.
		return EvberenAllUsersApplicationDataPath+@"\"+applicationName+@"\"+GetShortVersion(version);
	}
	#endregion
	#region public static string GetEvberenUserApplicationDataPath(string applicationName, string version)
	/// <summary>
	/// Gets the evberen users application files data path.
	/// </summary>
	/// <param name="applicationName">Application name.</param>
	/// <param name="version">Application version.</param>
	/// <returns>Evberen user application data path e.g for EvberenManUtility2: C:\Documents and Settings\User\Application Data\Evberen\EvberenManager\4.0.</returns>
	public static string GetEvberenUserApplicationDataPath(string applicationName, string version) {
		if (applicationName==null||version==null) {
			throw new ArgumentNullException();
		}
		
		// Same layout, under the current user's roaming data folder.
		return EvberenUserApplicationDataPath+@"\"+applicationName+@"\"+GetShortVersion(version);
	}
	#endregion
	#region public static string GetEvberenRegistryPath(string applicationName, string version)
	/// <summary>
	/// Gets the evberen registry path.
	/// </summary>
	/// <param name="applicationName">Application name.</param>
	/// <param name="version">Application version.</param>
	/// <returns>Registry path e.g for EvberenManUtility2: Software\Evberen\EvberenManager\4.0.</returns>
	public static string GetEvberenRegistryPath(string applicationName, string version) {
		if (applicationName==null||version==null) {
			throw new ArgumentNullException();
		}
		
		// Same layout as the folder paths, e.g. ending in "\App\4.0" under the fixed subkey.
		return EvberenRegistryPath+@"\"+applicationName+@"\"+GetShortVersion(version);
	}
	#endregion
	#region public static string GetShortVersion(string version)
	/// <summary>
	/// Gets the short version, e.g 4.0.0.0 returns 4.0.
	/// </summary>
	/// <param name="version">Version e.g 2.0.3.6.</param>
	/// <returns>Short version e.g for 2.0.3.6: 2.0.</returns>
	public static string GetShortVersion(string version) {
		if (version==null) {
			throw new ArgumentNullException();
		}
		VersionReader vr=new VersionReader(version);
		return vr.MajorVersion.ToString(CultureInfo.CurrentCulture)+"."+vr.MinorVersion.ToString(CultureInfo.CurrentCulture);
	}
	#endregion
}
#endregion

}
