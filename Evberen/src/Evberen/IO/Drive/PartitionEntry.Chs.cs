using System;

namespace Evberen.IO.Drive
{
	public partial class PartitionEntry
	{
		/// <summary>
		/// Set the sector by an offset; it fills the low 6 bits and keeps the cylinder bits
		/// </summary>
		/// <param name="offsetChsBuffer">Offset in buffer</param>
		/// <param name="val">Value to be set</param>
		private void SetNumberOfSectors(
			int offsetChsBuffer,
			int val
			)
		{
			if(val < 0 || val >= 64)
				throw
					new OverflowException("Must be in range of 0 to 63");

			Buffer[offsetChsBuffer + 1] =
				(byte)((Buffer[offsetChsBuffer + 1] & 0xC0) | val);
		}

		/// <summary>
		/// Set the cylinder by an offset; the upper 2 of its 10 bits go into the sector byte
		/// </summary>
		/// <param name="offsetChsBuffer">Offset in buffer</param>
		/// <param name="val">Value to be set</param>
		private void SetCylinder(
			int offsetChsBuffer,
			int val
			)
		{
			if(val < 0 || val >= 1024)
				throw
					new OverflowException("Must be in range of 0 to 1023");

			Buffer[offsetChsBuffer + 1] =
				(byte)((Buffer[offsetChsBuffer + 1] & 0x3F) | ((val >> 2) & 0xC0));
			Buffer[offsetChsBuffer + 2] =
				(byte)(val & 0xFF);
		}
	}
}
