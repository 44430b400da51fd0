#region Imports

using System;
using System.IO;
using System.Text;

using static Evberen.Utility.Defines.Hardware;

#endregion

namespace Evberen.IO.Drive
{
	/// <summary>
	/// Handles a flash disk image file
	/// </summary>
	public class FdiFile
	{
	
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public FdiFile()
		{
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Get the data buffer
		/// </summary>
		public byte[] Buffer
		{
			// Null until Read has run; every accessor below reads from this array.
			get
			{
				return buffer;
			}
		}

		/// <summary>
		/// Determine whether two FlashDiskFilesystems are equal
		/// </summary>
		/// <param name="fdiFile">FlashDiskFilesystem</param>
		/// <param name="driveGeometry">DriveGeometry</param>
		/// <returns>True if gemometry are equal, otherwise false</returns>
		public static bool HasEqualGeometry(
			FdiFile fdiFile,
			DriveGeometry driveGeometry
		)
		{
			// Only the four geometry values are compared; the description and the boot data play
			// no part. The image must be at least 1044 bytes long, because the values are read
			// from offsets 1024 to 1043.
			return driveGeometry.BytesPerSector == fdiFile.DriveGeometry.BytesPerSector &&
				driveGeometry.Cylinders == fdiFile.DriveGeometry.Cylinders &&
				driveGeometry.SectorsPerTrack == fdiFile.DriveGeometry.SectorsPerTrack &&
				driveGeometry.TracksPerCylinder == fdiFile.DriveGeometry.TracksPerCylinder;
		}
	
		#endregion

		#region Properties

		/// <summary>
		/// Get the geometry of the drive
		/// </summary>
		public DriveGeometry DriveGeometry
		{
			get
			{
				// Image layout: bytes 0-511 hold the master boot record and 512-1023 the boot
				// sector. At 1024 comes an 8-byte cylinder count, then 4 bytes each for tracks per
				// cylinder at 1032, sectors per track at 1036 and bytes per sector at 1040. The
				// description length byte sits at 1044 and its ASCII text starts at 1045. The 0 *
				// (...) term adds nothing, so the offsets here are 1024, 1032, 1036 and 1040.
				DriveGeometry driveGeometry = new DriveGeometry();

				// Read with BitConverter, the same way Create writes them, so both sides use the
				// machine's byte order.
				driveGeometry.Cylinders = (long)BitConverter.ToUInt64(
					Buffer,
					(512 * 2) + 0 * (1 + 4 + 4 + 4)
				);

				driveGeometry.TracksPerCylinder = BitConverter.ToUInt32(
					Buffer,
					(512 * 2) + 0 * (1 + 4 + 4 + 4) + 8
				);

				driveGeometry.SectorsPerTrack = BitConverter.ToUInt32(
					Buffer,
					(512 * 2) + 0 * (1 + 4 + 4 + 4) + 8 + 4
				);

				driveGeometry.BytesPerSector = BitConverter.ToUInt32(
					Buffer,
					(512 * 2) + 0 * (1 + 4 + 4 + 4) + 8 + 4 + 4
				);

				return driveGeometry;
			}
		}

		/// <summary>
		/// Gets the MasterBootRecord
		/// This has to be implemented if differnet allocation of blocks is needed
		/// </summary>
		public MasterBootRecord MasterBootRecord
		{
			get
			{
				// The new record starts from its embedded default content. The first mbr.Size
				// bytes of the image then replace it, so the image must hold at least that many
				// bytes.
				MasterBootRecord mbr = new MasterBootRecord();

				for(int i = 0; i < mbr.Size; i++)
					mbr.Buffer[i] = 
						buffer[0 + i];

				return mbr;
			}
		}

		/// <summary>
		/// Gets the BootSectorVxWin
		/// This has to be implemented if differnet allocation of blocks is needed
		/// </summary>
		public BootSectorVxWin Bootsector
		{
			get
			{
				// Copied from offset 512, right after the master boot record.
				BootSectorVxWin bootSectorVxWin = new BootSectorVxWin();

				for(int i = 0; i < bootSectorVxWin.Size; i++)
					bootSectorVxWin.Buffer[i] = 
						buffer[(1 * 512) + i];

				return bootSectorVxWin;
			}
		}

		/// <summary>
		/// Gets/Sets the description of the drive
		/// The description is used to store the geometry. Because this concerns only to the evaluation
		/// the part of the description is added automatically
		/// </summary>
		public string Description
		{
			get
			{
				// Offset 1044 is the length byte, so an image ending at or before it has no
				// description and reads as empty. A longer image must also hold every byte the
				// length byte announces, else the read throws. The text stops at the first NUL.
				if(buffer.Length > (512 * 2) + 4 + 4 + 4 + 4 + 4)
					return GetValueString(((512 * 2) + 4 + 4 + 4 + 4 + 4 + 1), GetValue1Byte((512 * 2) + 4 + 4 + 4 + 4 + 4));
				else
					return "";
			}
			set
			{
				// Changes only the in-memory buffer, not the file. A text over 255 characters
				// throws OverflowException before anything is written. The buffer must already
				// reach 1045 plus the text length, and non-ASCII characters are stored as '?'.
				SetValue1Byte(value.Length, (512 * 2) + 4 + 4 + 4 + 4 + 4);
				SetValueString(value, (512 * 2) + 4 + 4 + 4 + 4 + 4 + 1);
			}
		}
		
		/// <summary>
		/// Gets/Sets the path
		/// </summary>
		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
			}
		}

		#endregion

		#region Statics

		/// <summary>
		/// Creates a flash disk file
		/// </summary>
		/// <param name="controllerType">ControllerTargetType</param>
		/// <param name="fdiDirectory">Directory of the flash disk file. If the file already exists it will be overwritten</param>
		/// <param name="templateDriveName">Name of the hard drive the new flash drive should be based upon</param>
		/// <returns>Complete path of created flash drive file</returns>
		public static string Create(
			ControllerTargetTypes controllerType,
			string fdiDirectory,
			string templateDriveName
		)
		{
			// The boot loader file must sit in fdiDirectory itself; only the image name carries
			// the geometry.
			string fileName_Boot = controllerType.ToString() + "Boot.ldr";

			using(DriveRemovable drive = new DriveRemovable())
			{
				// Only the first character of templateDriveName is used as the drive letter, so
				// "D:" and "D" both open drive D; an empty string throws.
				drive.Open(templateDriveName[0]);

				DriveGeometry driveGeometry =
					drive.GetDriveGeometry();

				// The geometry is part of the name: 980 cylinders, 16 tracks, 63 sectors and 512
				// bytes give "<type>_980_16_63_512.fdi". There is one image per controller type
				// and geometry, and a second run with the same geometry overwrites it.
				string fileName_fdi =
					controllerType.ToString() + "_" +
					driveGeometry.Cylinders.ToString() + "_" +
					driveGeometry.TracksPerCylinder.ToString() + "_" +
					driveGeometry.SectorsPerTrack.ToString() + "_" +
					driveGeometry.BytesPerSector.ToString() + ".fdi";

				string description =
					"Cylinders=" + driveGeometry.Cylinders.ToString() +
					" TracksPerCylinder=" + driveGeometry.TracksPerCylinder.ToString() +
					" SectorsPerTrack=" + driveGeometry.SectorsPerTrack.ToString() +
					" BytesPerSector=" + driveGeometry.BytesPerSector.ToString();

				// Closed here because the overload below opens the same drive again.
				drive.Close();

				FdiFile.Create(
					System.IO.Path.Combine(fdiDirectory, fileName_fdi),
					System.IO.Path.Combine(fdiDirectory, fileName_Boot),
					templateDriveName,
					description
				);

				return System.IO.Path.Combine(fdiDirectory, fileName_fdi);
			}
		}

		/// <summary>
		/// Create a complete, independent and empty flash disk file from a mounted empty flash card
		/// </summary>
		/// <param name="fdiFilePath">Path to flash disk file which has to be newly created</param>
		/// <param name="bootLoaderFilePath">Path to the boot loader file</param>
		/// <param name="templateDriveName">Name of the mounted host drive in format 'D:'</param>
		/// <param name="description">Description of Flash Disk Filesystem File</param>
		public static void Create(
			string fdiFilePath,
			string bootLoaderFilePath,
			string templateDriveName,
			string description
		)
		{
			using(DriveRemovable drive = new DriveRemovable())
			{
				//Open drive
				drive.Open(templateDriveName[0]);

				//Get master boot record
				MasterBootRecord masterBootRecord = new MasterBootRecord();
				drive.ReadSector(masterBootRecord, 0);

				//Get active partition
				BootSectorFAT bootSectorFAT = new BootSectorFAT();
				// Throws NullReferenceException when no partition entry is flagged active (0x80).
				int start = (int)masterBootRecord.GetActivePartitionEntry().StartSector;
				drive.ReadSector(bootSectorFAT, start);
				
				//Write boot sector
				Sector vxWinBootLoaderCode = new Sector();
				vxWinBootLoaderCode.Read(bootLoaderFilePath);
				// Bytes 0-2 (the jump) and 59-511 come from the boot loader file; bytes 3-58 stay
				// as read from the card's boot sector.
				for(int i = 0; i < 3; i++)
					bootSectorFAT.Buffer[i] = vxWinBootLoaderCode.Buffer[i];
				for(int i = 59; i < 512; i++)
					bootSectorFAT.Buffer[i] = vxWinBootLoaderCode.Buffer[i];

				//Create file
				if(System.IO.File.Exists(fdiFilePath))
					System.IO.File.Delete(fdiFilePath);

				using(FileStream fileStream = new FileStream(
						  fdiFilePath,
						  FileMode.Create
					  )
				)
				{
					// The MBR and boot sector are written first from offset 0. The geometry fields
					// that follow are placed with absolute seeks at the offsets the DriveGeometry
					// property reads from.
					BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			 
					//Write MBR
					binaryWriter.Write(masterBootRecord.Buffer, 0, masterBootRecord.Size);

					//Write boot sector
					binaryWriter.Write(bootSectorFAT.Buffer, 0, bootSectorFAT.Size);
			 
					//Driver geometry
					DriveGeometry driveGeometry =
						drive.GetDriveGeometry();

					//Write cylinder
					binaryWriter.Seek((512 * 2) + 0 * (1 + 4 + 4 + 4), SeekOrigin.Begin);
					binaryWriter.Write(BitConverter.GetBytes((UInt64)driveGeometry.Cylinders), 0, 8);
			 
					//Write tracks per cylinder
					binaryWriter.Seek((512 * 2) + 0 * (1 + 4 + 4 + 4) + 8, SeekOrigin.Begin);
					binaryWriter.Write(BitConverter.GetBytes((UInt32)driveGeometry.TracksPerCylinder), 0, 4);
			 
					//Write sectors per track
					binaryWriter.Seek((512 * 2) + 0 * (1 + 4 + 4 + 4) + 8 + 4, SeekOrigin.Begin);
					binaryWriter.Write(BitConverter.GetBytes((UInt32)driveGeometry.SectorsPerTrack), 0, 4);

					//Write sector size;
					binaryWriter.Seek((512 * 2) + 0 * (1 + 4 + 4 + 4) + 8 + 4 + 4, SeekOrigin.Begin);
					binaryWriter.Write(BitConverter.GetBytes((UInt32)driveGeometry.BytesPerSector), 0, 4);

					//Write description length
					binaryWriter.Seek((512 * 2) + 0 * (1 + 4 + 4 + 4) + 8 + 4 + 4 + 4, SeekOrigin.Begin);
					// Only one byte of the length is written, the low byte on this little-endian
					// platform; the Description property reads it back at 1044.
					binaryWriter.Write(BitConverter.GetBytes((UInt16)description.Length), 0, 1);

					//Write description
					binaryWriter.Seek((512 * 2) + 0 * (1 + 4 + 4 + 4) + 8 + 4 + 4 + 4 + 1, SeekOrigin.Begin);
					// ASCII gives one byte per character, so description.Length bytes cover
					// exactly the encoded text.
					binaryWriter.Write(Encoding.ASCII.GetBytes(description), 0, description.Length);

					binaryWriter.Close();
					fileStream.Close();
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Read a flash disk file
		/// </summary>
		/// <param name="stream">FileStream</param>
		public void Read(Stream stream)
		{
			// The stream is read for stream.Length bytes, so it must be seekable and positioned at
			// its start, otherwise the read fails.
			BinaryReader binaryReader = null;

			try
			{
				// The old buffer is replaced before reading, so after a failure the object holds a
				// new, partly filled buffer.
				buffer = new Byte[stream.Length];

				binaryReader = new BinaryReader(stream);
				for(int i = 0; i < stream.Length; i++)
					buffer[i] = binaryReader.ReadByte();
			}
			catch
			{
				// Any failure, including a short stream, surfaces as DriveException, and the
				// original exception is not kept.
				throw
					new DriveException("Couldn't read from stream");
			}
			finally
			{
				// Closing the reader also closes the stream passed in, so the caller cannot use
				// that stream afterwards.
				if(binaryReader != null)
					binaryReader.Close();
			}
		}

		/// <summary>
		/// Read a flash disk file
		/// </summary>
		/// <param name="path">Path of the file to be read</param>
		public void Read(string path)
		{
			FileStream fileStream = new FileStream(
				path,
				FileMode.Open,
				FileAccess.Read
			);

			// Read(Stream) closes the file stream. The path is set only when reading succeeded.
			Read(fileStream);
			this.path = path;
		}

		/// <summary>
		/// Find a flash drive wth the same descriptor from a set of paths
		/// </summary>
		/// <param name="paths">Paths where the file should be found</param>
		/// <param name="driveGeometry">DriveGeometry use to compare files</param>
		/// <returns>Found flash disk, otherwise null</returns>
		public static FdiFile Find(
			string[] paths,
			DriveGeometry driveGeometry
		)
		{
			//First check if an image exists
			foreach(string path in paths)
			{
				// Each candidate is read completely before comparing, and the first match in array
				// order wins; an empty array returns null. A file that cannot be read, or is
				// shorter than 1044 bytes, throws and ends the search.
				FdiFile fdi = new FdiFile();
				fdi.Read(path);

				if(HasEqualGeometry(fdi, driveGeometry))
					//Return the matching image
					return fdi;
			}

			//Return if no match could be found
			return null;
		}

		#endregion

		#region Internal private methods

		/// <summary>
		/// Copies memory wth a given data type
		/// </summary>
		/// <param name="source">Source buffer</param>
		/// <param name="destination">Destination buffer</param>
		/// <param name="sourceOffset">Offset where copying is started</param>
		/// <param name="destinationOffset">Offset where copying is pasted</param>
		/// <param name="numBytes">Bytes to be copied</param>
		internal static void MemCopy(byte[] source, byte[] destination, int sourceOffset, int destinationOffset, int numBytes)
		{
			// A range past either end throws IndexOutOfRangeException partway, with the earlier
			// bytes already copied.
			for(int i = 0; i < numBytes; i++)
				destination[destinationOffset + i] = source[sourceOffset + i];
		}
		
		/// <summary>
		/// Sets a 1 byte value
		/// </summary>
		/// <param name="val">Value to be set. 0-255</param>
		/// <param name="bufferOffset">Offset of data</param>
		internal void SetValue1Byte(Int32 val, int bufferOffset)
		{
			// Only the low byte of the little-endian value is copied, which is the whole value
			// within 0-255.
			if(val < 0 || val >= 256)
				throw
					new OverflowException("Must be in range of 0 to 255");

			MemCopy(
				BitConverter.GetBytes((UInt16)val),
				Buffer,
				0,
				bufferOffset,
				1
			);
		}

		/// <summary>
		/// Sets a 2 byte value
		/// </summary>
		/// <param name="val">Value to be set. 0-65535</param>
		/// <param name="bufferOffset">Offset of data</param>
		internal void SetValue2Byte(Int32 val, int bufferOffset)
		{
			if(val < 0 || val > 65535)
				throw
					new OverflowException("Must be in range of 0 to " + (System.UInt16.MaxValue).ToString());

			// Writes two bytes, low byte first on this platform; for example, 0x1234 is stored as
			// 34 12.
			MemCopy(
				BitConverter.GetBytes((UInt16)val),
				Buffer,
				0,
				bufferOffset,
				2
			);
		}

		/// <summary>
		/// Gets a 2 byte value
		/// </summary>
		/// <param name="bufferOffset">Offset of data</param>
		/// <returns>Value</returns>
		internal Int32 GetValue2Byte(int bufferOffset)
		{
			return
				BitConverter.ToUInt16(
				Buffer,
				bufferOffset
				);
		}

		/// <summary>
		/// Reads a string from the buffer
		/// </summary>
		/// <param name="bufferOffset">Offset of buffer</param>
		/// <param name="length">Length of string</param>
		/// <returns>String</returns>
		internal string GetValueString(int bufferOffset, int length)
		{
			string s =
				Encoding.ASCII.GetString(Buffer, bufferOffset, length);

			// Text ends at the first NUL, so zero padding after a shorter string reads back as
			// nothing.
			int i = s.IndexOf("\0");

			if(i == -1)
				return s;
			else
				return s.Substring(0, i);
		}

		/// <summary>
		/// Write a string to the buffer
		/// </summary>
		/// <param name="val">String to be written</param>
		/// <param name="bufferOffset">Offset of buffer</param>
		internal void SetValueString(string val, int bufferOffset)
		{
			// No terminator or padding is written, so bytes after the text keep their old values.
			byte[] b = Encoding.ASCII.GetBytes(val);
			MemCopy(
			b,
			Buffer,
			0,
			bufferOffset,
			b.Length
			);
		}

		/// <summary>
		/// Gets a 1 byte value
		/// </summary>
		/// <param name="bufferOffset">Offset of data</param>
		/// <returns>Value</returns>
		internal Int32 GetValue1Byte(int bufferOffset)
		{
			return
				Buffer[bufferOffset];
		}
		
		#endregion

		#region Atributes

		private byte[] buffer;
		private string path;

		#endregion
	}
}
