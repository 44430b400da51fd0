using System;
using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
  /// <summary>
  /// Count is read straight from offset 8 of the native array.
  /// </summary>
  public class PDParameterList
  {
		#region Public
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
      // Response size is the count plus the native data length plus 6; with 3 entries and 20
      // bytes, that is 29.
      return *(int*) ((byte*)m_pUnmanagedParArray + 8) + (int)Module.zr(m_pUnmanagedParArray) + 6;
    }
		#endregion
    public void __dtor()
    {
      GC.SuppressFinalize(this);
      this.Finalize();
    }
    private unsafe PacDriveParameterArray *m_pUnmanagedParArray;
}
}
