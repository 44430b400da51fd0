/*
 * Owns a native parameter array, allocated in the constructor and freed by __dtor or the
 * finalizer. Parameters are appended by logical address and size, and each is then read by index
 * through GetAt on the native array. GetCount reads a 32-bit count at offset 8 of the array
 * object. GetResponseSize adds that count, the result of Module.zr and 6.
 */
using System;
using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
  public class PDParameterList
  {
    public unsafe PDParameterList ()
    {
      m_pUnmanagedParArray = (PacDriveParameterArray*)Module.@new((uint)sizeof(PacDriveParameterArray));
    }
    ~PDParameterList ()
    {
      Release();
    }
		#region Public
    public unsafe void AppendParameter (uint logicalAddress, uint size)
    {
      m_pUnmanagedParArray->Append(logicalAddress, size);
    }
    public unsafe uint GetSize (uint index)
    {
      // Every indexed getter goes through GetAt, so index must lie below GetCount().
      return (uint)Module.xs(m_pUnmanagedParArray->GetAt(index));
    }
    /// <summary>
    /// Copies size bytes of the entry's data to target and the bytes after it.
    /// </summary>
    public unsafe void GetData (uint index, ref byte target, int size)
    {
      // target is pinned so MemoryCopy can write through a pointer; both the entry's data and the
      // caller's buffer starting at target must hold size bytes.
      fixed (byte* t = &target)
        Buffer.MemoryCopy(m_pUnmanagedParArray->GetAt(index)->data, t, size, size);
    }
    public unsafe string GetAsSTRING (uint index)
    {
      return Module.CopyUmmanagedToManagedString(m_pUnmanagedParArray->GetAt(index)->GetAsSTRING());
    }
    public unsafe bool IsDataValid (uint index)
    {
      return Module.xx(m_pUnmanagedParArray->GetAt(index));
    }
    public unsafe uint GetTimestamp (uint index)
    {
      return Module.xy(m_pUnmanagedParArray->GetAt(index));
    }
    public unsafe uint GetLogicalAddress (uint index)
    {
      return (uint)Module.xu(m_pUnmanagedParArray->GetAt(index));
    }
    public unsafe uint GetCount ()
    {
      return (uint) *(int*) ((byte*)m_pUnmanagedParArray + 8);
    }
    public unsafe IntPtr GetUnmanagedParArray ()
    {
      return new IntPtr ((void *) this.m_pUnmanagedParArray);
    }
    public unsafe int GetResponseSize ()
    {
      // E.g. a count of 3 and a Module.zr result of 12 give 3 + 12 + 6 = 21.
      return *(int*) ((byte*)m_pUnmanagedParArray + 8) + (int)Module.zr(m_pUnmanagedParArray) + 6;
    }
		#endregion
    public void __dtor()
    {
      GC.SuppressFinalize(this);
      // Suppressing finalization first keeps the array from being freed a second time by the
      // finalizer.
      Release();
    }
    private unsafe void Release ()
    {
      m_pUnmanagedParArray->Free();
      Module.delete(m_pUnmanagedParArray);
    }
    private unsafe PacDriveParameterArray *m_pUnmanagedParArray;
}
}
