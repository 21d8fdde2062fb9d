/*
 * Holds shared SAE J1939 definitions: an event-argument type carrying a node's source type, source
 * address and transmit mode, plus constants for addresses, parameter group numbers and message
 * text. StopReceive is the only mutable member and is static, so every user shares one value.
 */
namespace Zaltarix.SAE_J1939.SAE_Interface {
    using System;

    /// <summary>
    /// Plain data carrier; each property reads and writes its backing field without checks.
    /// </summary>
    public class TransmittModeChangesEventArgs : EventArgs {
        private int _SourceType;
        private byte _SourceAddress;
        private bool _TransmittMode;

        public int SourceType {
            get {
                return _SourceType;
            }
            set {
                _SourceType = value;
            }
        }

        public byte SourceAddress {
            get {
                return _SourceAddress;
            }
            set {
                _SourceAddress = value;
            }
        }

        public bool TranmsittMode {
            get {
                return _TransmittMode;
            }
            set {
                _TransmittMode = value;
            }
        }
    }

    public class SAE_J1939_Defines {
        /// <summary>
        /// 0xFF is the J1939 broadcast destination; 0xFE is the address a node uses before it has
        /// claimed one.
        /// </summary>
        public const byte GLOBAL_ADDRESS = 0xff;
        public const byte NULL_ADDRESS = 0xfe;
        public static bool StopReceive;

        /// <summary>
        /// These PGNs are below 0xF000 (PDU1), so their low byte is 00 and the destination address
        /// fills that byte of the CAN identifier.
        /// </summary>
        public const uint STANDARD_TRANSPORT_CM = 0xEC00;
        public const uint STANDARD_TRANSPORT_DT = 0xEB00;
        public const uint STANDARD_REQUEST = 0xEA00;
        public const uint STANDARD_REQUEST_2 = 0xC900;
        public const uint STANDARD_ACKNOWLEDGE = 0xE800;


        public const uint STANDARD_SOFT = 0xFEDA;

        public const uint STANDARD_MEMORY_ACCESS_REQUEST = 0xD900;
        public const uint STANDARD_MEMORY_ACCESS_RESPONSE = 0xD800;
        public const uint STANDARD_BINARY_DATA_TRANSFER = 0xD700;
        public const uint STANDARD_DATA_SECURITY = 0xD400;

        public const uint STANDARD_ADDRESS_CLAIM = 0xEE00;

        /// <summary>
        /// These diagnostic PGNs are 0xF000 or above (PDU2), so they carry no destination byte.
        /// </summary>
        public const uint STANDARD_DM1 = 0xfeca;
        public const uint STANDARD_DM2 = 0xfecb;
        public const uint STANDARD_DM3 = 0xfecc;
        public const uint STANDARD_DM4 = 0xfecd;
        public const uint STANDARD_DM5 = 0xfece;
        public const uint STANDARD_DM6 = 0xfecf;
        public const uint STANDARD_DM11 = 0xfed3;

        public const string NOT_CONNECTED = " Control has no J1939 Controller connected.";
        public const string CAPTION = "Zaltarix Control Library";
    }
}
