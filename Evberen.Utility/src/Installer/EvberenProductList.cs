/*
 * Builds a list of installed Windows Installer products whose product name contains "EVBEREN",
 * each with its version, publisher and the executable to start. SearchAllEVBERENProducts walks the
 * installer's product index and passes each product code to SearchToolByGuidProducts, which reads
 * the product's properties and calls SearchLocation. SearchLocation picks the executable inside
 * the reported install location or, when none is reported, among component paths found in the
 * registry, trying the names that GetExeNamesByProductName returns. Results collect in the shared
 * tools list that Tools exposes. Separate helpers gather shortcut files from the desktop and start
 * menu folders.
 */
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
	[CLSCompliant(false)]
  public class EvberenProductList : FinderBase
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
    /// Holds the results of the last SearchAllEVBERENProducts run, which clears it first so no
    /// earlier entries remain.
    /// </summary>
    protected ArrayList tools;
    public EvberenProductList()
    {
      this.tools = new ArrayList();
    }

    /// <summary>
    /// Builds an entry for one product code, or returns null when the product name lacks "EVBEREN"
    /// or when any step throws, after logging the exception. Version, InstallLocation and Publisher
    /// are set only when their lookup returns 0; otherwise they keep the null that a new
    /// FinderEntry starts with.
    /// </summary>
    public virtual FinderEntry SearchToolByGuidProducts(string guid)
    {
      try
      {
        // Produktnamen holen
        int valueSizeBuffer = 260;
        StringBuilder strProductName = new StringBuilder(260);
        FinderEntry entry = null;
        if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_PRODUCTNAME, strProductName, ref valueSizeBuffer) == 0)
        {
          // Produktname entdeckt
          string productname = strProductName.ToString(0, valueSizeBuffer);

          // This is a case-sensitive match, so a name that has "Evberen" only in mixed case is
          // dropped.
          if (productname.IndexOf("EVBEREN") == -1)
          {
            return null;
          }

          // Keeps the first 38 characters, the length of a braced GUID; a shorter string throws,
          // and the exception is logged with a null result.
          string productguid = guid.Substring(0, 38);

          entry = new FinderEntry();
          entry.GUID = productguid;
          entry.ProductName = productname;
        }

        // Versions-String
        int valueSizeBufferVersion = 260;
        StringBuilder strAttVersion = new StringBuilder(260);
        if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_VERSIONSTRING, strAttVersion, ref valueSizeBufferVersion) == 0)
        {
          entry.Version = strAttVersion.ToString(0, valueSizeBufferVersion);
        }

        // Installationsort
        int valueSizeBufferInstallLocation = 260;
        StringBuilder strAttInstallLocation = new StringBuilder(260);
        // If this lookup fails, SearchLocation is not called and the executable path and argument
        // fields stay null.
        if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_INSTALLLOCATION, strAttInstallLocation, ref valueSizeBufferInstallLocation) == 0)
        {
          // Das Verzeichnis hat ein "\" am Ende!
          entry.InstallLocation = strAttInstallLocation.ToString(0, valueSizeBufferInstallLocation);
          // An empty MSI location is replaced by the folder of the executable that SearchLocation
          // finds, or stays empty. A non-empty location is kept: SearchLocation then runs only to
          // fill the executable fields, and its return value is ignored.
          if (entry.InstallLocation == "")
          {
            entry.InstallLocation = this.SearchLocation(entry);
          }
          else
          {
            this.SearchLocation(entry);
          }
        }

        // Hersteller holen
        int valueSizeBufferPublisher = 260;
        StringBuilder strAttPublisher = new StringBuilder(260);
        if (MsiApi.MsiGetProductInfo(guid, INSTALLPROPERTY_PUBLISHER, strAttPublisher, ref valueSizeBufferPublisher) == 0)
        {
          entry.Publisher = strAttPublisher.ToString(0, valueSizeBufferPublisher);
        }

        return entry;
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "EvberenProductList.SearchToolByGuidProducts");
        return null;
      }
    }

    /// <summary>
    /// Indexes count up from 0 until MsiEnumProducts returns non-zero, which ends the loop both at
    /// the end of the list and on an error. The method returns false only when an exception
    /// escapes, and entries added before that point stay in tools.
    /// </summary>
    public virtual bool SearchAllEVBERENProducts()
    {
      try
      {
        // The buffer holds a 38-character braced GUID plus the terminating null.
        StringBuilder strGuid = new StringBuilder(39);

        this.tools.Clear();
        for (int index = 0; MsiApi.MsiEnumProducts(index, strGuid) == 0; index++)
        {
          FinderEntry entry = this.SearchToolByGuidProducts(strGuid.ToString());
          if (entry != null)
          {
            this.tools.Add(entry);
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "EvberenProductList.SearchAllEVBERENProducts");
        return false;
      }
    }

    /// <summary>
    /// Returns the live list, not a copy, so a later SearchAllEVBERENProducts call clears and
    /// refills the object the caller holds.
    /// </summary>
    [CLSCompliant(false)]
    public virtual ArrayList Tools
    {
      get
      {
        return this.tools;
      }
    }

    protected virtual void InitSearchLocation()
    {
    }

    /// <summary>
    /// Collects the .lnk files under four roots in this order: the user's desktop, the user's start
    /// menu, the all-users desktop and the all-users start menu. The SHGetFolderPath return values
    /// are ignored, and an exception from listing any folder passes to the caller.
    /// </summary>
    protected ArrayList InitSearchLocationReturnFilenames()
    {
      ArrayList searchPathes = new ArrayList();
      searchPathes.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
      searchPathes.Add(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu));
      StringBuilder stringBuilder = new StringBuilder();
      APIsShell.SHGetFolderPath(IntPtr.Zero, (int) SpecialFolderNames.CSIDL_COMMON_DESKTOPDIRECTORY,
                                IntPtr.Zero, 0, stringBuilder);
      searchPathes.Add(stringBuilder.ToString());
      stringBuilder = new StringBuilder();
      APIsShell.SHGetFolderPath(IntPtr.Zero, (int) SpecialFolderNames.CSIDL_COMMON_STARTMENU,
                                IntPtr.Zero, 0, stringBuilder);
      searchPathes.Add(stringBuilder.ToString());

      ArrayList lnkfiles = new ArrayList();
      this.ListLnkFiles(lnkfiles, searchPathes);
      return lnkfiles;
    }

    protected void ListLnkFiles(ArrayList lnkfiles, ArrayList pathes)
    {
      foreach (string path in pathes)
      {
        this.ListLnkFiles(lnkfiles, path);
      }
    }

    /// <summary>
    /// Walks the tree depth-first: the shortcuts directly in path come before those in its
    /// subfolders, with no depth limit. A missing or unreadable folder throws out of the whole
    /// walk.
    /// </summary>
    protected void ListLnkFiles(ArrayList lnkfiles, string path)
    {
      string[] files = Directory.GetFiles(path, "*.lnk");
      foreach (string file in files)
      {
        lnkfiles.Add(file);
      }
      string[] dirs = Directory.GetDirectories(path);
      foreach (string dir in dirs)
      {
        ListLnkFiles(lnkfiles, dir);
      }
    }

    /// <summary>
    /// Writes the chosen executable's full path to both InstallLocationWithExe and PathWithExe, and
    /// its argument to CommandLineArgs; all three are empty when nothing is found. Returns the
    /// executable's folder, for example C:\Tools\EPAS-4.exe gives C:\Tools, or an empty string.
    /// </summary>
    protected virtual string SearchLocation(FinderEntry tool)
    {
      string exePathWithFileName = "";
      string commandLineArgs = "";

      // With no MSI location, the candidates are the component paths registered for the product ID
      // whose Transforms value contains this GUID.
      if (tool.InstallLocation == "")
      {
        bool found = false;
        string productID = this.GetProductIdByGUID(tool.GUID);
        if (productID != null)
        {
          string[] installPaths = this.GetInstallPathsByProductID(productID);

          // try default names of the exe first ...
          string[] args = new string[0];
          // The two arrays are index-aligned, so args[index] is the argument for apps[index].
          string[] apps = this.GetExeNamesByProductName(tool.ProductName, ref args);
          if (apps.Length > 0)
          {
            for (int index = 0; index < apps.Length; index++)
            {
              string app = apps[index];
              string arg = args[index];
              foreach (string fileLocation in installPaths)
              {
                if (String.Compare(Path.GetFileName(fileLocation), app, true) == 0)
                {
                  // Exe-File gefunden
                  if (File.Exists(fileLocation))
                  {
                    exePathWithFileName = fileLocation;
                    commandLineArgs = arg;
                    found = true;
                    // The break leaves only the loop over paths and the loop over names continues,
                    // so a later name that matches an existing file replaces this result.
                    break;
                  }
                }
              }
            }
          }

          // .. unwanted result then try to find an arbitrary exe name
          if (!found)
          {
            // As a fallback, the first existing registered path with an .exe extension, in any
            // case, is used without arguments.
            foreach (string fileLocation in installPaths)
            {
              // Falls etwas unvorhergesehenes vorhanden ist
              if (String.Compare(Path.GetExtension(fileLocation), ".exe", true) == 0)
              {
                // Exe-File gefunden
                if (File.Exists(fileLocation))
                {
                  exePathWithFileName = fileLocation;
                  commandLineArgs = "";
                  break;
                }
              }
            }
          }
        }
      }
      else
      {
        // With a known location, only names ending in .exe are tried, each joined to that
        // location, so bin\PacDriveDesigner.exe resolves into a subfolder; the first existing file
        // wins.
        string[] args = new string[0];
        string[] apps = this.GetExeNamesByProductName(tool.ProductName, ref args);
        for (int index = 0; index < apps.Length; index++)
        {
          string app = apps[index];
          if (string.Compare(Path.GetExtension(app), ".exe", true) == 0)
          {
            string arg = args[index];

            string exeWithPath = Path.Combine(tool.InstallLocation, app);
            // Exe-File gefunden
            if (File.Exists(exeWithPath))
            {
              exePathWithFileName = exeWithPath;
              commandLineArgs = arg;
              break;
            }
          }
        }
      }

      // These fields are written even when nothing was found, so any earlier values on tool become
      // empty strings.
      tool.InstallLocationWithExe = exePathWithFileName;
      tool.PathWithExe = exePathWithFileName;
      tool.CommandLineArgs = commandLineArgs;

      if (exePathWithFileName != "")
      {
        return Path.GetDirectoryName(exePathWithFileName);
      }
      return "";
    }
    
    /// <summary>
    /// Compares the product name lower-cased and returns the candidate executable names; args
    /// receives their arguments. Each name is added together with exactly one argument, so both
    /// arrays have the same length. The incoming value of args is ignored.
    /// </summary>
    protected string[] GetExeNamesByProductName(string productName, ref string[] args)
    {
      ArrayList names = new ArrayList();
      ArrayList tmpargs = new ArrayList();
      string strLowerCase = productName.ToLower();
      switch (strLowerCase)
      {
        case "evberen epas-4 v12":
        case "evberen epas-4 v14":
        case "evberen epas-4 v15":
        case "evberen epas-4 v16":
        case "evberen epas-4 v20":
        case "evberen epas-4 v22":
          names.Add("EPAS-4.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive backup":
          names.Add("PD-BackUp.exe");
          tmpargs.Add("");
          break;
        case "evberen ecam-4":
          names.Add("ECAM4.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive netmanage":
          names.Add("PD-Netmanage.exe");
          tmpargs.Add("");
          names.Add("PDCNetmanage.exe");
          tmpargs.Add("");
          break;
        case "evberen sercos firmware assistant":
        case "evberen pacdrive sercos-firmware-assistant":
          names.Add("SERCOS-Firmware-Assistent.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive firmware-assistant":
        case "evberen firmware assistant":
          names.Add("Firmware-Assistent.exe");
          tmpargs.Add("");
          names.Add("FirmwareAssistant.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive diagnostics":
          names.Add("PD-Diagnostics.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive pacdisk-4":
          names.Add("PacDisk-4.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive documentation":
          names.Add("AcroRd32.exe");
          // This is the only entry with an argument: a PDF file name handed to the reader
          // executable.
          tmpargs.Add("FullSearch.pdf");
          break;
        case "evberen opc server":
          names.Add("CoDeSysOPC.exe");
          tmpargs.Add("");
          break;
        case "evberen eni-4 v01":
          names.Add("ENIControl.exe");
          tmpargs.Add("");
          break;
        case "evberen pacdrive designer":
          names.Add(@"bin\PacDriveDesigner.exe");
          tmpargs.Add("");
          break;
        default:
          // Any other "epas-4 v" name, for example "evberen epas-4 v24", maps to EPAS-4.exe.
          if (strLowerCase.StartsWith("evberen epas-4 v".ToLower()))
          {
            // virtual versions and vXX with xx > 22
            names.Add("EPAS-4.exe");
            tmpargs.Add("");
          }
          break;
      }

      // Epas4
      if (names.Count == 0)
      {
        // Unknown products: the last word of the name becomes the guess. Example: "evberen
        // pacdrive tool" gives "tool.exe" and "PD-tool.exe", after EPAS-4.exe if the name contains
        // "epas-4".
        if (strLowerCase.IndexOf("epas-4") != -1)
        {
          // auf jedenfall epas-4 lassen...
          names.Add("EPAS-4.exe");
          tmpargs.Add("");
        }

        // Split returns at least one element even for an empty name, which then yields ".exe" and
        // "PD-.exe". Example: "evberen epas-4", which lacks the " v" prefix, gives EPAS-4.exe,
        // epas-4.exe and PD-epas-4.exe.
        string[] tmpPossibleNames = strLowerCase.Split(' ');
        if (tmpPossibleNames.Length > 0)
        {
          string tmp;
          tmp = tmpPossibleNames[tmpPossibleNames.Length - 1] + ".exe";
          names.Add(tmp);
          tmpargs.Add("");
          tmp = "PD-" + tmpPossibleNames[tmpPossibleNames.Length - 1] + ".exe";
          names.Add(tmp);
          tmpargs.Add("");
        }
      }

      args = (string[])tmpargs.ToArray(typeof(string));
      return (string[])names.ToArray(typeof(string));
    }
    
    // Ermittelt den ProductID-String zu einem vorhandenen Produkt
    private string GetProductIdByGUID(string guid)
    {
      // Any exception, including the one from a missing key because OpenSubKey returns null, is
      // logged and gives null, the same result as not found.
      try
      {
        // Returns the name of the first subkey under HKEY_CLASSES_ROOT\Installer\Products whose
        // Transforms string contains guid as a case-sensitive substring.
        string strKey = @"Installer\Products";
        RegistryKey keyHKLM = Registry.ClassesRoot;
        RegistryKey keyProducts = keyHKLM.OpenSubKey(strKey);
        string[] strIDs = keyProducts.GetSubKeyNames();
        foreach (string strID in strIDs)
        {
          RegistryKey keyDesc = keyHKLM.OpenSubKey(strKey + @"\" + strID);
          string transformGUIDstring = keyDesc.GetValue(INSTALLPROPERTY_TRANSFORMS, null) as string;
          if (transformGUIDstring != null)
          {
            if (transformGUIDstring.IndexOf(guid) != -1)
            {
              return strID;
            }
          }
          keyDesc.Close(); // Win32 10 Handles !!!
        }
        keyProducts.Close();
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "GetProductIdByGUID (Base)");
      }
      return null; // not found
    }
    
    /// <summary>
    /// Gathers, in subkey order, the string values named productID from each subkey of the
    /// LocalSystem (S-1-5-18) Components key. On an exception it logs it and returns the paths
    /// collected so far; with no match the array is empty.
    /// </summary>
    private string[] GetInstallPathsByProductID(string productID)
    {
      ArrayList installPaths = new ArrayList();
      try
      {
        string strKey = @"Software\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components";
        RegistryKey keyHKLM = Registry.LocalMachine;
        RegistryKey keyUserData = keyHKLM.OpenSubKey(strKey);
        string[] strSIDs = keyUserData.GetSubKeyNames();
        foreach (string strSID in strSIDs)
        {
          RegistryKey keyDesc = keyHKLM.OpenSubKey(strKey + @"\" + strSID);
          // A subkey without this value, or with a value that is not a string, adds nothing.
          string installLocation = keyDesc.GetValue(productID, null) as string;
          if (installLocation != null)
          {
            installPaths.Add(installLocation);
          }
          keyDesc.Close(); // Win32 10 Handles !!!
        }
        keyUserData.Close();
      }
      catch (Exception ex)
      {
        ErrorLog.WriteError(ex, "GetInstallPathsByProductID (Base)");
      }
      return (string[])installPaths.ToArray(typeof(string));
    }

    protected static ArrayList lnktools = null;
	}
}
