/*
 * Owns a native drive parameter that is allocated and initialised with a logical address and size,
 * and freed by __dtor or the finalizer. Size, logical address, validity, timestamp and every typed
 * value are read through Module functions on that pointer. SetUnmanagedParameter copies from
 * another native parameter only when both size and logical address match.
 */
using System;
using System.Runtime.InteropServices;



using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
  public class PDParameter
  {
    public unsafe PDParameter (uint logicalAddress, uint size)
    {
      m_pUnmanagedPara = (PacDriveParameter*)Module.@new((uint)sizeof(PacDriveParameter));
      // Init runs right after allocation, so every getter below sees an initialised parameter.
      m_pUnmanagedPara->Init(logicalAddress, (int)size);
    }
    ~PDParameter ()
    {
      Release();
    }
		#region Public
    public unsafe uint Size {
      set { Module.xt(m_pUnmanagedPara, (int)value); }
      get {
        return (uint) Module.xs(m_pUnmanagedPara);
      }
    }
    public unsafe uint LogicalAddress {
      get {
        return (uint) Module.xu(m_pUnmanagedPara);
      }
    }
    public unsafe IntPtr GetUnmanagedParameter ()
    {
      return new IntPtr ((void *) this.m_pUnmanagedPara);
    }

    public unsafe void SetUnmanagedParameter (IntPtr src)
    {
      PacDriveParameter* pdp = (PacDriveParameter *) src.ToPointer();
      // When either size or logical address differs, nothing is copied; e.g. a source at the same
      // address but of another size is ignored.
      if( (Module.xs(m_pUnmanagedPara)==Module.xs(pdp)) && (Module.xu(m_pUnmanagedPara) == Module.xu(pdp) ) )
        Module.xv(m_pUnmanagedPara,pdp);
    }
    public unsafe void Reset ()
    {
      Module.xw(m_pUnmanagedPara);
    }
    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool IsDataValid ()
    {
      return Module.xx(m_pUnmanagedPara);
    }
    public unsafe uint GetTimestamp ()
    {
      return Module.xy(m_pUnmanagedPara);
    }
    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool GetAsBOOL ()
    {
      return Module.xz(m_pUnmanagedPara);
    }
    public unsafe ushort GetAsWORD ()
    {
      return Module.ya(m_pUnmanagedPara);
    }
    public unsafe uint GetAsDWORD ()
    {
      return Module.yb(m_pUnmanagedPara);
    }
    public unsafe ushort GetAsUSINT ()
    {
      return Module.yc(m_pUnmanagedPara);
    }
    public unsafe ushort GetAsUINT ()
    {
      return Module.yd(m_pUnmanagedPara);
    }
    public unsafe uint GetAsUDINT ()
    {
      return Module.ye(m_pUnmanagedPara);
    }
    public unsafe byte GetAsSINT ()
    {
      return (byte)Module.yf(m_pUnmanagedPara);
    }
    public unsafe short GetAsINT ()
    {
      return Module.yg(m_pUnmanagedPara);
    }
    public unsafe int GetAsDINT ()
    {
      return Module.yh(m_pUnmanagedPara);
    }
    public unsafe float GetAsREAL ()
    {
      return Module.yi(m_pUnmanagedPara);
    }
    public unsafe double GetAsLREAL ()
    {
      return Module.yj(m_pUnmanagedPara);
    }
    /// <summary>
    /// The data up to its first zero byte.
    /// </summary>
    public unsafe string GetAsSTRING ()
    {
      // Converts the native pointer from GetAsSTRING into a managed string.
      return Module.CopyUmmanagedToManagedString(m_pUnmanagedPara->GetAsSTRING());
    }
    public unsafe uint GetAsDT ()
    {
      return (uint)Module.yk(m_pUnmanagedPara);
    }
		#endregion
    public void __dtor()
    {
      GC.SuppressFinalize(this);
      // Finalization is suppressed before Release, so the native parameter is freed once.
      Release();
    }
    private unsafe void Release ()
    {
      m_pUnmanagedPara->Free();
      Module.delete(m_pUnmanagedPara);
    }
		#region Private
		private unsafe PacDriveParameter *m_pUnmanagedPara;
		#endregion
}
}
