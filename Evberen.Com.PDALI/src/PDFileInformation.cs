/*
 * Owns a native file-information record, allocated in the constructor and freed by __dtor or the
 * finalizer. Its fields are read at fixed offsets: a path string pointer at 4, exists and
 * directory flags at 8 and 9, the size at 12, and three 32-bit time values at 16, 20 and 24.
 * SetUnmanagedFileInformation fills the owned record from another native record through Module.ym.
 */
using System;
using System.Runtime.InteropServices;
using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
  public class PDFileInformation
  {
    public unsafe PDFileInformation ()
    {
      m_pUnmanagedFileInformation = (CFileInformation*)Module.@new((uint)sizeof(CFileInformation));
    }
    ~PDFileInformation ()
    {
      Release();
    }
		#region Public
    /// <summary>
    /// The name after the last backslash; a drive such as "ide0:\" is its own name.
    /// </summary>
    public string GetFileName ()
    {
      string name = GetFileNameWithDeviceAndDir();
      // E.g. "ide0:\data\log.txt" gives "log.txt"; a path without any backslash gives LastIndexOf
      // -1, so Substring(0) returns it whole.
      return name.EndsWith(":\\") ? name : name.Substring(name.LastIndexOf('\\') + 1);
    }
    public unsafe IntPtr GetUnmanagedFileInformation ()
    {
      return new IntPtr ((void *) this.m_pUnmanagedFileInformation);
    }

    public unsafe void SetUnmanagedFileInformation (IntPtr src)
    {
      // The source record is only read through Module.ym; this object keeps owning its own record.
      CFileInformation* ccs = (CFileInformation *) src.ToPointer();
      Module.ym(m_pUnmanagedFileInformation, ccs);
    }
    public unsafe string GetFileNameWithDeviceAndDir ()
    {
      // Builds a managed copy of the zero-terminated bytes at the pointer stored at offset 4.
      return new string ((sbyte*) *(int*) ((byte*)m_pUnmanagedFileInformation + 4));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool GetFileExists ()
    {
      return (*(byte*) ((byte*)m_pUnmanagedFileInformation + 8)) != 0;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool GetIsDirectory ()
    {
      return (*(byte*) ((byte*)m_pUnmanagedFileInformation + 9)) != 0;
    }
    public unsafe ulong GetSize ()
    {
      // The 32-bit value widens to ulong without sign extension, so the result is at most
      // uint.MaxValue.
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation + 12);
    }
    public unsafe ulong GetAccessTime ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation + 16);
    }
    public unsafe ulong GetModifyTime ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation + 20);
    }
    public unsafe ulong GetChangeTime ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation + 24);
    }
		#endregion
    public void __dtor()
    {
      GC.SuppressFinalize(this);
      // Finalization is suppressed before Release, so the finalizer cannot free the record again.
      Release();
    }
    private unsafe void Release ()
    {
      m_pUnmanagedFileInformation->Free();
      Module.delete(m_pUnmanagedFileInformation);
    }
      private unsafe CFileInformation* m_pUnmanagedFileInformation;
}
}
