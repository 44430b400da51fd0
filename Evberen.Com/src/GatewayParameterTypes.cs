namespace Evberen.Com
{
    /// <summary>
    /// Possible gateway-connection types.
    /// </summary>
    public enum GatewayParameterTypes
    {
        /// <summary>
        /// The order gives the values 0 to 4; inserting a member shifts every later value.
        /// </summary>
        GC_VOID,
        GC_TCPIP,
        GC_PIPE,
        GC_COM_DCOM,
        GC_SHAREDMEM
    };
}
