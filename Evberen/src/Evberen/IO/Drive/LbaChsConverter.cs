#region Imports

using System;

#endregion

namespace Evberen.IO.Drive
{
	/// <summary>
	/// Handles conversion between LBA and CHS format
	/// </summary>
	public class LbaChsConverter
	{

		#region Constructor
	
		/// <summary>
		/// Standard constructor
		/// </summary>
		/// <param name="headsPerCylinder">Heads per cylinder</param>
		/// <param name="sectorsPerTrack">Sector per track</param>
		public LbaChsConverter(
			Int32 headsPerCylinder,
			Int32 sectorsPerTrack
		)
		{
			this.headsPerCylinder = headsPerCylinder;
			this.sectorsPerTrack = sectorsPerTrack;
			// Starts at LBA 0, which gives cylinder 0, head 0, sector 1. Zero heads or zero
			// sectors per track make this throw DivideByZeroException.
			LbaToChs();
		}

		/// <summary>
		/// Standard constructor
		/// </summary>
		/// <param name="totalHeads">Total heads</param>
		/// <param name="totalSectors">Total sectors</param>
		/// <param name="totalTracks">Total tracks</param>
		public LbaChsConverter(
			Int32 totalHeads,
			Int32 totalSectors,
			Int32 totalTracks
		)
		{
			headsPerCylinder = totalHeads;
			// Integer division: 1000 sectors over 16 tracks gives 62 and the remainder is dropped.
			// Zero tracks throws DivideByZeroException.
			sectorsPerTrack = totalSectors / totalTracks;
			LbaToChs();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Cylinders
		/// </summary>
		public Int32 Cylinder
		{
			get
			{
				return cylinder;
			}
			set
			{
				cylinder = value;
				// Setting one CHS part recomputes the LBA from the other two parts as they stand.
				ChsToLba();
			}
		}

		/// <summary>
		/// Head
		/// </summary>
		public Int32 Head
		{
			get
			{
				return head;
			}
			set
			{
				head = value;
				ChsToLba();
			}
		}

		/// <summary>
		/// Sector
		/// </summary>
		public Int32 Sector
		{
			get
			{
				return sector;
			}
			set
			{
				sector = value;
				ChsToLba();
			}
		}

		/// <summary>
		/// LogicalBlockAdress
		/// </summary>
		public Int32 LBA
		{
			get
			{
				return lba;
			}
			set
			{
				lba = value;
				LbaToChs();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Convert from logical block adress to CHS
		/// </summary>
		private void LbaToChs()
		{
			// Sectors count from 1, while LBA and heads count from 0. With 16 heads and 63
			// sectors, LBA 2000 is cylinder 1, head 15, sector 48, and ChsToLba turns that back
			// into 2000.
			cylinder = lba / (headsPerCylinder * sectorsPerTrack);
			Int32 temp = lba % (headsPerCylinder * sectorsPerTrack);
			head = temp / sectorsPerTrack;
			sector = temp % sectorsPerTrack + 1;
		}
		
		/// <summary>
		/// Convert from CHS to logical block adress
		/// </summary>
		private void ChsToLba()
		{
			lba = ((cylinder * headsPerCylinder + head) * sectorsPerTrack + sector - 1);
		}	

		#endregion

		#region Private Variables

		private Int32 headsPerCylinder;
		private Int32 sectorsPerTrack;
		
		private int cylinder;
		private int head;
		private int sector;
		private int lba;	

		#endregion

	}
}
