#region Imports

using System;

#endregion

namespace Evberen.IO.Drive
{
	/// <summary>
	/// Handles a master boot record PartitionEntry
	/// </summary>
	public partial class PartitionEntry
	{
		#region Enum

		/// <summary>
		/// SystemIndicatorType
		/// </summary>
		public enum SystemIndicatorType
		{
			/// <summary>
			/// No DOS FAT
			/// </summary>
			NoDosFAT						= 0x00,
			/// <summary>
			/// DOS FAT12                     
			/// </summary>
			DosFAT12						= 0x01,
			/// <summary>        
			/// DOS FAT16               
			/// </summary>
			DosFAT16						= 0x04,
			/// <summary>             
			/// Extended DOS partition        
			/// </summary>
			ExtendedDosPartition			= 0x05,
			/// <summary>
			/// DOS partition awith > 32M   
			/// </summary>
			DosPartitionGreater32M	= 0x06,
			/// <summary>
			/// DOS FAT32                  
			/// </summary>
			DosFAT32						= 0x0B,
			/// <summary>
			/// DOS FAT32 with LBA				
			/// </summary>
			DosFAT32Lba						= 0x0C,
			/// <summary>
			/// DOS partition with> 32M with LBA	
			/// </summary>
			DosPartitionGreater32MLba = 0x0E,
			/// <summary>
			/// Extended DOS partition with LBA	
			/// </summary>
			ExtendedDosPartitionLba				= 0x0F

		}
		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Standard constructor
		/// </summary>
		public PartitionEntry()
		{
			// Entry layout: byte 0 is the boot flag and bytes 1-3 the start CHS. Byte 4 is the
			// system indicator and bytes 5-7 the end CHS. Bytes 8-11 hold the start sector and
			// 12-15 the sector count, both little-endian.
			buffer = new Byte[Size];
		}

		#endregion

		#region Properties

		/// <summary>
		/// Size
		/// </summary>
		public int Size
		{
			get
			{
				return 16;
			}
		}

		/// <summary>
		/// Get the data buffer
		/// </summary>
		public byte[] Buffer
		{
			get
			{
				return buffer;
			}
		}

		/// <summary>
		/// Is active partition
		/// </summary>
		public bool IsActive
		{
			get
			{
				// Only exactly 0x80 reads as active, and any other flag value reads as inactive.
				// The setter writes 0x80 or 0x00.
				return
					Buffer[0] == BitConverter.GetBytes((UInt16)0x80)[0];
			}
			set
			{
				Buffer[0] =
					value ?
						BitConverter.GetBytes((UInt16)0x80)[0] :
						BitConverter.GetBytes((UInt16)0x00)[0];
			}
		}

		/// <summary>
		/// System indicator
		/// </summary>
		public SystemIndicatorType SystemIndicator
		{
			get
			{
				// Any byte is accepted, and values outside the enum print as numbers in ToString.
				return (SystemIndicatorType)Buffer[0x4];
			}
			set
			{
				Buffer[0x4] = (byte)value;
			}
		}

		/// <summary>
		/// Get the start sector
		/// </summary>
		public Int64 StartSector
		{
			get
			{
				// Unsigned 32-bit, so the value is never negative; the setter keeps only the low
				// 32 bits.
				return BitConverter.ToUInt32(Buffer, 8);
			}
			set
			{
				byte[] b = BitConverter.GetBytes((UInt32)value);
				for(int i = 0; i < 4; i++)
					Buffer[8 + i] = b[i];
			}
		}

		/// <summary>
		/// Get the count sectors
		/// </summary>
		public Int64 CountSectors
		{
			get
			{
				return BitConverter.ToUInt32(Buffer, 12);
			}
			set
			{
				byte[] b = BitConverter.GetBytes((UInt32)value);

				for(int i = 0; i < 4; i++)
					Buffer[12 + i] = b[i];
			}
		}

		/// <summary>
		/// Get the starting head
		/// </summary>
		public Int32 StartingHead
		{
			get
			{
				return
					GetNumberOfHeads(OffsetBeginOfPartition);
			}
			set
			{
				SetNumberOfHeads(OffsetBeginOfPartition, value);
			}
		}

		/// <summary>
		/// Get the starting sector
		/// </summary>
		public Int32 StartingSector
		{
			get
			{
				return
					GetNumberOfSectors(OffsetBeginOfPartition);
			}
			set
			{
				SetNumberOfSectors(OffsetBeginOfPartition, value);
			}
		}

		/// <summary>
		/// Get the ending sector
		/// </summary>
		public Int32 EndingSector
		{
			get
			{
				return
					GetNumberOfSectors(OffsetEndOfPartition);
			}
			set
			{
				SetNumberOfSectors(OffsetEndOfPartition, value);
			}
		}

		/// <summary>
		/// Get the endind head
		/// </summary>
		public Int32 EndingHead
		{
			get
			{
				return
					GetNumberOfHeads(OffsetEndOfPartition);
			}
			set
			{
				SetNumberOfHeads(OffsetEndOfPartition, value);
			}
		}

		/// <summary>
		/// Get the starting cylinder
		/// </summary>
		public Int32 StartingCylinder
		{
			get
			{
				return
					GetCylinder(OffsetBeginOfPartition);
			}
			set
			{
				SetCylinder(OffsetBeginOfPartition, value);
			}
		}

		/// <summary>
		/// Get the ending cylinder
		/// </summary>
		public Int32 EndingCylinder
		{
			get
			{
				return
					GetCylinder(OffsetEndOfPartition);
			}
			set
			{
				SetCylinder(OffsetEndOfPartition, value);
			}
		}

		#endregion
	
		#region Private methods
	
		/// <summary>
		/// Get the cylinder by an offset
		/// </summary>
		/// <param name="offsetChsBuffer">Offset in buffer</param>
		/// <returns>Value of cylinder</returns>
		private int GetCylinder(int offsetChsBuffer)
		{
			//Put first 2 byte of cylinder into byte2
			byte[] byte2 = new byte[2];
			//Sector byte holding the upper 2 bits of cylinder
			byte2[1] = Buffer[offsetChsBuffer + 1];
			//Mask the upper 2 bits
			byte2[1] = (byte)(byte2[1] & 0xC0);
			//Move them to the lower 2 bits
			byte2[1] = (byte)(byte2[1] >> 6);
			//Lower 8 bits of cylinder
			byte2[0] = Buffer[offsetChsBuffer + 2];

			// The cylinder is 10 bits wide, 0-1023. For example, bytes 01 C1 FF give head 1,
			// sector 1 and cylinder 0x3FF = 1023.
			return
				BitConverter.ToUInt16(byte2, 0);
		}

		/// <summary>
		/// Get the number of heads by an offset
		/// </summary>
		/// <param name="offsetChsBuffer">Offset in buffer</param>
		/// <returns>Value of head</returns>
		private int GetNumberOfHeads(int offsetChsBuffer)
		{
			return
				Buffer[offsetChsBuffer];
		}

		/// <summary>
		/// Get the number of sectors by an offset
		/// </summary>
		/// <param name="offsetChsBuffer">Offset in buffer</param>
		/// <returns>Value of sector</returns>
		private int GetNumberOfSectors(int offsetChsBuffer)
		{
			// The sector uses the low 6 bits, so it ranges 1-63; the top 2 bits belong to the
			// cylinder.
			byte temp = Buffer[offsetChsBuffer + 1];
			temp = (byte)(temp & 0x3F);
			return
				temp;
		}
		
		/// <summary>
		/// Set the head by an offset
		/// </summary>
		/// <param name="offsetChsBuffer">Offset in buffer</param>
		/// <param name="val">Value to be set</param>
		private void SetNumberOfHeads(
			int offsetChsBuffer,
			int val
			)
		{
			// The head fills a whole byte, 0-255, and other values throw before anything changes.
			if(val < 0 || val >= 256)
				throw
					new OverflowException("Must be in range of 0 to 255");

			Buffer[offsetChsBuffer] =
				(byte)val;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Copy partition entry from buffer
		/// </summary>
		/// <param name="buffer">Buffer</param>
		/// <param name="offset">Offset</param>
		public void CopyFromBuffer(byte[] buffer, int offset)
		{
			// Copies Size (16) bytes, so the source must reach offset + 16; CopyToBuffer needs the
			// same of its target.
			for(int i = 0; i < Size; i++)
				this.buffer[i] = buffer[offset + i];
		}
	
		/// <summary>
		/// Copy the partition entry to buffer
		/// </summary>
		/// <param name="buffer">Buffer</param>
		/// <param name="offset">Offset</param>
		public void CopyToBuffer(byte[] buffer, int offset)
		{
			for(int i = 0; i < Size; i++)
				buffer[offset + i] = this.buffer[i];
		}
		#endregion

		#region Overridden methods
		/// <summary>
		/// Returns the string representation
		/// </summary>
		/// <returns>String - Visual representation of the partition entry</returns>
		public override String ToString()
		{
			string s = "PartitionEntry\r\n";
			s += "IsActive        =" + IsActive + "\r\n";
			s += "StartSector     =" + StartSector + "\r\n";
			s += "CountSectors    =" + CountSectors + "\r\n";
			s += "StartingHead    =" + StartingHead + "\r\n";
			s += "StartingSector  =" + StartingSector + "\r\n";
			s += "StartingCylinder=" + StartingCylinder + "\r\n";
			s += "EndingHead      =" + EndingHead + "\r\n";
			s += "EndingSector    =" + EndingSector + "\r\n";
			s += "EndingCylinder  =" + EndingCylinder + "\r\n";
			s += "SystemIndicator =" + SystemIndicator + "\r\n";

			return
				s;
		}
		#endregion

		#region Variables
		
		private const int OffsetBeginOfPartition	= 0x01;
		private const int OffsetEndOfPartition		= 0x05;

		//Will hold the complete partition entry
		private byte[] buffer;

		#endregion
	}
}
