/*
 * Extends the FAT boot sector with a template loaded from an embedded resource, plus a VxWin
 * signature check and a loader-filename field at offset 492.
 */
using System;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     This class represents an bootsector of an FAT filesystem
	/// </summary>
	public class BootSectorVxWin : BootSectorFAT
	{
		#region Constructor
		/// <summary>
		///     Initialise the bootsector
		/// </summary>
		public BootSectorVxWin():base()
		{
			// If the resource is missing, the stream is null and Read(Stream) turns the failure
			// into a DriveException.
			System.IO.Stream resource		= this.GetType().Assembly.GetManifestResourceStream("Evberen.IO.Drive.Resource.Bootsector_VxWin_32MB_MAx4.txt");
			Read(resource);
		}
		#endregion

		#region Properties
		public Boolean IsVxWin
		{
			get
			{
				// True only when bytes 510–511 hold 0x55 0xAA and the four bytes at 468 read
				// "vxld" in any letter case.
				return IsSpecialSector && String.Compare(GetValueString(468, 4), "vxld", true) == 0;
			}
		}

		public String LoaderFilename
		{
			get
			{
				return GetValueString(492, 11);
			}
			set
			{
				// Exactly 11 characters overwrite the whole field; for example "BOOTROM SYS" is 7
				// + 1 + 3 characters.
				if (value.Length != 11)
					throw new OverflowException("Must only be 11 in length");

				SetValueString(value, 492);
			}
		}
		#endregion

		#region Overridden functions
		public override String ToString()
		{
			String result;
			String newline;

			newline  ="\r\n";

			result   ="BootSectorVxWin" + newline;
			result  +="LoaderFilename        =" + LoaderFilename       + newline;
			result  += base.ToString();

			return result;
		}
		#endregion
	}
}
