/*
 * Reads and writes a native gateway-parameter block with the type at offset 0, the data size at 4,
 * a TCP/IP data pointer at 8 and a password pointer at 12. RefreshDeviceTable empties the shared
 * all-devices table and connects to the gateway unless the don't-connect flag is set. It then
 * fetches the device table and disconnects. EvberenDialogParameters supplies that table and flag
 * through SetAllDevices and SetDontConnectGateway.
 */
using System;
using System.Runtime.InteropServices;
using Evberen.Com.PDALI;



namespace Evberen.Com.PDALI
{
  public class EvberenGatewayParameters
  {
    public unsafe EvberenGatewayParameters (DeviceTable* pdtAllDevices, GatewayParameters* pgp)
    {
      this.m_pdtAllDevices = pdtAllDevices;
      this.m_pgp = pgp;
      this.m_pData = null;
    }
    public unsafe ulong Type {
      get {
        return (uint) *(int*) (m_pgp + 0);
      }
      set {
        *(uint*) (m_pgp + 0) = (uint) value;
      }
    }
    public unsafe ulong DataSize {
      get {
        return (uint) *(int*) ((byte*)m_pgp + 4);
      }
      set {
        *(uint*) ((byte*)m_pgp + 4) = (uint) value;
      }
    }
    public unsafe string Password {
      set {
        // Owns the password buffer: it frees the previous one, then allocates Length + 1 bytes and
        // copies; null stores 0, which the getter turns back into null.
        if( *(int*)((byte*)m_pgp + 12)!=0 )
        {
           Module.delete( (void*)*(int*)((byte*)m_pgp + 12) );
        }

        if( value != null )
        {
          *(int*)((byte*)m_pgp + 12) = (int)Module.@new((uint)(value.Length + 1));
          Module.CopyManagedToUnmanagedString( value, (sbyte*)*(int*)((byte*)m_pgp + 12),  value.Length+1 );
        }
        else
        {
          *(int*)((byte*)m_pgp + 12) = 0;       
        }
      }
      get {
        if(*(int*)((byte*)m_pgp + 12)==0)
          return null;
        return Module.CopyUmmanagedToManagedString((sbyte*)*(int*)((byte*)m_pgp + 12));
      }
    }
    public unsafe GatewayParameters* GetInternalGatewayParameters ()
    {
       return this.m_pgp;
    }
    public unsafe EvberenGatewayDataTcpIp GatewayDataTcpIpData {
      set {
        // Stores only the record's pointer, so the EvberenGatewayDataTcpIp's native record must
        // stay allocated while this block refers to it.
        if (value != null)
          *(int*) ((byte*)m_pgp + 8) = (int)value. GetInternalGatewayDataTcpIpData();
        else
          *(int*) ((byte*)m_pgp + 8) = 0;
      }
      get {
        // Returns a wrapper only when the type is COM_TCPIP and the pointer is non-zero; for any
        // other type the result is null even if a pointer is stored.
        if( *(int*)(m_pgp + 0)==(int)ECommunicationType.COM_TCPIP && *(int*)((byte*)m_pgp + 8) != 0)
           return new EvberenGatewayDataTcpIp((GatewayDataTcpIp*) *(int*) ((byte*)m_pgp + 8));
        else
           return null;
      }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool RefreshDeviceTable ()
    {
      if (m_pdtAllDevices == null)
        return false;
      // Removes entries from the highest index down to 0; e.g. with 3 entries it removes 2, 1, 0,
      // and with none the loop is skipped.
      int devices = (int)Module.xj(m_pdtAllDevices) - 1;
      if (devices >= 0)
      {
        do
          Module.xh(m_pdtAllDevices, (uint)devices--);
        while (devices >= 0);
      }
      bool bUseConnectEx = false;
      // With the don't-connect flag set, the first connect is skipped and counts as success.
      if( m_dontconnectgateway == false )
        bUseConnectEx = Module.GClientConnectGatewayEx (m_pgp) != 0;
      else
        bUseConnectEx = true;
      if (bUseConnectEx == false)
        return false;
      bool bGateWayConnected = false;
        // A zero result means no table was obtained; the code then connects, records that it did
        // so, and retries the fetch once.
        int deviceTableResult = Module.GClientGetDeviceTable (m_pdtAllDevices);
        if( deviceTableResult == 0 )
        {
          if( Module.GClientConnectGatewayEx( m_pgp ) == 0)
            return false;
          bGateWayConnected = true;
          if( Module.GClientGetDeviceTable (m_pdtAllDevices) == 0 )
            return false;
        }
        // Disconnects if it connected up front (flag clear) or during the retry; a failed
        // disconnect makes the refresh return false even after the table was filled.
        if( ( m_dontconnectgateway == false )  || ( bGateWayConnected == true ))
        {
           if( Module.GClientDisconnectGateway() == 0)
             return false;
        }
      return true;
    }
    /// <summary>
    /// The table that RefreshDeviceTable fills.
    /// </summary>
    internal unsafe void SetAllDevices(DeviceTable* pdtAllDevices)
    {
      m_pdtAllDevices = pdtAllDevices;
    }
    public void SetDontConnectGateway(int dontconnectgateway)
    {
      // Any nonzero value sets the flag, not only 1.
      m_dontconnectgateway = dontconnectgateway==0?false:true;
    }
    public void __dtor()
    {
      GC.SuppressFinalize(this);
    }
    private unsafe GatewayParameters *m_pgp;
    private unsafe DeviceTable *m_pdtAllDevices;
    private object m_pData;
    private bool m_dontconnectgateway;
  }
}
