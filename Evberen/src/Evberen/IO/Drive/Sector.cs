using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Evberen.Utility;
using Evberen.Utility.Win32Api;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     Represents a raw sector on a drive
	/// </summary>
	public class Sector
	{
		#region Private variables
		/// <summary>
		///     The buffers of the object
		/// </summary>
		private			Byte[]	buffer;
		#endregion

		#region Constructor

		/// <summary>
		///     Creates an object of this type
		/// </summary>
		public Sector()
		{
			buffer = new Byte[Size];
		}
		#endregion

		#region Properties

		/// <summary>
		///     Returns true if all bytes in the sector are 0
		/// </summary>
		public Boolean IsEmpty
		{
			get
			{
				for (Int32 cc = 0; cc < Size; cc++)
				{
					if (Buffer[cc] != 0)
						return false;
				}

				return true;
			}
		}

		/// <summary>
		///     True if the last word of the sector contains "U" plus "ª"
		/// </summary>
		public Boolean IsSpecialSector
		{
			get
			{
				return (Buffer[510] == 0x55 && Buffer[511] == 0xAA);
			}
		}

		/// <summary>
		///     Returns the size of an sector by default 512
		/// </summary>
		public Int32 Size
		{
			get
			{
				return 512;
			}
		}

		/// <summary>
		///     The buffer of the object
		/// </summary>
		public Byte[] Buffer
		{
			get
			{
				return buffer;
			}
		}
		#endregion

		#region Other

		/// <summary>
		///     Clears the buffer to use it for other data, fill all bytes with 0
		/// </summary>
		public void Clear()
		{
			Init(0);
		}

		/// <summary>
		///     Initialise the buffer with a byte
		/// </summary>
		/// <param name="val">the val to be setted</param>
		public void Init(Byte val)
		{
			for (Int32 cc = 0; cc < Size; cc++)
			{
				Buffer[cc] = val;
			}
		}
		#endregion

		#region Read/Write
		/// <summary>
		///     Reads an sector from the device
		/// </summary>
		/// <param name="sectorIndex">the index number of the Sector (beginning with 0)</param>
		/// <remarks>The file handle MUST be opened before !</remarks>
		public void Read(IntPtr handle, Int32 sectorIndex)
		{
			// The byte offset is sectorIndex times 512, so sector 3 starts at byte 1536. The
			// handle must already be open for raw access.
			if (!SeekSector(handle, sectorIndex))
			{
				throw new DriveException("Couldn't set filepointer");
			}

			UInt32 numbytes = 0;

			// Exactly one 512-byte sector is transferred. A failed call throws, and numbytes is
			// not checked.
			if (!Win32Functions.ReadFile(handle, buffer, Size, ref numbytes, IntPtr.Zero))
			{
				throw new DriveException("Couldn't read file");
			}
		}

		/// <summary>
		///     Writes an sector to the device
		/// </summary>
		/// <param name="sectorIndex">the index number of the Sector (beginning with 0)</param>
		/// <remarks>The file handle MUST be opened before !</remarks>
		public void Write(IntPtr handle, Int32 sectorIndex)
		{
			// Same positioning as Read. The whole 512-byte buffer is written at that offset.
			if (!SeekSector(handle, sectorIndex))
			{
				throw new DriveException("Couldn't set filepointer");
			}

			UInt32 numbytes = 0;

			if (!Win32Functions.WriteFile(handle, buffer, Size, ref numbytes, IntPtr.Zero))
			{
				throw new DriveException("Couldn't write file");
			}
		}

		/// <summary>
		///     Reads a Sector from a file
		/// </summary>
		/// <param name="stream">the stream to which to be read from</param>
		public void Read(Stream stream)
		{
			BinaryReader reader = null;

			// Any failure, including the stream ending before 512 bytes, becomes a DriveException.
			try
			{
				reader = new BinaryReader(stream);

				for (Int32 cc = 0; cc < Size; cc++)
				{
					Buffer[cc] = reader.ReadByte();
				}
			}
			catch
			{
				throw new DriveException("Couldn't read from stream");
			}
			finally
			{
				// Closing the reader also closes the stream passed in, so the caller cannot reuse
				// it.
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		///     Reads a Sector from a file
		/// </summary>
		/// <param name="path">The path to the input file</param>
		public void Read(String path)
		{
			FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			Read(stream);
		}

		/// <summary>
		///     Writes the Sector buffer to a file
		/// </summary>
		/// <param name="path">The path to the output file</param>
		public void Write(String path)
		{
			BinaryWriter writer = null;

			try
			{
				FileStream stream = new FileStream(path, FileMode.Create);
				writer = new BinaryWriter(stream);

				for (Int32 cc = 0; cc < Size; cc++)
				{
					writer.Write(Buffer[cc]);
				}
			}
			catch
			{
				throw new DriveException("Couldn't write to file");
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		#endregion

		#region Helper functions
		/// <summary>
		///     Moves the file pointer to the start of a sector, using a 64-bit byte offset
		/// </summary>
		private Boolean SeekSector(IntPtr handle, Int32 sectorIndex)
		{
			Int64 offset = (Int64)sectorIndex * Size;
			IntPtr high = Marshal.AllocHGlobal(4);
			try
			{
				Marshal.WriteInt32(high, (Int32)(offset >> 32));
				return Win32Functions.SetFilePointer(handle, unchecked((Int32)offset), high, WinAPIConstants.FILE_BEGIN) != -1;
			}
			finally
			{
				Marshal.FreeHGlobal(high);
			}
		}

		/// <summary>
		///     Copys from one buffer into another
		/// </summary>
		/// <param name="source">source buffer from which will be read</param>
		/// <param name="destination">destination buffer to which will be written</param>
		/// <param name="sourceOffset">offset to the source buffer (array index) from which is read</param>
		/// <param name="destinationOffset">offset to the destination buffer (array index) to which is written</param>
		/// <param name="numBytes">number of bytes to copy from source to destination</param>
		internal static void MemCopy(Byte[] source, Byte[] destination, Int32 sourceOffset, Int32 destinationOffset, Int32 numBytes)
		{
			// There is no bounds check of its own. An offset past either array throws
			// IndexOutOfRangeException partway through the copy.
			for (Int32 cc = 0; cc < numBytes; cc++)
			{
				destination[destinationOffset+cc] = source[sourceOffset+cc];
			}
		}

		internal void SetValue1Byte(Int32 val, Int32 bufferOffset)
		{
			if (val < 0 || val >= 256)
				throw new OverflowException("Must be in range of 0 to 255");

			// Only the first of the two bytes is copied, which is the low byte on little-endian
			// Windows. For example, 200 gives {200, 0} and 200 is stored.
			Byte[] tmp = BitConverter.GetBytes(Convert.ToUInt16(val));
			MemCopy(tmp, Buffer, 0, bufferOffset, 1);
		}

		internal void SetValue2Byte(Int32 val, Int32 bufferOffset)
		{
			if (val < 0 || val > 65535)
				throw new OverflowException("Must be in range of 0 to " + UInt16.MaxValue.ToString());

			// BitConverter uses the machine byte order. On Windows this matches the little-endian
			// layout of on-disk FAT fields.
			Byte[] tmp = BitConverter.GetBytes(Convert.ToUInt16(val));
			MemCopy(tmp, Buffer, 0, bufferOffset, 2);
		}

		internal Int32 GetValue2Byte(Int32 bufferOffset)
		{
			return BitConverter.ToUInt16(Buffer, bufferOffset);
		}

		internal String GetValueString(Int32 bufferOffset, Int32 length)
		{
			String tmp = Encoding.ASCII.GetString(Buffer, bufferOffset, length);
			// The text is cut at the first NUL. With no NUL, all length bytes are returned,
			// including any trailing spaces.
			Int32 firstTerminator = tmp.IndexOf("\0");

			if (firstTerminator == -1)
				return tmp;
			else
				return tmp.Substring(0, firstTerminator);
		}

		internal void SetValueString(String val, Int32 bufferOffset)
		{
			// Only val's own bytes are written, with no padding or terminator. Bytes after a
			// shorter string keep their previous contents.
			Byte[] tmp = Encoding.ASCII.GetBytes(val);
			MemCopy(tmp, Buffer, 0, bufferOffset, tmp.Length);
		}

		internal Int32 GetValue1Byte(Int32 bufferOffset)
		{
			return Buffer[bufferOffset];
		}
		#endregion

	}
}
