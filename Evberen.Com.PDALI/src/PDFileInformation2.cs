/*
 * Owns a native extended file-information record, allocated in the constructor and freed by __dtor
 * or the finalizer. Its fields are read at fixed offsets: a path string pointer at 4, a flags byte
 * at 8, the size at 12, creation, access and modify times at 16, 20 and 24, and attributes at 28.
 * SetUnmanagedFileInformation2 fills the owned record from another one through Module.yo.
 */
using System;
using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
  public class PDFileInformation2
  {
    public unsafe PDFileInformation2 ()
    {
      m_pUnmanagedFileInformation2 = (CFileInformation2*)Module.@new((uint)sizeof(CFileInformation2));
    }
    ~PDFileInformation2 ()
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
      // E.g. "ide0:\data\log.txt" gives "log.txt"; a path without a backslash comes back unchanged
      // because LastIndexOf returns -1.
      return name.EndsWith(":\\") ? name : name.Substring(name.LastIndexOf('\\') + 1);
    }
    public unsafe IntPtr GetUnmanagedFileInformation2 (  )
    {
      return new IntPtr ((void *) this.m_pUnmanagedFileInformation2);
    }

    public unsafe void SetUnmanagedFileInformation2 (IntPtr src)
    {
      CFileInformation2* ccs = (CFileInformation2 *) src.ToPointer();
      Module.yo(m_pUnmanagedFileInformation2, ccs);
    }
    public unsafe string GetFileNameWithDeviceAndDir ()
    {
      return new string ((sbyte*) *(int*) ((byte*)m_pUnmanagedFileInformation2 + 4));
    }
    public unsafe ulong GetFlags ()
    {
      return (ulong) *(sbyte*) ((byte*)m_pUnmanagedFileInformation2 + 8);
    }
    public unsafe ulong GetSize ()
    {
      // Reads an int and casts it to uint, so the result stays in 0 to uint.MaxValue.
      return (uint) *(int*) ((byte*)m_pUnmanagedFileInformation2 + 12);
    }
    public unsafe ulong GetTimeCreation ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation2 + 16);
    }
    public unsafe ulong GetTimeLastAccess ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation2 + 20);
    }
    public unsafe ulong GetTimeLastModitification ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation2 + 24);
    }
    public unsafe ulong GetFileAttributesA ()
    {
      return (uint) *(uint*) ((byte*)m_pUnmanagedFileInformation2 + 28);
    }
		#endregion
    public void __dtor()
    {
      GC.SuppressFinalize(this);
      // Suppressing finalization first keeps the record from being freed twice.
      Release();
    }
    private unsafe void Release ()
    {
      m_pUnmanagedFileInformation2->Free();
      Module.delete(m_pUnmanagedFileInformation2);
    }
      private unsafe CFileInformation2* m_pUnmanagedFileInformation2;
}
}
