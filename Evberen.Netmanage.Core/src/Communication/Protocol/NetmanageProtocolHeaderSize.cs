/*
 * Field sizes of the Netmanage protocol header. The five parts add up to the 30 in
 * NetmanageProtocolHeader: 18 + 4 + 2 + 2 + 4.
 */
using System;

namespace Evberen.Netmanage.Core.Communication.Protocol
{
    internal sealed class NetManageProtocolHeaderSize
    {
        public const int MacAddress = 18;
        public const int Command = 4;
        public const int Version = 2;
        public const int Checksum = 2;
        public const int SizeOfAll = 4;
        public const int NetmanageProtocolHeader = 30; // MacAddress + Command + Version + Checksum + SizeOfAll

        /// <summary>
        /// The private constructor prevents instances; only the constants are used.
        /// </summary>
        private NetManageProtocolHeaderSize()
        {
        }
    }
}
