/*
 * Reads a controller's parameter values into an XML tree through an event-driven com driver.
 * ReadParametersStart requests customer.scf; when the transfer finishes, OnReadFileFinished looks
 * up the OV and AV ini files for the controller type and firmware version, preferring the external
 * config folder over embedded resources, and builds an ObjectParStructure. CreateReadParList then
 * cuts the par nodes into size-limited batches, and OnReadParameterListFinished decodes each
 * returned batch into "value" attributes and starts the next batch until none remain. ActiveCom is
 * the shared state: it refuses overlapping requests and lets driver callbacks ignore events that
 * do not belong to the current step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Evberen.Com;
using Evberen.Utility.Logger;
using Evberen.Utility.Misc;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Settings;
using PDInfoManager.Exceptions;
using Evberen.Utility.Ini;

namespace PDInfoManager
{
	public class ParameterReader
	{
		/// <summary>
		/// Limits used by CreateReadParList. Because they are static, each constructor call
		/// overwrites them from the user settings for every instance.
		/// </summary>
		private static uint conf_max_bytes_per_response = 3900;
		private static uint conf_max_parameters_per_request = 100;
		protected const uint MAX_PARAMETER_LIST_REQUEST_SIZE = 4096;

		/// <summary>
		/// The async step in progress. NoCom means idle; every result path goes back to NoCom
		/// through TriggerResultHandler or TriggerSingelStringParameterResultHandler.
		/// </summary>
		protected enum ComState
		{ NoCom, GetCustomerScf, ReadParameters, ReadSingleStringParameter };

		public delegate void ReadParametersResultHandler(bool success, Errors error);
		/// <summary>
		/// permille is in the range 0..1000, computed as read position * 1000 / parameter count and
		/// deduplicated by TriggerProgress.
		/// </summary>
		public delegate void ReadParametersProgressHandler(uint permille);
		public delegate void ReadSingelStringParameterResultHandler(bool success, Errors error, string parvalue);

		/// <summary>Event für das Reporting des Completion Status.</summary>
		public event ReadParametersResultHandler OnReadParametersFinished;

		/// <summary>Event für das Reporting des aktuellen Prozentsatzes.</summary>
		public event ReadParametersProgressHandler OnReadParametersProgress;

		/// <summary>
		/// Mögliche Fehlermeldungen
		/// </summary>
		public enum Errors { NoErr, 
			/// <summary>
			/// PdaliNotConnected and Busy are reported before any transfer starts: the first when
			/// driver.IsConnected is false, the second when ActiveCom is not NoCom.
			/// </summary>
			PdaliNotConnected, 
			Busy, 
			CouldNotReadCustomerScf, 
			NoOvIniFound, 
			ComReadParameterError, 
			FatalComError
		};

		/// <summary>
		/// Embedded resource names are formed as this prefix, a dot, and the file name.
		/// </summary>
		private const string OV_INI_ASSEMBLY_PATH = "PDInfoManager.Resource.OV_Ini";
		/// <summary>
		/// Folder under Global.ExternalResourcePath. An ini file found here takes precedence over
		/// the embedded resource with the same name.
		/// </summary>
		private const string CONFIG_FILE_RELATIVE_PATH = @"Epas\ConfigFiles";
		/// <summary>
		/// Maps a controller type section and target version to the OV (object description) and AV
		/// (enum description) file names.
		/// </summary>
		private const string TARGET_VERSIONS_INI_NAME = "TargetVersions.ini";

		/// <summary>
		/// Both file names are set by GetIniFilenames and read by OnReadFileFinished.
		/// </summary>
		private string avIniFilename;
		private string ovIniFilename;
		/// <summary>
		/// Start and end of the current batch read, used only for debug output.
		/// </summary>
		private DateTime starttime;
		private DateTime endtime;

		//Der XmlDok wird vom Parameter Reader freigesetzt ! (Wichtig)
		protected System.Xml.XmlDocument m_xmlDoc = null;
		
		/// <summary>hält die Pars aus der OV-Ini Datei die gelesen werden sollen</summary>
	    protected System.Xml.XmlNodeList ParList = null;

		/// <summary>Gibt an wieviele Parameter aus der ov.ini gelesen werden sollen</summary>
		protected uint ParListSize = 0;  
		/// <summary>
		/// Index in ParList of the last parameter whose result has been stored. It is -1 before the
		/// first batch, so the next batch always starts at this value + 1.
		/// </summary>
		protected int ParListReadPosition = -1;  

		/// <summary>
		/// The batch in flight. The driver callback replaces it with the list it returns, and the
		/// results are then read from that list.
		/// </summary>
		protected IPacDriveParameterList ActiveReadParList = null;

		protected ObjectParStructure objectParStructure = null;

		protected IComDriver driver = null;
		
		/// <summary>
		/// Text of customer.scf, or null when the transfer failed.
		/// </summary>
		protected string Customer_Scf = null;
		protected ComState ActiveCom = ComState.NoCom;

		protected IPacDriveParameter ActiveReadPar = null;

		/// <summary>
		/// Kept as a field because OnReadParameterListFinished uses it to translate ENUM field
		/// types into text.
		/// </summary>
		private AvIni avIni = null;
		//wenn der alte fallback benutzt werden muss wird hier die ov-datei eingetragen
		//liegt nur dann vor wenn in ov_ini kein ov file gefunden wird das so oder besser der aktuellen version entspricht
		//der controller wird daher ausdrücklich darauf hingewiesen dass die datensätze u.U. nicht passen
		public string FallbackVersionOVFile = null;

		/// <summary>
		/// Reset to true at each start and set to the customer.scf transfer result once that
		/// transfer finishes.
		/// </summary>
		public bool CustomerScfFound = true;

		/// <summary>
		/// Subscribes to five driver events. The handlers check ActiveCom, so events that arrive
		/// while this reader is idle, or in another step, are ignored.
		/// </summary>
		public ParameterReader(IComDriver communicator)
		{
			driver = communicator;

			driver.TransferFileToPCFinishedEvent += new TransferFileToPCHandler(OnTransferFileToPCFinished);
			driver.TransferFileToPCProgressEvent +=	new TransferFileToPCProgressHandler(OnTransferFileToPCProgress);
			driver.ReadParameterListFinishedEvent +=new ReadParameterListHandler(OnReadParameterListFinished);
			driver.ReadParameterFinishedEvent	+=	new ReadParameterHandler(OnReadParameterFinished);
			driver.FatalComErrorEvent += new FatalComErrorHandler(OnFatalComError);

			// The setting values are cast to uint. The defaults match the static initial values.
			conf_max_bytes_per_response = (uint)SettingsManager.UserFile.Get("communication", "max_bytes_per_parameter_response", 3900);
			conf_max_parameters_per_request = (uint)SettingsManager.UserFile.Get("communication", "max_parameters_per_request", 100);
		}

		/// <summary>
		/// Finds the OV and AV file names in TargetVersions.ini. It first looks for an exact match
		/// of the version string in the controller type's section, then for a match that ignores
		/// the last digit. Each pass takes the first matching InfoN entry. If neither pass matches,
		/// or an entry is incomplete, it throws OvIniException.
		/// </summary>
		private void GetIniFilenames(string controllerType, int controllerVersion)
		{
			//this is a special case becouse e.g. the ide eq "PacDriveMAX4" but the ini-entry is "MAX4..."
			string loc_controllerType = (controllerType.ToLower()=="max4") ? controllerType : "PacDrive" + controllerType;
			string strControllerVersion = "" + controllerVersion;

			Assembly asm = Manager.Assembly;

			string path = Global.ExternalResourcePath + @"\" + CONFIG_FILE_RELATIVE_PATH + @"\";
			Stream stream;
			// The external file wins when it exists. Otherwise the embedded copy is opened, and
			// the result is null if no such resource exists.
			if (System.IO.File.Exists(path + @"\" + TARGET_VERSIONS_INI_NAME))
				stream = new FileStream(path + @"\" + TARGET_VERSIONS_INI_NAME, FileMode.Open, FileAccess.Read);
				else stream = asm.GetManifestResourceStream(OV_INI_ASSEMBLY_PATH + @"." + TARGET_VERSIONS_INI_NAME);
			
			if(stream == null)
				throw new OvIniException("Couldn't find " + TARGET_VERSIONS_INI_NAME);

			IniHash hash = new IniHash(stream);

			int controllerVersionCount;
			// A missing Count key reads as 0 and is treated as "no versions".
			controllerVersionCount = hash.ReadValue2Int(loc_controllerType, "Count", 0);

			if (controllerVersionCount == 0)
				throw new OvIniException("Couldn't find any version");

			// Keys are 1-based: Info1.Targetversion, Info2.Targetversion, and so on.
			for (int i=0; i<controllerVersionCount; i++)
			{
				string targetVersion = hash.ReadValue(loc_controllerType,"Info" + (i + 1) + ".Targetversion");

				if (targetVersion == null)
					throw new OvIniException("Error while reading " + TARGET_VERSIONS_INI_NAME);

				if (targetVersion.CompareTo(strControllerVersion) == 0)
				{
					ovIniFilename =      hash.ReadValue(loc_controllerType,"Info" + (i + 1) + ".ObjDescriptionFile");
					avIniFilename =      hash.ReadValue(loc_controllerType,"Info" + (i + 1) + ".EnumDescriptionFile");
					if(ovIniFilename==null || avIniFilename==null)
						throw new OvIniException("Error while reading " + TARGET_VERSIONS_INI_NAME);
					return;
				}
			}

			// im falle der nicht übereinstimmung alle überprüfen, die 2te 
			//Stelle abschneiden
			string modifedStrVsn = strControllerVersion.Substring(0, strControllerVersion.Length-1);
			//alle Targetversions der selben Steuerungsart überprüfen
			for (int i=0; i<controllerVersionCount; i++)
			{
				string targetVersion = hash.ReadValue(loc_controllerType,"Info" + (i + 1) + ".Targetversion");

				if (targetVersion == null)
					throw new OvIniException("Error while reading " + TARGET_VERSIONS_INI_NAME);

				//2te stelle abtrennen
				string modifedTarVsn = targetVersion.Substring(0, targetVersion.Length-1);

				if (modifedTarVsn.CompareTo(modifedStrVsn) == 0)
				{
					ovIniFilename =  hash.ReadValue(loc_controllerType,"Info" + (i + 1) + ".ObjDescriptionFile");
					avIniFilename =  hash.ReadValue(loc_controllerType,"Info" + (i + 1) + ".EnumDescriptionFile");
					if(ovIniFilename==null || avIniFilename==null)
						throw new OvIniException("Error while reading " + TARGET_VERSIONS_INI_NAME);
					return;
				}
			}
			throw new OvIniException("Couldn't find appropriate controller type and version");
		}

		/// <summary>
		/// Opens the OV ini named by ovIniFilename. Any failure is written to debug output and
		/// turned into OvIniException.
		/// </summary>
		private OvIni LoadOvIni()
		{
			try
			{
				return new OvIni(GetStream_ExternalFilePrefered(ovIniFilename));
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.StackTrace);
			}

			throw new OvIniException("Couldn't find any OV-Ini file");
		}

		/// <summary>
		/// Like LoadOvIni, but for avIniFilename. The embedded resource name must match exactly,
		/// whereas GetStream_ExternalFilePrefered ignores case.
		/// </summary>
		private AvIni LoadAvIni()
		{
			try
			{
				Assembly asm = Manager.Assembly;
				//path und file überprüfen
				string path = Global.ExternalResourcePath + @"\" + CONFIG_FILE_RELATIVE_PATH + @"\";

				Stream stream;
				if (System.IO.File.Exists(path + @"\" + avIniFilename))
					stream = new FileStream(path  + @"\" + avIniFilename, FileMode.Open, FileAccess.Read);
					else stream = asm.GetManifestResourceStream(OV_INI_ASSEMBLY_PATH + @"." + avIniFilename);

				return new AvIni(stream);
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
			}

			throw new OvIniException("Couldn't find any OV-Ini file");
		}

		/// <summary>
		/// Returns the external file when it exists. Otherwise it returns the embedded resource
		/// whose name matches prefix + "." + filename ignoring case, or null when none matches.
		/// </summary>
		private Stream GetStream_ExternalFilePrefered(string filename)
		{
			string path = Global.ExternalResourcePath + @"\" + CONFIG_FILE_RELATIVE_PATH + @"\";
			if (System.IO.File.Exists(path + @"\" + filename))
			{
				return new FileStream(path + @"\" + filename, FileMode.Open, FileAccess.Read);
			}
			else
			{
				Assembly asm = Manager.Assembly;
				string[] aNames  = asm.GetManifestResourceNames();
				string assemblyEntryname = (OV_INI_ASSEMBLY_PATH + "." + filename).ToLower();

				for (int i = 0; i < aNames.Length; i++)
				{
					string entryInAssembly = aNames[i].ToLower();
					if (assemblyEntryname.CompareTo(entryInAssembly) == 0)
					{
						return asm.GetManifestResourceStream(aNames[i]);
					}
				}
				return null;
			}
		}
		
		
		/// <summary>
		/// Picks the best OV*.ini for the type and version from both the external folder and the
		/// embedded resources. When both sources yield a name, the external one is used if its name
		/// compares greater than or equal to the internal one, so ties go to the external file. Any
		/// failure is logged and becomes OvIniException.
		/// </summary>
		private OvIni LoadOvIni(string controllerType, string controllerVersion)
		{
			try
			{
				Assembly asm = Manager.Assembly;
				string path = Global.ExternalResourcePath + @"\" + CONFIG_FILE_RELATIVE_PATH + @"\";

				string filename_external = null;
				ArrayList externalOvIniFilenames = new ArrayList();

				try
				{
					// Errors while listing the folder, or from GetOvIniFilename, are swallowed
					// below and leave filename_external null.
					string[] tfiles = Directory.GetFiles(path, "OV*.ini");
					foreach(string s in tfiles)
						externalOvIniFilenames.Add(s.Substring(s.LastIndexOf(@"\") +1));

					filename_external = GetOvIniFilename(externalOvIniFilenames, controllerType, controllerVersion);
				}
				//Wenn hier eine Ausnahme kommt ist einfach keine zugreifbare Datei gefunden worden, die nehmen wir dann auch nicht
				catch (Exception) {}
				

				string[] aNames  = asm.GetManifestResourceNames();

				int OV_INI_ASSEMBLY_PATH_LENGTH_WITH_DOT = OV_INI_ASSEMBLY_PATH.Length + 1;

				// The list is reused for the resource names.
				externalOvIniFilenames.Clear();
				for(int i=0; i<aNames.Length; i++)
				{
					string loc_fn = aNames[i];
					// Strips as many leading characters as the prefix and its dot have. Names that
					// are not longer than that are kept whole.
					if(loc_fn.Length>OV_INI_ASSEMBLY_PATH_LENGTH_WITH_DOT) loc_fn = loc_fn.Remove(0, OV_INI_ASSEMBLY_PATH_LENGTH_WITH_DOT);
					string loc_Fn = loc_fn.ToUpper();
					// The OV…INI filter ignores case, but the name is added with its original
					// casing so it can be used to open the resource.
					if(loc_Fn.StartsWith("OV") && loc_Fn.EndsWith(".INI"))externalOvIniFilenames.Add(loc_fn);
				}
				
				string filename_internal = GetOvIniFilename(externalOvIniFilenames, controllerType, controllerVersion);

				Stream stream = null;
				bool extFn_take = false;

				if(filename_external!=null && filename_internal==null) extFn_take = true;
				else if(filename_external==null && filename_internal!=null) extFn_take = false;
				else
				{
					// Reached only when both names are null (throw) or both are set (compare).
					if(filename_external==null && filename_internal==null) throw new OvIniException("Couldn't find any OV-Ini file");
					if(filename_external.CompareTo(filename_internal)>=0) extFn_take = true;
					else extFn_take = false;
				}
				
				if(extFn_take) stream = new FileStream(path + @"\" + filename_external, FileMode.Open, FileAccess.Read);
				else stream = asm.GetManifestResourceStream(OV_INI_ASSEMBLY_PATH + @"." + filename_internal);

				OvIni retval = new OvIni(stream);

				return retval;
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
			}
			
			throw new OvIniException("Couldn't find any OV-Ini file");
		}

		/// <summary>
		/// Sorts the list in place, then scans it from the end, so the highest-sorting matching
		/// name wins. Characters 2–6 of a name are the version. The text between the first "_" and
		/// the first "." is the type, with any "PACDRIVE" prefix removed; a name without "_" counts
		/// as MAX4. Example: "OV12345_PACDRIVEXY.INI" yields version "12345" and type "XY". Returns
		/// null when nothing matches. Names too short for Substring throw to the caller.
		/// </summary>
		private string GetOvIniFilename(ArrayList filenames, string controllerType, string controllerVersion)
		{
			filenames.Sort();

			bool found = false;

			//Default, falls die Dateinamen nicht wie erwartet heißen und deswegen die Werte nicht herausgefunden werden
			//können. In diesem ist wahrscheinlich die erstbeste des eigenen Steuerungstyps gut
			string Controller_Version = "000501";
			string ct_type = "MAX4";

			string retval = null;

			for(int i = filenames.Count-1; i>=0 && (!found); i--)
			{
				retval = (string)filenames[i];
				string upper_FN = retval.ToUpper();
				
				//Dateinamenskonventionen auslesen
				int ctlpos = upper_FN.IndexOf("_");
				if(ctlpos!=-1)
				{
					Controller_Version = upper_FN.Substring(2, 5);

					ct_type = upper_FN.Substring(ctlpos+1, (upper_FN.IndexOf(".")-(ctlpos+1)));
					if(ct_type.StartsWith("PACDRIVE")) ct_type = ct_type.Remove(0 , "PACDRIVE".Length);
				}
				else
				{
					Controller_Version = upper_FN.Substring(2, 5);
					ct_type = "MAX4";
				}

				// The type is compared ignoring case, and only the first five characters of
				// controllerVersion are compared.
				if(	ct_type.CompareTo(controllerType.ToUpper())==0 
					&&
					controllerVersion.Substring(0, 5).CompareTo(Controller_Version)==0
				   ) found = true;
			}
			if(!found) return null;
			return retval;
		}

		/// <summary>
		/// Begins a full read. Errors found before the transfer starts are reported synchronously
		/// through OnReadParametersFinished; everything after that continues in the driver
		/// callbacks.
		/// </summary>
		public void ReadParametersStart()
		{
			if(!driver.IsConnected)
				TriggerResultHandler(false, Errors.PdaliNotConnected);
				//first we have to read the customer.scf which contains the searchpath to customerlanguage.maf
			else if(ActiveCom != ComState.NoCom)
				TriggerResultHandler(false, Errors.Busy);
			else 
			{
				// Resets progress and the per-run result flags before the transfer starts.
				TriggerProgress(0);
				CustomerScfFound = true;
				FallbackVersionOVFile = null;

				// ActiveCom is set before the call, so a finished event raised during the call is
				// already recognised.
				ActiveCom = ComState.GetCustomerScf;
				if (!driver.TransferFileToPCStart("ide0:\\customer.scf"))
				{
					// failed
					ActiveCom = ComState.NoCom;
					TriggerResultHandler(false, Errors.CouldNotReadCustomerScf);
				}
			}
		}

		/// <summary>
		/// Runs for any active state, converts the bytes to text, and leaves the state filtering to
		/// OnReadFileFinished.
		/// </summary>
		private void OnTransferFileToPCFinished(object sender, bool success, Evberen.Com.Errors error, byte[] filecontent)
		{
			if(ActiveCom == ComState.NoCom )
				return; //not for me

			Customer_Scf = null;

			if(success)
				Customer_Scf = BitConverterExt.BytesToString(filecontent);
			
			OnReadFileFinished(success);

		}

		/// <summary>
		/// Runs after customer.scf arrives. It resolves the ini files, builds the XML structure,
		/// and starts the first parameter batch. A failed transfer still continues, using the OV
		/// ini alone.
		/// </summary>
		private void OnReadFileFinished(bool success)
		{
			// customer.scf file found
			if(ActiveCom != ComState.GetCustomerScf )
				return;	// not for me
			

			//in der alten version wurden die variablen objParXmlFilePath, avParEnumFilePath, xmlDoc bestückt, jetzt 
			//wird die customer.scf eingelesen
			//den pfad zur customer.scf entnehmen

			try
			{
				CustomerScfFound = success;

				//Steuerungstypen und Firmwareversion intern vorbereiten
				string tmpCtlType = driver.GetActiveControllerType().Replace("-", "");
				tmpCtlType = tmpCtlType.Substring (0,4); // in die PC-Kennung
				string tmpCtlVersion = driver.GetActiveFWVersion();
				// Takes characters 1–8 of the firmware version and drops the dots. For example
				// "V01.23.45" becomes "012345", which parses to 12345.
				tmpCtlVersion = tmpCtlVersion.Substring(1, 8);
				tmpCtlVersion = tmpCtlVersion.Replace(".","");
				OvIni ovIni = null;
				bool takeDevIni = true;

				int iCtlVersionInt = int.Parse(tmpCtlVersion);

				// Each failure lowers the version by 10 and tries again, for example 12345, then
				// 12335, then 12325. Once the version drops below 10, the last exception is
				// rethrown, and the outer catch reports NoOvIniFound.
				while (ovIni == null || avIni == null)
				{
					try
					{
						GetIniFilenames (tmpCtlType, iCtlVersionInt);						
						ovIni = new OvIni(GetStream_ExternalFilePrefered(ovIniFilename));
						avIni = new AvIni(GetStream_ExternalFilePrefered(avIniFilename));
					}
					catch (Exception exc)
					{
						// Any retry marks the result as a fallback, which is recorded below in
						// FallbackVersionOVFile.
						takeDevIni = false;
						iCtlVersionInt -= 10;
						if (iCtlVersionInt < 10)
							throw exc;
					}
				}
				System.Diagnostics.Debug.Write("Parameterlesen: \nCT: " + tmpCtlType + "\nFV: " + tmpCtlVersion + "\novIniFilename: " + ovIniFilename + "\nverwendet: " + ovIni.Filename + "\navIniFilename: " + avIniFilename + "\nverwendet: " + avIni.Filename + "\n");
				if(!success)
					objectParStructure = new ObjectParStructure(ovIni);
				else
					objectParStructure = new ObjectParStructure(ovIni, Customer_Scf);
				if (!takeDevIni)
				{
					FallbackVersionOVFile = ovIniFilename;
					System.Diagnostics.Debug.WriteLine("keine 100% passende OVIni gefunden,\n fallback auf niedrigere version: " + FallbackVersionOVFile);
				}

			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
				TriggerResultHandler(false, Errors.NoOvIniFound);
				return; // could not read ov.ini
			}

			// "//par" selects every par element in the owning document, not only those below
			// XmlContent.
			ParList = objectParStructure.XmlContent.SelectNodes("//par");
			// SetOrCreateAtr needs this document to create new value attributes.
			m_xmlDoc = (System.Xml.XmlDocument) objectParStructure.XmlContent.OwnerDocument;
			ParListSize = (uint)ParList.Count; 
			System.Diagnostics.Debug.WriteLine("Parlist: " + ParListSize);
		
			// With no parameters the read succeeds immediately, and no SetObjectPar call is made.
			if(ParList.Count == 0)
			{
				TriggerResultHandler(true, Errors.NoErr);
				return;
			}

			ParListReadPosition = -1;
			// Passing -1 makes the first batch start at index 0.
			ActiveReadParList = CreateReadParList(ParListReadPosition, ParList);
			if(ActiveReadParList.Count == 0)
			{
				System.Console.WriteLine("Parameterliste war leer");
				TriggerResultHandler(false, Errors.ComReadParameterError);
				return;
			}

			TimeDiffStart();
			//now we look into the controllers hardware
			ActiveCom = ComState.ReadParameters;
			if (!driver.ReadParameterListStart(ActiveReadParList))
			{
				//failed ...
				ActiveCom = ComState.NoCom;
				TriggerResultHandler(false, Errors.ComReadParameterError);
				return;
			}
			// At this point ParListReadPosition is still -1. With 50 parameters, -1000 / 50 gives
			// -20, which TriggerProgress clamps to 0.
			TriggerProgress((ParListReadPosition * 1000) / ParListSize);
		}

		private void TimeDiffStart()
		{
			starttime = DateTime.Now;
		}

		private void TimeDiffEnd()
		{
			endtime = DateTime.Now;
		}

		private void TimeDiffDebugOut(string description)
		{
			try
			{
				System.Diagnostics.Debug.WriteLine("---------- " + description + " -------------------------");
				System.Diagnostics.Debug.WriteLine("StartZeit: " + starttime.ToUniversalTime());
				System.Diagnostics.Debug.WriteLine("EndZeit  : " + endtime.ToUniversalTime());
				System.Diagnostics.Debug.WriteLine("Differenz: " + (endtime-starttime).Milliseconds);
				System.Diagnostics.Debug.WriteLine("--------------------------------------------------------");
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine("Fehler beim ausgeben der gemessenen Zeitdifferenz (" + e.Message + ")");
			}
		}

		/// <summary>
		/// Transfer progress for customer.scf is not forwarded to OnReadParametersProgress.
		/// </summary>
		private void OnTransferFileToPCProgress(object sender, int perMille, int maxPerMille)
		{
		}

		/// <summary>
		/// Resets ActiveCom before raising the event, so a handler can start a new read from inside
		/// the event.
		/// </summary>
		protected void TriggerResultHandler(bool success, Errors error)
		{
			ActiveCom = ComState.NoCom;
			System.Console.WriteLine("Com Ende, Engebnis: " + success + " , Fehler: " + error);
			if(OnReadParametersFinished != null)
				OnReadParametersFinished(success, error);
		}

		/// <summary>
		/// Greedily packs parameters, starting after LastReadIndex, into one request. Each
		/// parameter costs 1 byte plus its datatypesize on top of 6 bytes of overhead. Parameters
		/// are added while the total stays below conf_max_bytes_per_response and the count stays
		/// below conf_max_parameters_per_request. The first parameter is always taken. Example with
		/// defaults: 1000-byte strings give totals of 1007, 2008 and 3009; the fourth would reach
		/// 4010, so the batch holds 3. Returns an empty list once no parameters remain.
		/// </summary>
		protected IPacDriveParameterList CreateReadParList(int LastReadIndex, System.Xml.XmlNodeList parlist)
		{		
			int i = LastReadIndex +1;
			int count = parlist.Count;
			
			IPacDriveParameterList ret_list = driver.CreatePacDriveParameterList();
			
			uint estimated_req_size = 6; //von der GOT werden 6 bypes "Overhead" pro request angenommen
			uint length_of_data = 0;//länge des aktuellen datensatzes, Initialisierung nur für die erste iteration relevant
			
			uint logaddr = 0;

			for(; i<count; i++)
			{
				try
				{
					System.Xml.XmlNode actual = parlist.Item(i);

					// logaddr is hexadecimal. A missing or malformed attribute falls to the catch.
					logaddr = uint.Parse(actual.Attributes["logaddr"].Value, System.Globalization.NumberStyles.HexNumber);
					//länge des aktuellen parameters lesen
					length_of_data = uint.Parse(actual.Attributes["datatypesize"].Value);
				}
				catch(Exception)
				{
					System.Console.WriteLine("Exeption beim Parsen, ungültiger Parameter #: " + i + ", erzeuge dummy zum lesen");
					// A dummy entry keeps batch index i aligned with its ParList position. Without
					// it, OnReadParameterListFinished would write results to the wrong nodes.
					logaddr = 0;
					length_of_data = 1;
				}

				//prüfen ob der aktuelle datensatz vollständig in die answer hineinpasst

				if(
					(
						(estimated_req_size + 1 + length_of_data < conf_max_bytes_per_response)
						&& (ret_list.Count < conf_max_parameters_per_request)  
					) 
					|| (ret_list.Count==0)
				  )
				{
					ret_list.Add(logaddr, length_of_data);
					estimated_req_size = estimated_req_size + 1 + length_of_data;
				}
					else	
					{
						// Stops at the first parameter that does not fit, so the batches keep
						// ParList order.
						return ret_list;
					}
			}

			return ret_list;
		}

		private void OnReadParameterFinished(object sender, bool success, Evberen.Com.Errors error, IPacDriveParameter parameter)
		{
			OnReadParameterFinished(success, parameter);
		}

		/// <summary>
		/// Handles only the single-string read. Invalid data is reported as success with the text
		/// "not readable".
		/// </summary>
		protected void OnReadParameterFinished(bool success, IPacDriveParameter para)
		{
			if(ActiveCom != ComState.ReadSingleStringParameter )
				return;	// not for me

			if(!para.IsDataValid())
				TriggerSingelStringParameterResultHandler(true, Errors.NoErr, "not readable");
			else
				TriggerSingelStringParameterResultHandler(true, Errors.NoErr, para.GetAsSTRING());
		}

		/// <summary>
		/// The list returned by the driver replaces the one that was sent, and results are decoded
		/// from it.
		/// </summary>
		private void OnReadParameterListFinished(object sender, bool success, Evberen.Com.Errors error, IPacDriveParameterList parameterList)
		{
			ActiveReadParList = parameterList;
			OnReadParameterListFinished(success);
		}

		/// <summary>
		/// Stores one batch of results and starts the next batch. Result i belongs to
		/// ParList[ParListReadPosition + 1 + i], the same order CreateReadParList used. The loop
		/// ends by raising the final event once nothing is left to read.
		/// </summary>
		protected void OnReadParameterListFinished(bool success)
		{
			TimeDiffEnd();
			TimeDiffDebugOut("ReadParameterListStart - OK");
			
			if(ActiveCom != ComState.ReadParameters )
				return;	// not for me

			if (!success)
			{
				TriggerResultHandler(false, Errors.ComReadParameterError);
				return ;
			}

			int progressCount = ParListReadPosition;
			int par_cnt = ParList.Count;
			int par_cnt_read = ActiveReadParList.Count;

			for(int i=0; i<par_cnt_read; i++)
			{
				progressCount ++;
                // More results than remaining par nodes means the mapping is broken, so the read
                // is aborted.
                if (progressCount >= par_cnt)
				{
					TriggerResultHandler(false, Errors.ComReadParameterError);
					return;
				}

				if(ActiveReadParList.IsDataValid(i))
				{
					string type_string = ((System.Xml.XmlAttribute) ParList[progressCount].Attributes["datatype"]).Value;
					string fieldtype = ((System.Xml.XmlAttribute) ParList[progressCount].Attributes["fieldtype"]).Value;

					// A fieldtype that starts with ENUM is turned into text through avIni.GetEnum,
					// with BOOL and BIT passed as 1 or 0. Other values use ToString, and DT goes
					// through Manager.FormatDate. REAL and LREAL are never enum-translated.
					switch(type_string)
					{
						case "STRING":	SetParValue(ParList[progressCount], ActiveReadParList.GetAsSTRING(i));	break;
						case "BOOL":	if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, (ActiveReadParList.GetAsBOOL(i)?1:0)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsBOOL(i).ToString());
								break;
						case "BIT":	if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, (ActiveReadParList.GetAsBOOL(i)?1:0)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsBOOL(i).ToString());
								break;
						case "BYTE": if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsUSINT(i)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsUSINT(i).ToString());
								break;
						case "WORD":	if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsWORD(i)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsWORD(i).ToString());
								break;
						case "DWORD":	if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, (int)ActiveReadParList.GetAsDWORD(i)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsDWORD(i).ToString());
								break;
						case "USINT": if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsUSINT(i)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsUSINT(i).ToString());
								break;
						case "UINT":	if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsUINT(i)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsUINT(i).ToString());
								break;
						case "UDINT":	if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, (int)ActiveReadParList.GetAsUDINT(i)));
								else SetParValue(ParList[progressCount], ActiveReadParList.GetAsUDINT(i).ToString());
								break;
						case "SINT":	
							if (fieldtype.StartsWith("ENUM")) 
							{
								SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsSINT(i)));
							}
							else 
							{
								SetParValue(ParList[progressCount], ActiveReadParList.GetAsSINT(i).ToString());
							}
							break;
						case "INT": if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsINT(i)));
								 else SetParValue(ParList[progressCount], ActiveReadParList.GetAsINT(i).ToString());
								 break;
						case "DINT": if(fieldtype.StartsWith("ENUM")) SetParValue(ParList[progressCount], avIni.GetEnum(fieldtype, ActiveReadParList.GetAsDINT(i)));
							     else SetParValue(ParList[progressCount], ActiveReadParList.GetAsDINT(i).ToString());
								 break;
						case "REAL": SetParValue(ParList[progressCount],  ActiveReadParList.GetAsREAL(i).ToString());break;
						case "LREAL": SetParValue(ParList[progressCount],  ActiveReadParList.GetAsLREAL(i).ToString());break;
						case "DT": SetParValue(ParList[progressCount],  Manager.FormatDate((long)ActiveReadParList.GetAsDT(i)));break;
						default: System.Console.WriteLine("Beim Parameterlesen, unbekannter Typ " + type_string);
								 SetParValue(ParList[progressCount], "nicht übersetzbar, Typ nicht implementiert");
							System.Console.WriteLine(ParList[progressCount].OuterXml);
								break;				
					}
				}
					else
					{
						// Invalid entries get a placeholder value and are also added to the
						// connection log, with the node's XML.
						SetParValue(ParList[progressCount], "not readable");
						System.Console.WriteLine("not readable parameter: " + ParList[progressCount].OuterXml);
						Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_invalidpar") + "\n" + ParList[progressCount].OuterXml, false);
					}
			}

			// Now points at the last stored parameter, which is where the next batch begins.
			ParListReadPosition = progressCount;

			ActiveReadParList = CreateReadParList(ParListReadPosition, ParList);

			// Lets pending window messages be processed between batches.
			System.Windows.Forms.Application.DoEvents();
			
			if( ActiveReadParList.Count == 0 ) 
			{
				// Publishes the filled XML, then drops m_xmlDoc. Because SetOrCreateAtr creates
				// new attributes through m_xmlDoc, this has to come after the last value is
				// written.
				Manager.Instance.Data.SetObjectPar(objectParStructure.XmlContent);
				
				m_xmlDoc = null;
				TriggerResultHandler(true, Errors.NoErr); 
			}
			else
			{
				// The ReadParameters state is kept, and the batch timer and progress restart only
				// when the request was accepted.
				ActiveCom = ComState.ReadParameters;
				if (!driver.ReadParameterListStart(ActiveReadParList))
				{
					//failed ...
					ActiveCom = ComState.NoCom;
					TriggerResultHandler(false, Errors.ComReadParameterError);
				}
				else
				{
					TimeDiffStart();
					TriggerProgress((ParListReadPosition * 1000) / ParListSize);
				}
			}
		}

		/// <summary>
		/// Aborts whatever step is active, including a single-string read, which here is reported
		/// through OnReadParametersFinished. It is ignored while idle.
		/// </summary>
		private void OnFatalComError(object sender)
		{
			if (ActiveCom != ComState.NoCom)
				TriggerResultHandler(false, Errors.FatalComError);
		}

		/// <summary>
		/// An initial value no real permille can have, so the first report always gets through.
		/// </summary>
		private long lastProgress = 222222222;

		/// <summary>
		/// Clamps negative values to 0 and raises the event only when the value has changed since
		/// the last report.
		/// </summary>
		private void TriggerProgress(long permille)
		{
			if (permille < 0)
				permille = 0;

			if (lastProgress != permille)
			{
				lastProgress = permille;
			
				if (OnReadParametersProgress != null)
					OnReadParametersProgress((uint)permille);
			}
		}

		/// <summary>
		/// Reads one parameter and reports it as a string. It uses the same ActiveCom guard, so it
		/// is refused while a full read is running.
		/// </summary>
		public void ReadSingleStringParameterStart(uint logaddr, uint parsize)
		{
			if(!driver.IsConnected)
				TriggerSingelStringParameterResultHandler(false, Errors.PdaliNotConnected, "");
			else if(ActiveCom != ComState.NoCom)
				TriggerSingelStringParameterResultHandler(false, Errors.Busy, "");
			else
			{
				ActiveCom = ComState.ReadSingleStringParameter;
				ActiveReadPar = driver.CreatePacDriveParameter(logaddr, parsize);
				if (!driver.ReadParameterStart(ActiveReadPar))
				{
					//failed ...
					ActiveCom = ComState.NoCom;
					TriggerSingelStringParameterResultHandler(false, Errors.ComReadParameterError, ""); 
				}
			}
		}

		/// <summary>Event für das Reporting des Completion Status.</summary>
		public event ReadSingelStringParameterResultHandler OnReadSingleStringParameterFinished;

		/// <summary>
		/// Resets ActiveCom before raising the event, like TriggerResultHandler.
		/// </summary>
		private void TriggerSingelStringParameterResultHandler(bool success, Errors error, string parvalue)
		{
			ActiveCom = ComState.NoCom;
			Console.WriteLine("Com Ende, Engebnis: " + success + " , Fehler: " + error + " Wert: " + parvalue);
			if(OnReadSingleStringParameterFinished != null)
				OnReadSingleStringParameterFinished(success, error, parvalue);
		}

		private void SetParValue(System.Xml.XmlNode par, string parValue) 
		{
			SetOrCreateAtr(par, "value", parValue);
		}
		
		/// <summary>
		/// Overwrites an existing attribute, or creates and appends a new one through m_xmlDoc.
		/// Exceptions are logged and swallowed, so a failed write leaves the node unchanged and the
		/// batch continues.
		/// </summary>
		private void SetOrCreateAtr(System.Xml.XmlNode node, string attributename, string attvalue) 
		{
			try
			{
				if(node.Attributes[attributename]==null)
				{
					System.Xml.XmlAttribute tempatr = m_xmlDoc.CreateAttribute(attributename);
					(node.Attributes).Append(tempatr);
					tempatr.InnerText = attvalue;
				}
				else
					node.Attributes[attributename].InnerText = attvalue;
			}
			catch(Exception e)
			{
				ErrorLog.WriteError(e);
			}

		}

	}
}
