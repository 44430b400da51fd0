/*
 * Presents the fields of a 512-byte FAT boot sector as typed properties that read and write fixed
 * byte offsets in the buffer inherited from Sector. Numeric setters check their range and throw
 * OverflowException when it is exceeded. Values go straight into Buffer, so writing the sector
 * afterwards stores them.
 */
using System;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     This class represents an bootsector of an FAT filesystem
	/// </summary>
	public class BootSectorFAT : Sector
	{
		#region Constructor
		/// <summary>
		///     Initialise the bootsector
		/// </summary>
		public BootSectorFAT():base()
		{

		}
		#endregion

		#region Properties
		/// <summary>
		/// Stored as two bytes at offsets 11–12 in the machine's byte order. On x86 that is
		/// little-endian, so 512 is stored as 0x00 0x02.
		/// </summary>
		public Int32 BytesPerSector
		{
			get
			{
				return GetValue2Byte(11);
			}
			set
			{
				SetValue2Byte(value, 11);
			}
		}

		public Int32 SectorsPerCluster
		{
			get
			{
				// A single byte at offset 13; SetValue1Byte rejects anything outside 0–255.
				return GetValue1Byte(13);
			}
			set
			{
				SetValue1Byte(value, 13);
			}
		}

		public Int32 ReservedSectors
		{
			get
			{
				return GetValue2Byte(14);
			}
			set
			{
				SetValue2Byte(value, 14);
			}
		}

		public Int32 NumberOfFATs
		{
			get
			{
				return GetValue1Byte(16);
			}
			set
			{
				SetValue1Byte(value, 16);
			}
		}

		public Int32 NumberOfRootEntries
		{
			get
			{
				return GetValue2Byte(17);
			}
			set
			{
				SetValue2Byte(value, 17);
			}
		}

		public Int32 NumberLogicalSectors
		{
			get
			{
				return GetValue2Byte(19);
			}
			set
			{
				SetValue2Byte(value, 19);
			}
		}

		public Int32 FileSystemID
		{
			get
			{
				return GetValue1Byte(21);
			}
			set
			{
				SetValue1Byte(value, 21);
			}
		}

		public Int32 SectorsPerFAT
		{
			get
			{
				return GetValue2Byte(22);
			}
			set
			{
				SetValue2Byte(value, 22);
			}
		}

		public Int32 SectorsPerTrack
		{
			get
			{
				return GetValue2Byte(24);
			}
			set
			{
				SetValue2Byte(value, 24);
			}
		}

		public Int32 NumberOfHeads
		{
			get
			{
				return GetValue2Byte(26);
			}
			set
			{
				SetValue2Byte(value, 26);
			}
		}

		public Int32 NumberHiddenSectors
		{
			get
			{
				// Reads only the two bytes at 28–29. CreateFilesystem in
				// ControllerFlashdiskManager sets bytes 32–35 directly through Buffer.
				return GetValue2Byte(28);
			}
			set
			{
				SetValue2Byte(value, 28);
			}
		}

		public String OEMString
		{
			get
			{
				// Reads the 11 bytes from offset 3 and cuts the string at the first NUL character.
				return GetValueString(3, 11);
			}
			set
			{
				if (value.Length > 11)
					throw new OverflowException("Maximal 11 characters are possible");

				// Writes only as many ASCII bytes as value has. A 4-character value changes
				// offsets 3–6, and the rest of the 11-byte field keeps its earlier bytes.
				SetValueString(value, 3);
			}
		}
		#endregion

		#region Overridden functions
		/// <summary>
		/// Lists IsEmpty and IsSpecialSector from Sector, then the FAT fields in alphabetical
		/// order. BytesPerSector and FileSystemID are not included.
		/// </summary>
		public override String ToString()
		{
			String result;
			String newline;

			newline  ="\r\n";

			result   ="BootSectorFAT"      + newline;
			result  +="IsEmpty               =" + IsEmpty              + newline;
			result  +="IsSpecialSector       =" + IsSpecialSector      + newline;
			result  +="NumberHiddenSectors   =" + NumberHiddenSectors  + newline;
			result  +="NumberLogicalSectors  =" + NumberLogicalSectors + newline;
			result  +="NumberOfFATs          =" + NumberOfFATs         + newline;
			result  +="NumberOfHeads         =" + NumberOfHeads        + newline;
			result  +="NumberOfRootEntries   =" + NumberOfRootEntries  + newline;
			result  +="OEMString             =" + OEMString            + newline;
			result  +="ReservedSectors       =" + ReservedSectors      + newline;
			result  +="SectorsPerCluster     =" + SectorsPerCluster    + newline;
			result  +="SectorsPerFAT         =" + SectorsPerFAT        + newline;
			result  +="SectorsPerTrack       =" + SectorsPerTrack      + newline;

			return result;
		}
		#endregion
	}
}
