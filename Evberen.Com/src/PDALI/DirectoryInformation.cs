/*
 * Keeps an ordered list of file-information entries, with indexed access, add, remove and clear,
 * plus a mask string that is only stored and is never applied to the list here.
 */
using System;
using System.Collections;

namespace Evberen.Com.PDALI 
{
	using Evberen.Com;

	public class DirectoryInformation : IDirectoryInformation
	{
		private string mask;
		private ArrayList fileInfos = new ArrayList();

		public DirectoryInformation()
		{}

		public int Count
		{
			get { return fileInfos.Count; }
		}

		[System.CLSCompliant(false)]
		public void Add( IFileInformation fileInfo )
		{ 
			fileInfos.Add( fileInfo ); 
		}

		[System.CLSCompliant(false)]
		public IFileInformation this[int index]
		{
			// Items enter only through Add and this setter, both typed IFileInformation, so the
			// cast cannot fail. An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			get { return (IFileInformation)fileInfos[index]; }
			set { fileInfos[index] = value; }
		}

		public void RemoveAt( int index )
		{
			fileInfos.RemoveAt( index );
		}

		[System.CLSCompliant(false)]
		public void Remove( IFileInformation fileInfo )
		{ 
			// Removes only the first equal entry, and does nothing when the entry is absent.
			fileInfos.Remove( fileInfo ); 
		}

		public void Clear()
		{
			fileInfos.Clear();
		}


		public string Mask
		{
			get { return mask; }
			set	{ mask = value; }
		}
	}
}
