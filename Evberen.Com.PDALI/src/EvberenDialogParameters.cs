/*
 * Gives managed access to a native dialog-parameter block by reading and writing fields at fixed
 * byte offsets from its pointer. Two EvberenGatewayParameters wrappers are built over it, one at
 * offset 0 and one at offset 16, and both get the shared all-devices table pointer. Pointer fields
 * at offsets 32, 36 and 40 are read and written as 32-bit ints. Caption owns a native string
 * buffer that each set frees and replaces.
 */
using System;
using Evberen.Com.PDALI;

namespace Evberen.Com.PDALI
{
  public class EvberenDialogParameters
  {
    public unsafe EvberenDialogParameters (DialogParameters* pdp, DeviceTable *pAllDt)
    {
      this.m_pdp = pdp;
        this.m_pAllDt = pAllDt;
        m_pgpIn = new EvberenGatewayParameters ( m_pAllDt, (GatewayParameters *) m_pdp);
      // The input gateway starts at offset 0 and the output gateway at offset 16; each uses the
      // four 4-byte fields at offsets 0, 4, 8 and 12 of its own start.
      this.m_pgpOut = new EvberenGatewayParameters (m_pAllDt, (GatewayParameters *) ((byte*)m_pdp + 16) );
    }
    public unsafe string Caption {
      set { 
           // Frees the old caption first so each set leaves exactly one buffer; a null value
           // stores 0.
           if( *(int*)((byte*)m_pdp + 40)!=0 )
              Module.delete((void*)*(int*)((byte*)m_pdp + 40));
         if( value!=null  )
         {
          *(int*)((byte*)m_pdp + 40) = (int)Module.@new( (uint)(value.Length + 1) );
          Module.CopyManagedToUnmanagedString( value, (sbyte*)*(int*)((byte*)m_pdp + 40) ,  value.Length+1 );
         }else
            *(int*)((byte*)m_pdp + 40) = 0;

      }
      get {
        return Module.CopyUmmanagedToManagedString( (sbyte*)*(int *) ((byte*)m_pdp + 40));
      }
    }
    public EvberenGatewayParameters pgpIn {
      get {
        return this.m_pgpIn;
      }
      set {
       this.m_pgpIn = value;
      }
    }
    public EvberenGatewayParameters pgpOut {
      get {
        return this.m_pgpOut;
      }
      set {
        this.m_pgpOut = value;
      }
    }
    public unsafe EvberenDeviceTable pdtUser {
      get {
       // A zero field maps to null; otherwise each get builds a new wrapper that shares the same
       // native table.
       if( *(int *) ((byte*)m_pdp + 32)==0)
         return null;

       return new EvberenDeviceTable( (DeviceTable*)*(int *) ((byte*)m_pdp + 32) );
      }
      set {

        *(int *) ((byte*)m_pdp + 32) = (int)value.GetInternalDeviceTable();
      }
    }

    public unsafe EvberenDeviceTable pdtAllDevices {
      get {
      if( m_pAllDt == null)
        return null;
        return new EvberenDeviceTable (m_pAllDt);
      }
      // Replaces the table only if one was already set; a null starting table is never
      // overwritten. Both gateway wrappers then refresh the new table.
      set {
        if( m_pAllDt != null )
        {
          m_pAllDt = value.GetInternalDeviceTable();
          m_pgpIn.SetAllDevices(m_pAllDt);
          m_pgpOut.SetAllDevices(m_pAllDt);
        }
      }
    }
     public unsafe EvberenDeviceDescription pddCurrent {
      get {
       if( *(int *) ((byte*)m_pdp + 36)==0)
         return null;

       return new EvberenDeviceDescription( (DeviceDescription*)*(int *) ((byte*)m_pdp + 36) );
      }
      set {

        *(int *) ((byte*)m_pdp + 36) = (int)value.GetInternalDeviceDescription();
      }
    }
    public void SetDontConnectGateway(int dontconnectgateway)
    {
      // Gives both gateway wrappers the same flag, so both RefreshDeviceTable calls behave alike.
      this.m_pgpIn.SetDontConnectGateway(dontconnectgateway);
      this.m_pgpOut.SetDontConnectGateway(dontconnectgateway);
    }

    public void Init ()
    {
      // Only the output gateway is reset: serial type, no password (which frees any old password
      // buffer), zero data size and no TCP/IP data, then its refresh fills the all-devices table.
      m_pgpOut.Type = (ulong)ECommunicationType.COM_SIO;
      m_pgpOut.Password = null;
      m_pgpOut.DataSize = 0;
      m_pgpOut.GatewayDataTcpIpData = null;
      m_pgpOut.RefreshDeviceTable();
    }
    public void __dtor()
    {
      GC.SuppressFinalize(this);
    }
    private unsafe DialogParameters *m_pdp;
    private unsafe DeviceTable *m_pAllDt;
    private EvberenGatewayParameters m_pgpIn;
    private EvberenGatewayParameters m_pgpOut;
  }
}
