using System;

namespace App.Grid
{
    /// <summary>
    ///  Klasse für die Weitergabe der Ereignisse beim Eintreffen einer Can Message
    /// </summary>
    internal class PgnMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Carrier for one received PGN. All fields are filled through the setters after
        /// construction.
        /// </summary>
        byte _sourceAdd;
        /// <summary>
        /// Null means no destination address. This matches CanFrame.DestinationAddress, which
        /// returns null for PDU format 240 and above.
        /// </summary>
        byte? _destAdd;
        PgnDefinition _pgnReceived;

        public PgnMessageEventArgs()
        {
        }

        /// <summary>
        /// SA des Senders
        /// </summary>
        public byte SourceAddress
        {
            get
            {
                return _sourceAdd;
            }
            set
            {
                _sourceAdd = value;
            }
        }

        /// <summary>
        /// DA des Empfängers
        /// </summary>
        public byte? DestinationAddress
        {
            get 
            {
                return _destAdd;
            }
            set
            {
                _destAdd = value;
            }
        }

        /// <summary>
        /// empfangener PGN
        /// </summary>
        public PgnDefinition ReceivedPGN
        {
            get 
            {
                return _pgnReceived;
            }
            set
            {
                _pgnReceived = value;
            }
        }
    }
}
