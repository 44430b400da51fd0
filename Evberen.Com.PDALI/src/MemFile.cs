/*
 * Owns a native memory-file object, allocated on construction and released by either __dtor or the
 * finalizer. ToByteArray copies length bytes from the native data into a new managed array, and
 * ToString decodes those bytes.
 */
using System;
using System.Text;


using Evberen.Com.PDALI;

namespace Evberen.Com.PDALI
{
	public class MemFile
	{
		public unsafe MemFile()
		{
			m_unmanagedCMemFile = (CMemFile*)Module.@new((uint)sizeof(CMemFile));
		}
		~MemFile()
		{
			Release();
		}
		#region Public
		public unsafe void Reset()
		{
			m_unmanagedCMemFile->Reset();
		}
		public unsafe byte[] ToByteArray()
		{
			// The array takes its size from the native length, so a zero length yields an empty
			// array and no bytes are copied.
			byte[] bytes = new byte[m_unmanagedCMemFile->length];
			fixed (byte* target = bytes)
				Buffer.MemoryCopy(m_unmanagedCMemFile->data, target, bytes.Length, bytes.Length);
			return bytes;
		}
		/// <summary>
		/// The content as text, as the controller's message logger and Sercos config info are read.
		/// </summary>
		public override string ToString()
		{
			// Decodes with Encoding.Default, so the text depends on the process's default
			// encoding.
			return Encoding.Default.GetString(ToByteArray());
		}
		public unsafe IntPtr GetUnmanagedMemFile ()
		{
			return new IntPtr ((void *) this.m_unmanagedCMemFile);
		}
		#endregion
		public void __dtor()
		{
			// Finalization is suppressed before Release, so the finalizer cannot release the same
			// native object a second time.
			GC.SuppressFinalize(this);
			Release();
		}
		private unsafe void Release()
		{
			m_unmanagedCMemFile->Free();
			Module.delete(m_unmanagedCMemFile);
		}
		private unsafe CMemFile *m_unmanagedCMemFile;
	}
}
