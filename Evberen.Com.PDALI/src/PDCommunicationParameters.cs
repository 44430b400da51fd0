/*
 * Wraps a native communication-parameter object and builds an EvberenDialogParameters from two
 * pointers obtained from it through Module.yr and Module.yq. The connection getters read the
 * current device description from those dialog parameters. They return an empty string as soon as
 * any step yields null. Init hands the don't-init-gateway choice to both gateway wrappers before
 * the dialog parameters reset the output gateway.
 */
using System;
using System.Runtime.InteropServices;

using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
  /// <summary>
  /// Ties a native parameter object to its dialog parameters; the native object belongs to the
  /// layer, so Dispose has nothing to release.
  /// </summary>
  public class PDCommunicationParameters : IDisposable
  {
    public unsafe PDCommunicationParameters (CCommunicationParameters* compars,
     [MarshalAs (UnmanagedType.U1)]
     bool dontinitGateway)
    {
         m_bdontinitGateway = dontinitGateway;
      m_pUnmanaged = compars;
      m_pEvberenDialogParameters = new EvberenDialogParameters ( Module.yr(m_pUnmanaged), Module.yq(m_pUnmanaged) );
    }
    public virtual void Dispose ()
    {
    }
    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool DisplayCommunicationParametersDlg (IntPtr parentHWND)
    {
      long result;
      result = Module.ys(m_pUnmanaged, (HWND__*)parentHWND.ToPointer ());
      // A result of 0 counts as success; any other value gives false.
      return result == 0;
    }

    public string GetConnectionInstaceName ()
    {
      EvberenDeviceDescription pdd = m_pEvberenDialogParameters.pddCurrent;
      if( pdd == null )
         return "";
      return pdd.GetInstanceName();
    }
    public string GetConnectionType ()
    {
      EvberenDeviceDescription pdd = m_pEvberenDialogParameters.pddCurrent;
      if( pdd == null )
         return "";
      return pdd.GetName();
    }
    public string GetCommunicationTarget ()
    {
      EvberenDeviceDescription pdd = m_pEvberenDialogParameters.pddCurrent;
      if( pdd == null )
         return "";

      // Reads parameter 0xA of the current device and returns its value text, with a missing
      // description or parameter giving "".
      EvberenParameterDesc parameterDesc = pdd.GetParameter(0xA);
      if( parameterDesc == null)
        return "";
      EvberenParameter parameter = parameterDesc.GetParameter();
      if( parameter == null )
        return "";
      return parameter.GetValueText();
    }
    public EvberenDialogParameters GetEvberenDialogParameters ()
    {
      return m_pEvberenDialogParameters;
    }
    public void Init()
    {
       // The flag must be set before Init below, because that Init runs the output gateway's
       // refresh, which reads the flag.
       m_pEvberenDialogParameters.SetDontConnectGateway(m_bdontinitGateway==true?1:0);
      m_pEvberenDialogParameters.Init ();
    }
    public void __dtor()
    {
      GC.SuppressFinalize(this);
    }
      private unsafe CCommunicationParameters* m_pUnmanaged;
      private EvberenDialogParameters m_pEvberenDialogParameters;
      private bool m_bdontinitGateway;
  }
}
