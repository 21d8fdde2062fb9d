using System;

namespace App.Grid
{
    /// <summary>
    /// One received TP.CM or TP.DT frame for TransportProtocolProcessor.ProcessMessage.
    /// </summary>
    internal class TransportMessageEventArgs : EventArgs
    {
        /// <summary>
        /// The transport PGN without its PDU specific byte: 60416 (TP.CM) or 60160 (TP.DT).
        /// </summary>
        public uint TransportPGN { get; set; }

        public byte SourceAddress { get; set; }

        /// <summary>
        /// Null when the frame carries no destination.
        /// </summary>
        public byte? DestinationAddress { get; set; }

        public byte[] Data { get; set; }
    }
}
