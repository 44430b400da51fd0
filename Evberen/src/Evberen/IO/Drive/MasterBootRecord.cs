#region Imports

using System;
using System.IO;
using System.Reflection;

#endregion

namespace Evberen.IO.Drive
{
	/// <summary>
	/// Handles a MasterBootRecord 
	/// </summary>
	public class MasterBootRecord : Sector
	{

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public MasterBootRecord()
		{
			// A new record starts from the embedded default content, not zeros; anything copied
			// over the buffer afterwards replaces it.
			Stream stream =
			base.GetType().Assembly.GetManifestResourceStream("Evberen.IO.Drive.Resource.MBR_VxWin_32MB.txt");
			this.Read(stream);
			
			partitionEntryCollection = new PartitionEntry[4];

			// The four entries live at 0x1BE (446), 16 bytes each, ending at byte 509.
			RefreshPartitionEntries();
		}

		#endregion
		
		#region Public methods

		/// <summary>
		/// Get partition entry
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>PartitionEntry</returns>
		public PartitionEntry GetPartitionEntry(int index)
		{
			// Entries are reloaded from the buffer on every get. Edits to a returned entry are
			// lost at the next get unless a Set method writes them back first.
			RefreshPartitionEntries();
			return partitionEntryCollection[index];
		}

		/// <summary>
		/// Get active partition entry
		/// </summary>
		/// <returns>PartitionEntry</returns>
		public PartitionEntry GetActivePartitionEntry()
		{
			RefreshPartitionEntries();
			// The first entry flagged 0x80 wins, and the result is null when none is.
			foreach(PartitionEntry partitionEntry in partitionEntryCollection)
				if(partitionEntry.IsActive)
					return partitionEntry;

			return null;
		}

		/// <summary>
		/// Set partition entry
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="partitionEntry">PartitionEntry</param>
		public void SetPartitionEntry(
			int index,
			PartitionEntry partitionEntry
			)
		{
			// The given object itself is stored, and Refresh writes all four entries back into the
			// buffer.
			partitionEntryCollection[index] = partitionEntry;
			Refresh();
		}

		/// <summary>
		/// Set active partition entry
		/// </summary>
		/// <param name="activePartitionEntry">PartitionEntry</param>
		public void SetActivePartitionEntry(
			PartitionEntry activePartitionEntry
			)
		{
			// Uses the entries as last loaded, without reloading. Every slot flagged active is
			// replaced; if none is, only the cached entries are written back.
			for(int i = 0; i < partitionEntryCollection.Length; i++)
				if(partitionEntryCollection[i].IsActive)
					partitionEntryCollection[i] = activePartitionEntry;

			Refresh();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// RefreshPartitionEntries
		/// </summary>
		private void RefreshPartitionEntries()
		{
			for(int i = 0; i < partitionEntryCollection.Length; i++)
			{
				if(partitionEntryCollection[i] == null)
					partitionEntryCollection[i] = new PartitionEntry();

				partitionEntryCollection[i].CopyFromBuffer(
					Buffer,
					0x01BE + i * partitionEntryCollection[i].Size
				);
			}
		}
		
		/// <summary>
		/// Refresh
		/// </summary>
		private void Refresh()
		{
			for(int i = 0; i < partitionEntryCollection.Length; i++)
				partitionEntryCollection[i].CopyToBuffer(
					Buffer,
					0x01BE + i * partitionEntryCollection[i].Size
				);
		}

		#endregion
		#region Overridden methods

		/// <summary>
		/// Returns the string representation
		/// </summary>
		/// <returns>String - Visual representation of master boot record</returns>
		public override string ToString()
		{
			RefreshPartitionEntries();

			string s = "MasterBootRecord\r\n";
			for(int i = 0; i < partitionEntryCollection.Length; i++)
			{
				s += "Partition[" + i + "]:";
				s += partitionEntryCollection[i].ToString();
			}

			return s;
		}

		#endregion

		#region Attributes

		private PartitionEntry[] partitionEntryCollection;

		#endregion
	}
}
