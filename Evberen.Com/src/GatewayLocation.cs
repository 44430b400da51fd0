namespace Evberen.Com
{
    /// <summary>
    /// If we connect to a remote PD-ALI Gateway-Server or to the local 3S-Gateway.
    /// </summary>
    public enum GatewayLocation
    {
        /// <summary>
        /// This selects whether SetGatewayLocation also needs an IP address for a remote server.
        /// </summary>
        LocalGateway,
        Remotegateway
    }
}
