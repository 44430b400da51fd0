using System;


using Evberen.Com.PDALI;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// Holds a native memory-file pointer that is exposed only as an IntPtr.
	/// </summary>
	public class MemFile
	{
		#region Public
		public unsafe IntPtr GetUnmanagedMemFile ()
		{
			return new IntPtr ((void *) this.m_unmanagedCMemFile);
		}
		#endregion
		public void __dtor()
		{
			GC.SuppressFinalize(this);
			Finalize();
		}
		private unsafe CMemFile *m_unmanagedCMemFile;
	}
}
