/*
 * Finds firmware versions on disk below a root folder, which by default is the one stored through
 * FirmwareDirectory. Hardware and controller target types map to fixed subfolder names, and
 * GetFirmwareCollection scans the matching subfolder. BT4DIO1 and PN4 keep one file per version,
 * and the other types keep one folder per version; the controller adds a level of target folders
 * above its version folders. Each candidate is wrapped in a Firmware that parses its own name,
 * only valid ones are kept, and GetFirmware then picks one by version number and target. Paths are
 * joined with backslashes.
 */
using System.IO;
using System.Collections;
using System.Windows.Forms;
using static Evberen.Utility.Defines.Hardware;
using Evberen.Utility.Forms;
using Evberen.Utility.Misc;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Exceptions;

namespace Evberen.Firmware.Core
{
	public class CoreEntry
	{
		#region Private members
		private string firmwareDirectory;
		#endregion
		public CoreEntry() :
			this(GetDefaultFirmwareDirectory()) {}
		public CoreEntry(string firmwareDirectory)
		{
			FirmwareDirectory = firmwareDirectory;
		}
		public string FirmwareDirectory {
			get {return firmwareDirectory;}
			set {firmwareDirectory = value;}
		}
		/// <summary>
		/// Types not listed return null, and the path builders below then end in a bare backslash
		/// instead of failing.
		/// </summary>
		public static string GetFirmwareSubdirectoryName(HardwareTypes hardwareType)
		{
			switch (hardwareType)
			{
				case HardwareTypes.BT4DIO1:
					return "Firmware BT-4DIO1";
				case HardwareTypes.Controller:
					return "Firmware PacDriveController";
				case HardwareTypes.ISH:
					return "Firmware ISH";
				case HardwareTypes.MC4:
					return "Firmware MC-4";
				case HardwareTypes.PN4:
					return "Firmware PN-4";
				case HardwareTypes.PS4:
					return "Firmware PS-4";
				case HardwareTypes.SCL:
					return "Firmware SCL";
				default:
					return null;
			}
		}
		/// <summary>
		/// C400, C600 and C400600 all resolve to the same C400_600 folder.
		/// </summary>
		public static string GetFirmwareSubdirectoryName(ControllerTargetTypes controllerTarget)
		{
			switch (controllerTarget)
			{
				case ControllerTargetTypes.C200:
					return "C200";
				case ControllerTargetTypes.C400:
				case ControllerTargetTypes.C600:
				case ControllerTargetTypes.C400600:
					return "C400_600";
				case ControllerTargetTypes.MAX4:
					return "MAx-4";
				case ControllerTargetTypes.P600:
					return "P600";
				default:
					return null;
			}
		}
		/// <summary>
		/// Only the controller nests by target: Controller with C200 gives root\Firmware
		/// PacDriveController\C200. For any other hardware the target argument is ignored.
		/// </summary>
		public string GetDefaultFirmwareSubPath(HardwareTypes hardwareType, ControllerTargetTypes controllerTargetType)
		{
			if (hardwareType == HardwareTypes.Controller)
			{
				string controller = GetFirmwareSubdirectoryName(hardwareType);
				return FirmwareDirectory + "\\" + controller + "\\" + GetFirmwareSubdirectoryName(controllerTargetType);
			}
			else
			{
				string subdirectoryName = GetFirmwareSubdirectoryName(hardwareType);
				return FirmwareDirectory + "\\" + subdirectoryName;
			}
		}
		/// <summary>
		/// Always holds exactly one entry, the stored default, like
		/// FirmwareDirectory.GetFirmwareDirectories.
		/// </summary>
		public static string [] GetFirmwareDirectories()
		{
			ArrayList arr = new ArrayList();
			arr.Add(GetDefaultFirmwareDirectory());
			return (string []) arr.ToArray(typeof(string));
		}

		/// <summary>
		/// Versions are compared as major*100+minor, as Firmware.Init computes them, and the first
		/// match in scan order wins. File-based firmware never gets a target type, so BT4DIO1 and
		/// PN4 versions are found only with ControllerTargetTypes.None.
		/// </summary>
		public Firmware GetFirmware(HardwareTypes hardwareType, ControllerTargetTypes controllerTargetType, int version)
		{
			Firmware[] versions = GetFirmwareCollection(hardwareType);
			foreach (Firmware firmware in versions)
				if (firmware.VersionToInt == version && firmware.ControllerTargetType == controllerTargetType)
					return firmware;
			return null;
		}
		public Firmware[] GetFirmwareCollection(HardwareTypes hardwareType)
		{
			string subDirName = GetFirmwareSubdirectoryName(hardwareType);
			string firmwareSubPath = FirmwareDirectory + "\\" + subDirName;
			if (hardwareType == HardwareTypes.BT4DIO1 || hardwareType == HardwareTypes.PN4)
				return GetFirmwareVersionsByFile(firmwareSubPath);
			else
				return GetFirmwareVersionsByFolder(firmwareSubPath, hardwareType);
		}
		public static string GetDefaultFirmwareDirectory()
		{
			return Evberen.Firmware.Core.FirmwareDirectory.GetDefaultFirmwareDirectory();
		}
		public static void SetDefaultFirmwareDirectory(string directory)
		{
			Evberen.Firmware.Core.FirmwareDirectory.SetDefaultFirmwareDirectory(directory);
		}
		/// <summary>
		/// Files that fail to parse are skipped rather than reported, so an empty array can mean a
		/// missing version pattern as well as an empty or missing folder.
		/// </summary>
		private Firmware[] GetFirmwareVersionsByFile(string firmwareSubPath)
		{
			if (!Directory.Exists(firmwareSubPath))
				return new Firmware[0];
			ArrayList arr = new ArrayList();
			foreach (string filePath in Directory.GetFiles(firmwareSubPath))
			{
				// A file path sends Firmware.Init down its single-file branch, which reads the
				// version from the text after the first underscore.
				Firmware fw = new Firmware(filePath);
				if (fw.IsValid)
					arr.Add(fw);
			}
			return (Firmware []) arr.ToArray(typeof(Firmware));
		}
		private Firmware[] GetFirmwareVersionsByFolder(string firmwareSubPath, HardwareTypes hardwareType)
		{
			ArrayList arr = new ArrayList();
			ArrayList paths = new ArrayList();
			// For the controller each direct child is a target folder such as C200, and the
			// version folders are searched inside those. For other hardware the version folders
			// sit directly in the subfolder.
			if (hardwareType == HardwareTypes.Controller && Directory.Exists(firmwareSubPath))
				paths.AddRange((System.Collections.ICollection) Directory.GetDirectories(firmwareSubPath));
			else
				paths.Add(firmwareSubPath);
			foreach (string dirPath in paths)
			{
				// Missing folders yield nothing, so an absent subfolder gives an empty array
				// instead of an exception.
				if (!Directory.Exists(dirPath))
					continue;
				foreach (string path in Directory.GetDirectories(dirPath))
				{
					Firmware fw = new Firmware(path);
					if (fw.IsValid)
						arr.Add(fw);
				}
			}
			return (Firmware []) arr.ToArray(typeof(Firmware));
		}
	}
}
