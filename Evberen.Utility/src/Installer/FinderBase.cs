using System;
using System.Collections;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Evberen.Utility.Logger;
using Evberen.Utility.Ini;
using Evberen.Utility.Win32Api;

namespace Evberen.Utility.Installer
{
  /// <summary>
  /// Base for finders that match installed products against the executable in programExeToSearch,
  /// which a subclass sets in its constructor.
  /// </summary>
  public class FinderBase
  {
    // Diese Eigenschaft wird beim Packen als Produktname geschrieben
    private const string INSTALLPROPERTY_PACKAGENAME = "PackageName";
    // Diese Eigenschaft wird von "Evberen.msp" genutzt (7882e300-04fb-4f1c-a7dd-3756c78f65e0.transforms)
    private const string INSTALLPROPERTY_TRANSFORMS = "Transforms";
    private const string INSTALLPROPERTY_LANGUAGE = "Language";
    // Diese Eigenschaft hat die MSI-Datei während des Packens als Produktnamen übergeben bekommen
    private const string INSTALLPROPERTY_PRODUCTNAME = "ProductName";
    private const string INSTALLPROPERTY_ASSIGNMENTTYPE = "AssignmentType";
    private const string INSTALLPROPERTY_PACKAGECODE = "PackageCode";
    private const string INSTALLPROPERTY_VERSION = "Version";
    private const string INSTALLPROPERTY_PRODUCTICON = "ProductIcon";
    private const string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";
    private const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
    private const string INSTALLPROPERTY_HELPLINK = "HelpLink";
    private const string INSTALLPROPERTY_HELPTELEPHONE = "HelpTelephone";
    // Diese Eigenschaft wird beim Installieren gesetzt
    private const string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
    private const string INSTALLPROPERTY_INSTALLSOURCE = "InstallSource";
    private const string INSTALLPROPERTY_INSTALLDATE = "InstallDate";
    // Diese Eigenschaft hat die MSI-Datei während des Packens als Publisher übergeben bekommen
    private const string INSTALLPROPERTY_PUBLISHER = "Publisher";
    private const string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";
    private const string INSTALLPROPERTY_URLINFOABOUT = "URLInfoAbout";
    private const string INSTALLPROPERTY_URLUPDATEINFO = "URLUpdateInfo";
    private const string INSTALLPROPERTY_VERSIONMINOR = "VersionMinor";
    private const string INSTALLPROPERTY_VERSIONMAJOR = "VersionMajor";

    // Benutzer-bezogene Installation
    const int MSIINSTALLCONTEXT_USERMANAGED   = 1;
    // Benutzer-bezogene Installation, nicht von MSI verwaltet
    const int MSIINSTALLCONTEXT_USERUNMANAGED = 2;
    // Rechner-bezogene Installation, verwaltet von MSI
    const int MSIINSTALLCONTEXT_MACHINE       = 4;

    /// <summary>
    /// Set by the subclass; SearchExe and SearchSpecialLocation combine it into paths and compare
    /// it upper-cased, so it must be a bare file name.
    /// </summary>
    protected string programExeToSearch;

    public FinderBase()
    {
    }

    protected ArrayList SearchExe()
    {
      // 39 characters leave room for a 38-character product GUID in braces plus the terminating
      // null that MsiEnumProducts writes.
      StringBuilder strGuid = new StringBuilder(39);
      ArrayList foundentries = new ArrayList();

      try
      {
        int index = 0;
        // Enumeration stops at the first nonzero return, which covers both the end of the product
        // list and any error.
        while (MsiApi.MsiEnumProducts(index, strGuid) == 0)
        {
          ++index;
          string guid = strGuid.ToString();
          // Produktnamen holen
          int valueSizeBuffer = 260;
          StringBuilder strProductName = new StringBuilder(260);
          // valueSizeBuffer passes the buffer's size in; on success it holds the character count
          // actually written, which ToString reads.
          if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_PRODUCTNAME, strProductName, ref valueSizeBuffer) == 0)
          {
            // Produktname entdeckt
            string productname = strProductName.ToString(0, valueSizeBuffer);
            // Keeps only the 38 characters of the braced GUID.
            string productguid = guid.Substring(0, 38);

            // Case-sensitive, so product names that contain the maker's name only in lower or
            // mixed case are skipped.
            if (productname.IndexOf("EVBEREN") != -1)
            {
              FinderEntry entry = new FinderEntry();
              entry.GUID = productguid;
              entry.ProductName = productname;

              // Versions-String
              int valueSizeBufferVersion = 260;
              StringBuilder strAttVersion = new StringBuilder(260);
              string strVersion="";
              if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_VERSIONSTRING, strAttVersion, ref valueSizeBufferVersion) == 0)
              {
                strVersion = strAttVersion.ToString(0, valueSizeBufferVersion);
                entry.Version = strVersion;
              }
              else
              {
                strVersion = "";
                entry.Version = "";
              }
              // Installationsort
              int valueSizeBufferInstallLocation = 260;
              StringBuilder strAttInstallLocation = new StringBuilder(260);
              if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_INSTALLLOCATION, strAttInstallLocation, ref valueSizeBufferInstallLocation) == 0)
              {
                // Das Verzeichnis hat ein "\" am Ende!
                string path = strAttInstallLocation.ToString(0, valueSizeBufferInstallLocation);
                // An empty install location is only resolved through the registry when the name
                // starts with the maker's name, checked case-insensitively; otherwise the entry
                // keeps the empty path.
                if (path.Length == 0)
                {
                  if (productname.ToUpper().StartsWith("EVBEREN"))
                  {
                    // try to find the epas4 version out of the registry
                    string path1 = SearchSpecialLocation(productname, strVersion);
                    if (path1 != null)
                    {
                      entry.InstallLocation = path1;
                      // Path.Combine works whether or not the location ends in a backslash, so the
                      // trailing backslash from MSI does no harm here.
                      entry.InstallLocationWithExe = Path.Combine(entry.InstallLocation, programExeToSearch);
                    }
                    else
                    {
                      entry.InstallLocation = path;
                      entry.InstallLocationWithExe = Path.Combine(entry.InstallLocation, programExeToSearch);
                    }
                  }
                  else
                  {
                    entry.InstallLocation = path;
                    entry.InstallLocationWithExe = Path.Combine(entry.InstallLocation, programExeToSearch);
                  }
                }
                else
                {
                  entry.InstallLocation = path;
                  entry.InstallLocationWithExe = Path.Combine(entry.InstallLocation, programExeToSearch);
                }
              }
              else
              {
                // Kein Installationsort gefunden
                entry.InstallLocation = "";
                // With an empty path File.Exists below is false, so products without an install
                // location are never reported from this loop.
                entry.InstallLocationWithExe = "";
              }
              // Hersteller holen
              int valueSizeBufferPublisher = 260;
              StringBuilder strAttPublisher = new StringBuilder(260);
              if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_PUBLISHER, strAttPublisher, ref valueSizeBufferPublisher) == 0)
              {
                entry.Publisher = strAttPublisher.ToString(0, valueSizeBufferPublisher);
              }
              else
              {
                entry.Publisher = "";
              }
              // Eintrag nur hinzufügen, wenn auch Exe-File existiert ...
              if (File.Exists(entry.InstallLocationWithExe))
              {
                foundentries.Add(entry);
              }
            }
          }
        }

        // Es kann sein, dass jemand eine alte Version manuell per Setup.exe von der CD installiert hat
        // => Version ist nicht im MSI vorhanden (verwalten die es noch selber???)
        // Daher muss man sich das Programm noch einmal selber suchen
        ArrayList tmpList = new ArrayList();
        // The MSI locations are collected so the folder search below can skip directories already
        // reported.
        foreach (FinderEntry tmpEntry in foundentries)
        {
          tmpList.Add(tmpEntry.InstallLocation);
        }
        ArrayList nonMsiEntries;
        try
        {
          nonMsiEntries = this.SearchNonInstallShieldVersions(tmpList);
          foundentries.AddRange(nonMsiEntries);
        }
        catch (Exception ex)
        {
          // A failure of the folder search is logged on its own, so the MSI results found so far
          // are still returned.
          ErrorLog.WriteError(ex, "SearchNonInstallShieldVersions");
        }
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "SearchExe");
      }
      return foundentries;
    }

    /// <summary>
    /// Returns the registry subkey name of the first product under any user SID whose DisplayName
    /// and DisplayVersion both match exactly, or null.
    /// </summary>
    private string SearchProductGuid(string displayName, string displayversion)
    {
      try
      {
        RegistryKey regkey = Registry.LocalMachine.OpenSubKey(
          @"Software\Microsoft\Windows\CurrentVersion\Installer\UserData");
        string[] strUsers = regkey.GetSubKeyNames();
        foreach (string strUser in strUsers)
        {
          // This assumes every SID key has a Products subkey; if one is missing the exception ends
          // the whole search and null is returned.
          RegistryKey regkey1 = regkey.OpenSubKey(strUser + @"\Products");
          string[] subkeys = regkey1.GetSubKeyNames();
          foreach (string subkey in subkeys)
          {
            RegistryKey regkey2 = regkey1.OpenSubKey(subkey + @"\InstallProperties");
            if (regkey2 != null)
            {
              Object oName = regkey2.GetValue("DisplayName", null);
              Object oVersion = regkey2.GetValue("DisplayVersion", null);
              if (oName != null && oVersion != null)
              {
                string name = (string) oName;
                string version = (string) oVersion;
                if (displayName == name && displayversion == version)
                {
                  return subkey; // do loop breaking
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "SearchProductGuid");
      }
      return null; // not found
    }

    /// <summary>
    /// Finds the folder of programExeToSearch through the per-component registry records of the
    /// product found by name and version; null means not found.
    /// </summary>
    protected string SearchSpecialLocation(string displayName, string displayversion)
    {
      // Nur Wird das MSI doch nicht verwendet?
      // 1. Wie der Name schon sagt
      // 2. Da Evberen das MSI mit jedem Release ändert, ändert sich der Ort stark
      //  Teilweise erst eine ganze Weile nach dem Release wird das MSI-Update verteilt
      // 3. Somit können nicht alle InstallGuids bekannt sein
      // 4. Auch kann man ewig die MSI updaten, auch wenn eigentlich die Installation
      //    später geändert wurde.

      try
      {
        string productGuid = SearchProductGuid(displayName, displayversion);
        if (productGuid == null)
        {
          return null; // nix gefunden
        }

        //return program files path to new file location

        string programexe = "";
        if (programExeToSearch != null && programExeToSearch != "")
        {
          programexe = programExeToSearch.ToUpper();
        }
        else
        {
          //should never be called !!!!!
          return "";
        }

        RegistryKey regkey = Registry.LocalMachine.OpenSubKey(
          @"Software\Microsoft\Windows\CurrentVersion\Installer\UserData");
        string[] strUsers = regkey.GetSubKeyNames();
        foreach (string strUser in strUsers)
        {
          RegistryKey regkey1 = regkey.OpenSubKey(strUser + @"\Components");
          string[] subkeys = regkey1.GetSubKeyNames();
          foreach (string subkey in subkeys)
          {
            RegistryKey regkey2 = regkey1.OpenSubKey(subkey);
            string[] valueNames = regkey2.GetValueNames();
            foreach (string valueName in valueNames)
            {
              if (valueName == productGuid)
              {
                Object oValue = regkey2.GetValue(valueName);
                if (oValue is string)
                {
                  // weniger als 10 wird es so eh nicht geben können
                  string foundpath = (string) oValue;
                  // The upper-cased comparison makes the match case-insensitive on both sides.
                  if (foundpath.ToUpper().EndsWith(programexe))
                  {
                    // Cuts exactly 10 characters, the length of "EPAS-4.EXE", so this strips the
                    // file name only for that executable.
                    return foundpath.Substring(0, foundpath.Length - 10);
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "SearchSpecialLocation");
      }
      return null;
    }

    // returns ArrayList of FinderEntries
    protected ArrayList SearchNonInstallShieldVersions(ArrayList installerentries)
    {
      ArrayList logentries = new ArrayList();

      //#################### phase 1
      // Unter "Programme\Evberen" nach ausgelagerten Programmen suchen
      // die nicht von InstallShield per Systemsteuerung installiert wurden

      // gefundene dirs in hashtable speichern
      Hashtable foundpathes = new Hashtable();

      try
      {
        // found in msi ...
        this.AddDirectoriesToHashtable(foundpathes, installerentries);

        //####### Search for new places

        // this is used for the translation if e.g. on EnglishOS
        // 1. C:\Programme
        // 2. C:\Program Files
        // e.g.: (x86) C:\Programme, C:\Program Files

        Hashtable alternPaths = new Hashtable();

        string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        this.AddDirectoriesToHashtable(foundpathes, this.GetProgramFolderEpasDirectories(pf));

        // Keys are lower-cased paths, values keep the original spelling, so the same folder is
        // only searched once regardless of case.
        alternPaths.Add(pf.ToLower(), pf);
        // e.g. (x86) "C:\\Programme" ???
        IDictionaryEnumerator de = foundpathes.GetEnumerator();
        while (de.MoveNext())
        {
          string parent = (string) de.Key;
          // Parent folders of every known product directory are searched as extra program-file
          // roots. The key is lower case, so matching "evberen" is case-insensitive; index - 1
          // drops the separator before it. Example: "c:\programme\evberen\epas-4 v20" gives
          // "c:\programme". A key that starts with it (Mono gives "" as program files) has no
          // parent folder to add.
          int index = parent.IndexOf("evberen");
          if (index > 0)
          {
            parent = parent.Substring(0, index - 1);
            if (!alternPaths.Contains(parent.ToLower()))
            {
              // parent not found, use it for searching
              alternPaths.Add(parent.ToLower(), parent);
            }
          }
        }
        de = alternPaths.GetEnumerator();
        while (de.MoveNext())
        {
          this.AddDirectoriesToHashtable(foundpathes, this.GetProgramFolderEpasDirectories((string) de.Value));
        }

        // remove entries found by msi
        foreach (string tmpDir in installerentries)
        {
          // The trailing backslash is removed and the path lower-cased to match the keys written
          // by AddDirectoriesToHashtable.
          string tmpDir1 = tmpDir.EndsWith(@"\") ? tmpDir.Substring(0, tmpDir.Length - 1) : tmpDir;
          foundpathes.Remove(tmpDir1.ToLower());
        }

        de = foundpathes.GetEnumerator();
        while (de.MoveNext())
        {
          // gefundener Ordner wurde nicht von MSI installiert - daher neuen Eintrag erstellen
          FinderEntry entry = new FinderEntry();
          entry.InstallLocation = (string) de.Value;
          entry.InstallLocationWithExe = Path.Combine(entry.InstallLocation, programExeToSearch);
          // Folder-found entries have no MSI product name, so the executable name stands in for it
          // and Version stays null unless the INI file supplies it.
          entry.ProductName = programExeToSearch; // "EPAS-4.exe";
          entry.Publisher = "EVBEREN";
          // Version herausfinden...
          string path = Path.Combine(entry.InstallLocation, @"ConfigFiles\TargetVersions.ini");
          if (File.Exists(path))
          {
            try
            {
              Evberen.Utility.Ini.Ini ini = new Evberen.Utility.Ini.Ini(path);
              entry.Version = ini.ReadValue("General", "Epas4Version");
            }
            catch (Exception ex)
            {
              ErrorLog.WriteError(ex, "FinderBase.SearchNonInstallShieldVersions");
            }
          }
          // Nur, wenn das Exe-File noch existiert einen Eintrag zulassen
          if (File.Exists(entry.InstallLocationWithExe))
          {
            ErrorLog.WriteError("Eintrag gefunden: " + entry.InstallLocationWithExe);
            logentries.Add(entry);
          }
        }
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "SearchNonInstallShieldVersions");
      }
      return logentries;
    }

    // foundpathes: Hashtable with string -> string
    // entries: ArrayList of string
    private void AddDirectoriesToHashtable(Hashtable foundpathes, ArrayList entries)
    {
      foreach (string item in entries)
      {
        try
        {
          // "\" am Ende entfernen
          string tmpDir = item;
          tmpDir = tmpDir.EndsWith(@"\") ? tmpDir.Substring(0, tmpDir.Length - 1) : tmpDir;
          if (!foundpathes.ContainsKey(tmpDir.ToLower()))
          {
            foundpathes.Add(tmpDir.ToLower(), tmpDir);
          }
        }
        catch (Exception ex)
        {
          ErrorLog.WriteError(ex, "AddDirectoriesToHashtable");
        }
      }
    }

    /// <summary>
    /// Returns "Epas-4*" folders under Evberen and "V*" folders under Evberen\Epas. If the
    /// Evberen folder is missing the exception is logged and an empty list comes back.
    /// </summary>
    protected ArrayList GetProgramFolderEpasDirectories(string programFiles)
    {
      ArrayList allFoundDirectories = new ArrayList();
      try
      {
        string[] dirsv4 = Directory.GetDirectories(Path.Combine(programFiles, "Evberen"), "Epas-4*");
        allFoundDirectories.AddRange(dirsv4);
        if (Directory.Exists(Path.Combine(programFiles, @"Evberen\Epas")))
        {
          dirsv4 = Directory.GetDirectories(Path.Combine(programFiles, @"Evberen\Epas"), "V*");
          allFoundDirectories.AddRange(dirsv4);
        }
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "GetProgramFolderEpasDirectories");
      }
      return allFoundDirectories;
    }
  }
}
