/*
 * Event arguments that carry memory-access requests and responses between the J1939 code and its
 * handlers. The request-response and PGN arguments report an item and, for the PGN case, its
 * addresses and raw data. The others pass a request to a handler and carry back what the handler
 * fills in: a key and seed, validity, length, error indicator values, a security level or
 * transport data. Any field a handler leaves alone keeps its preset default.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess {
    public class J1939_MA_RQ_R_ItemEventArgs : System.EventArgs {
        public J1939_MA_RQ_R_ItemEventArgs() { }
        public J1939_MA_RequestResponseEnum RQ_R_Type { get; set; }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_RequestResponseBase RQ_R_Item { get; set; }
    }
    /// <summary>
    /// Adds the sender's address and the raw data to the item. DestinationAddress is nullable, so
    /// it can be left unset.
    /// </summary>
    public class J1939_MA_RQ_R_PGN_EventArgs : System.EventArgs {
        public J1939_MA_RQ_R_PGN_EventArgs() { }
        public J1939_MA_RequestResponseEnum RQ_R_Type { get; set; }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_RequestResponseBase RQ_R_Item { get; set; }
        public byte SourceAddress { get; set; }
        public byte? DestinationAddress { get; set; }
        public byte[] Data { get; set; }
    }
    public class J1939_MA_KeyIsValidEventArgs : System.EventArgs {
        public J1939_MA_KeyIsValidEventArgs() { }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_MA_Request Request { get; set; }
        /// <summary>
        /// Key and Length stay -1 unless a handler sets them.
        /// </summary>
        public int Key { get; set; } = -1;
        /// <summary>
        /// A bool starts false, so a request counts as invalid unless a handler sets IsValid.
        /// </summary>
        public bool IsValid { get; set; }
        public int Length { get; set; } = -1;
        /// <summary>
        /// 16777215 is 0xFFFFFF, all 24 low bits set. 255 is 0xFF.
        /// </summary>
        public int Error_EDC { get; set; } = 16777215;
        public int EDCP_Ext { get; set; } = 255;
    }
    public class J1939_MA_GetKeyEventArgs : System.EventArgs {
        public J1939_MA_GetKeyEventArgs() { }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_MA_Request Request { get; set; }
        /// <summary>
        /// 65535 is 0xFFFF. These defaults stay as they are if no handler assigns Key or Seed.
        /// </summary>
        public int Key { get; set; } = 65535;
        public int Seed { get; set; } = 65535;
    }
    public class J1939_MA_Get_EDC_EDCP_EventArgs : System.EventArgs {
        public J1939_MA_Get_EDC_EDCP_EventArgs() { }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_MA_Request Request { get; set; }
        public J1939_MA_ErrorIndicatorPurposeEnum Get_EDC_EDCP_Purpose { get; set; }
        public int Length { get; set; } = -1;
        /// <summary>
        /// Internal, so only this assembly, and the Tests assembly it opens its internals to, can
        /// set it.
        /// </summary>
        internal int DataLength { get; set; }
        public int Error_EDC { get; set; } = 16777215;
        public int EDCP_Ext { get; set; } = 255;
        public int Seed { get; set; } = 65535;
    }
    public class J1939_MA_GetSecurityLevelEventArgs : System.EventArgs {
        public J1939_MA_GetSecurityLevelEventArgs() { }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_MA_Request Request { get; set; }
        /// <summary>
        /// Security stays NotRequired unless a handler picks another level.
        /// </summary>
        public J1939_MA_MemoryAccessSecurityEnum Security { get; set; } = J1939_MA_MemoryAccessSecurityEnum.NotRequired;
        public int Length { get; set; } = -1;
        internal int DataLength { get; set; }
        public int Error_EDC { get; set; } = 16777215;
        public int EDCP_Ext { get; set; } = 255;
        public int Seed { get; set; } = 65535;
    }
    public class J1939_MA_GetTransportDataEventArgs : System.EventArgs {
        public J1939_MA_GetTransportDataEventArgs() { }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_MA_Request Request { get; set; }
        /// <summary>
        /// Neither field has a default, so both stay null until a handler sets them.
        /// </summary>
        public byte[] TransportDataBytes { get; set; }
        public System.Collections.Generic.List<object> TransportDataValues { get; set; }
    }
}
