/*
 * Holds the data of a received acknowledgement: its type, the PGN the other device requested if
 * any, and the source address it came from, each behind a plain get/set property.
 */
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;

namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    public class J1939_AcknowledgeReceivedEventArgs
    {
        private J1939_MA_AcknowledgementEnum ackType;

        private uint requestedPgn;

        private byte sourceAddress;

        public J1939_MA_AcknowledgementEnum AckType { get => ackType; set => ackType = value; }
        /// <summary>
        /// PGN that the other device has requested if any
        /// </summary>
        public uint RequestedPGN { get => requestedPgn; set => requestedPgn = value; }
        public byte SourceAddress { get => sourceAddress; set => sourceAddress = value; }
    }
}
