/*
 * Describes one firmware version on disk, either a version folder or a single file, with every
 * fact parsed from its name by Init. A name that fails to parse leaves IsValid false instead of
 * throwing. For folders, GetFiles lists all files with the target's bootloader moved to the front,
 * and GetCopySet turns them into copy jobs. Copy runs those jobs, then adds a Customer.par with
 * network settings for controller targets other than P600. Versions are held as major*100+minor.
 */
using System;
using static Evberen.Utility.Defines.Hardware;
using Evberen.Utility.Misc;
using System.IO;
using System.Collections;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Firmware.Core
{
	public enum FirmwareVersionTypes {None, Test, Release};

	public class Firmware
	{
		#region Public Members

		/// <summary>
		/// Major*100+minor, e.g. 1502 for 15.02; the Version property passes it to
		/// VersionReader.Parse.
		/// </summary>
		public int VersionToInt;
		public ControllerTargetTypes ControllerTargetType = ControllerTargetTypes.None;
		public FirmwareVersionTypes FirmwareVersionType = FirmwareVersionTypes.None;
		public string Info = "";
		public string Description = "";
		public string FirmwarePath = "";

		#endregion
		#region Private Members
		private bool isValid = false;
		#endregion
		#region Constructor
		public Firmware(string directoryPath)
		{
			Init(directoryPath);
		}
		public Firmware() {}
		#endregion
		#region Public Properties
		public VersionReader Version
		{
			get 
			{
				return VersionReader.Parse(VersionToInt);
			}
		}
		public bool IsValid
		{
			get {return isValid;}
		}
		public string BootloaderName
		{
			get {return GetBootloaderName();}
		}
		/// <summary>
		/// True only when FirmwarePath names an existing file, which holds for firmware built from
		/// a file path.
		/// </summary>
		public bool IsSingleFileFirmware
		{
			get {return File.Exists(FirmwarePath);}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Folder names are read at fixed positions, e.g. V01_15_02_C200_Beta. Characters 4-5 and
		/// 7-8 give 1502, and a leading v or V marks a release, anything else a test build. The
		/// text from index 10 names the target, and what follows the target is Info, here Beta. A
		/// file such as name_1502.bin takes its version from the text after the first underscore,
		/// or from the whole name when there is none. Fields set before a failing step keep their
		/// new values.
		/// </summary>
		public void Init(string path)
		{
			isValid = false;
			try 
			{
				// firmware directory?
				if (Directory.Exists(path))
				{
					string dirPath = (path.EndsWith("\\"))?path.Substring(0, path.Length -1):path;
					string dirName = dirPath;
					dirName = dirName.Substring(dirName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
					Description = dirName;
					FirmwareVersionType = (dirName.ToLower().StartsWith("v"))?FirmwareVersionTypes.Release:FirmwareVersionTypes.Test;
					// Throws, ending Init with isValid false, when the name is too short or those
					// positions are not numbers.
					VersionToInt = int.Parse(dirName.Substring(4, 2)) * 100 + int.Parse(dirName.Substring(7, 2));
					
					ControllerTargetType  = GetControllerTargetType(dirName);
					Info = GetInfo(dirName, ControllerTargetType);
					// P600 firmware takes its files from a BootFiles folder beside the version
					// folder rather than from the version folder itself.
					FirmwarePath = (ControllerTargetType == ControllerTargetTypes.P600)?dirPath+"\\..\\BootFiles":dirPath;
					isValid = true;
				}
				else if (File.Exists(path)) // file is a firmware?
				{
					FirmwarePath = path;
					Description = Path.GetFileNameWithoutExtension(path);
					string versionInfo = Description.Substring(Description.IndexOf("_") + 1);
					VersionToInt = int.Parse(versionInfo);
					isValid = true;
				}
			}
			catch
			{
			}
		}
		public string []  GetFiles()
		{
			if (!isValid)
				return new string[0];
			else
			{
				ArrayList arr = new ArrayList();
				if (Directory.Exists(FirmwarePath))
				{
					GetFilesRecursive(FirmwarePath, arr);
					// place bootloader at position 0
					if (BootloaderName != null)
					{
						// Every name match is swapped into index 0, so with several bootloader
						// files of that name (compared case-insensitively) the last one found ends
						// up first.
						for (int i=0; i<arr.Count; i++)
						{
							string file = arr[i] as string;
							if (string.Compare(Path.GetFileName(file), BootloaderName, true) == 0)
							{
								arr[i] = arr[0];
								arr[0] = file;
							}
						}
					}
				}
				else
				{
					arr.Add (FirmwarePath);
				}
				return (string[]) arr.ToArray(typeof(string));
			}
		}
		public void Copy(string destinationDirectory)
		{
			Copy(destinationDirectory, "190.201.100.100", "255.255.0.0", "0.0.0.0");
		}
		public void Copy(string destinationDirectory, string ipAddress, string subnetMask, string gateway)
		{
			foreach(FileTransferInfo info in GetCopySet(destinationDirectory))
			{
				string destinationFileDir = System.IO.Path.GetDirectoryName(info.DestinationPath);
				if(!Directory.Exists(destinationFileDir))
					Directory.CreateDirectory(destinationFileDir);
				File.Copy(info.SourcePath, info.DestinationPath, info.Overwrite);
				File.SetAttributes(info.DestinationPath, info.FileAttributes);
			}
			// Customer.par goes into the destination root and is written after all copies.
			if (ControllerTargetType != ControllerTargetTypes.None && ControllerTargetType != ControllerTargetTypes.P600)
				SaveCustomerFile(ipAddress, subnetMask, gateway, destinationDirectory + "\\Customer.par");
		}
		public FileTransferInfo[] GetCopySet(string destinationDirectory) 
		{
			ArrayList arr = new ArrayList();
			if (IsSingleFileFirmware)
			{
				FileTransferInfo info = new FileTransferInfo();
				info.SourcePath = FirmwarePath;
				info.DestinationPath = destinationDirectory + "\\" + Path.GetFileName(FirmwarePath);
				info.Overwrite = true;  
                arr.Add(info);
			}
			else if (ControllerTargetType != ControllerTargetTypes.None)
			{
				// The +1 drops the separator after FirmwarePath, so root\sys\a.o becomes sys\a.o
				// under the destination.
				int firmwarePathLength = FirmwarePath.Length + 1;
				int fileCount = 0;
				foreach (string sourceFilePath in GetFiles())
				{
					string destinationFilePath;
					// The first file, the bootloader when GetFiles found one, is placed flat in
					// the destination root whatever its source subfolder.
					if (fileCount == 0) 
					{
						destinationFilePath = destinationDirectory + "\\" + Path.GetFileName(sourceFilePath);
					}
					else 
					{
						destinationFilePath = destinationDirectory + "\\" + sourceFilePath.Substring(firmwarePathLength);
					}
					FileTransferInfo info = GetFileCopySet(sourceFilePath, destinationFilePath);
					arr.Add(info);
					fileCount++;
				}
			}
		
			return (FileTransferInfo[]) arr.ToArray(typeof(FileTransferInfo));
		}
		public string CreateCustomerFileContent(string ipAddress, string subnetMask, string gateway)
		{
			bool writeAllPossibleParameterSets = Description.StartsWith("V00_") || Description.StartsWith("T00_");
			return CustomerPar.CreateCustomerFileContent(ipAddress, subnetMask, gateway, Version, !writeAllPossibleParameterSets);
		}
		public void SaveCustomerFile(string ipAddress, string subnetMask, string gateway, string path)
		{
			// StreamWriter replaces any existing file at path.
			StreamWriter sw = new StreamWriter(path);
			sw.Write(CreateCustomerFileContent(ipAddress, subnetMask, gateway));
			sw.Close();
		}
		public static bool ControllerUseSameFirmware(ControllerTargetTypes controllerType1, ControllerTargetTypes controllerType2)
		{
			// Besides equal types, two types match when their bitwise AND still holds every bit of
			// C400600.
			if (controllerType1 == controllerType2)
				return true;
			else if ((controllerType1 & controllerType2 & ControllerTargetTypes.C400600) == ControllerTargetTypes.C400600)
				return true;
			else
				return false;
		}
		#endregion
		#region Private Methods
		private FileTransferInfo GetFileCopySet(string sourcePath, string destinationPath)
		{
			FileTransferInfo fileTransferInfo = new FileTransferInfo();
			fileTransferInfo.SourcePath = sourcePath;
			fileTransferInfo.DestinationPath  = destinationPath;
			fileTransferInfo.Overwrite = true;
			fileTransferInfo.FileAttributes =  FileAttributes.Normal;
			return fileTransferInfo;
		}
		private string GetInfo(string directoryName, ControllerTargetTypes controllerTargetType)
		{
			// Offsets are the name length up to the end of the target: 9 without a target, 17 for
			// C400600, and 14 for four-character targets as in V01_15_02_C200.
			string info = directoryName.Substring(GetInfoOffset(controllerTargetType));
			if (info.StartsWith("_"))
				info = info.Substring(1);
			return info;
		}
		private int GetInfoOffset(ControllerTargetTypes controllerTargetType)
		{
			// Reads the ControllerTargetType field rather than the argument; Init sets that field
			// just before calling, so both agree there.
			if (ControllerTargetType == ControllerTargetTypes.None)
				return 9;
			else if (ControllerTargetType == ControllerTargetTypes.C400600)
				return 17;
			else
				return 14;
		}
		/// <summary>
		/// Files of subfolders are collected before a folder's own files, depth first.
		/// </summary>
		private void GetFilesRecursive(string directoryPath, ArrayList fileCollection)
		{
			foreach (string subDirectory in Directory.GetDirectories(directoryPath))
				GetFilesRecursive(subDirectory, fileCollection);
			foreach (string file in Directory.GetFiles(directoryPath))
				fileCollection.Add(file);
		}
		private bool IsFirmwareDirectoryInternal()
		{
			return true;
		}
		private ControllerTargetTypes GetControllerTargetType(string directoryName)
		{
			try
			{
				if (directoryName.Length > 10 && directoryName[9] == '_')
				{
					// c400600 is tested before c400 because it also starts with c400.
					string controllerTargetString = directoryName.Substring(10).ToLower();
					if (controllerTargetString == string.Empty)
						return ControllerTargetTypes.None;
					else if (controllerTargetString.StartsWith("c400600"))
						return ControllerTargetTypes.C400600;
					else if (controllerTargetString.StartsWith("max4"))
						return ControllerTargetTypes.MAX4;
					else if (controllerTargetString.StartsWith("c200"))
						return ControllerTargetTypes.C200;
					else if (controllerTargetString.StartsWith("c400"))
						return ControllerTargetTypes.C400;
					else if (controllerTargetString.StartsWith("c600"))
						return ControllerTargetTypes.C600;
					else if (controllerTargetString.StartsWith("p600"))
						return ControllerTargetTypes.P600;
					else
						return ControllerTargetTypes.None;
				}
				else
				{
					return ControllerTargetTypes.None;
				}
			}
			catch
			{
				return ControllerTargetTypes.None;
			}
		}
		/// <summary>
		/// GetFiles matches this name case-insensitively. C400, C600 and C400600 share one
		/// bootloader name, and targets not listed, including None, give null.
		/// </summary>
		private string GetBootloaderName()
		{
			if (!isValid)
				return null;
			else
			{
				switch (ControllerTargetType)
				{
					case ControllerTargetTypes.C200:
						return "bootC2.sys";
					case ControllerTargetTypes.C400:
					case ControllerTargetTypes.C600:
					case ControllerTargetTypes.C400600:
						return "bootC1.sys";
					case ControllerTargetTypes.MAX4:
						return "bootrom.sys";
                    case ControllerTargetTypes.P600:
						return "ntldr";
				}
				return null;
			}
		}

		private string GetKernalName()
		{
			if (!isValid)
				return null;
			else
			{
				switch (ControllerTargetType)
				{
					case ControllerTargetTypes.C200:
						return "kernelC2";
					case ControllerTargetTypes.C400:
					case ControllerTargetTypes.C600:
					case ControllerTargetTypes.C400600:
						return "kernelC1";
					case ControllerTargetTypes.MAX4:
						return "xvxWorks";
					case ControllerTargetTypes.P600:
						return "boot.ini";
				}
				return null;
			}
		}
		#endregion
	}
}
