/*
 * Numbers the communication kinds explicitly, with None as zero, the default for unassigned
 * values.
 */
namespace Evberen.Controls.PLCConnect
{
    public enum CommunicationType
    {
        None = 0,
        TcpIp = 1,
        Com = 2,
        Modem = 3,
        Gateway = 4
    }

}
