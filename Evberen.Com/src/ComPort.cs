namespace Evberen.Com
{
    /// <summary>
    /// Serial ports to which the controller can be connected.
    /// </summary>
    public enum ComPort : int
    {
        /// <summary>
        /// The values start at 1 to match the port numbers COM1 to COM8.
        /// </summary>
        ComPort1        = 1,
        ComPort2        = 2,
        ComPort3        = 3,
        ComPort4        = 4,
        ComPort5        = 5,
        ComPort6        = 6,
        ComPort7        = 7,
        ComPort8        = 8
    }
}
