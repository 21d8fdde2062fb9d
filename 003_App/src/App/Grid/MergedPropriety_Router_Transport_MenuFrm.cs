namespace App.Grid {
    /// <summary>
    /// Sessions are kept in a list and looked up by linear search, so the first matching session
    /// wins.
    /// </summary>
    internal class TransportMessageCache {
        private System.Collections.Generic.List<TransportSession> messages = new System.Collections.Generic.List<TransportSession>();
        public TransportMessageCache() { }
        public event DataEventHandler MessageAdded;
        public event DataEventHandler MessageRemoved;
        private void OnMessageAdded(DataEventArgs e) {
            MessageAdded?.Invoke(e);
        }
        private void OnMessageRemoved(DataEventArgs e) {
            MessageRemoved?.Invoke(e);
        }
        /// <summary>
        /// Removes only the first session with these addresses. Any others with the same addresses
        /// stay in the cache.
        /// </summary>
        private void RemoveByAddress(byte sourceAddress, byte? destinationAddress) {
            TransportSession item = this[sourceAddress, destinationAddress];
            if (item != null) {
                messages.Remove(item);
                // The event is raised after the list has changed, so handlers already see the
                // cache without this session.
                OnMessageRemoved(new DataEventArgs() { Item = item });
            }
        }
        public void RemoveByPgn(uint pgn, byte sourceAddress, byte? destinationAddress) {
            TransportSession item = this[pgn, sourceAddress, destinationAddress];
            if (item != null) {
                messages.Remove(item);
                OnMessageRemoved(new DataEventArgs() { Item = item });
            }
        }
        /// <summary>
        /// Unlike the keyed removals, this raises no MessageRemoved event.
        /// </summary>
        public void Remove(TransportSession message) {
            if (message != null) {
                messages.Remove(message);
            }
        }
        /// <summary>
        /// Replaces any session with the same PGN, source and destination, so each such triple is
        /// held at most once. A null message throws on TP_Source.
        /// </summary>
        public void Add(TransportSession message) {
            TransportSession existing = this[message.TP_Source.PGN_Number, message.TP_Source.SourceAddress, message.TP_Source.DestinationAddress];
            if (existing != null) {
                // Handlers are not told about a replaced session. Only MessageAdded is raised, for
                // the new one.
                messages.Remove(existing);
            }
            messages.Add(message);
            OnMessageAdded(new DataEventArgs() { Item = message });
        }
        /// <summary>
        /// Returns null when nothing matches. A null destination matches only sessions whose
        /// destination is also null, because lifted byte? equality treats null == null as true and
        /// null == value as false.
        /// </summary>
        public TransportSession this[byte sourceAddress, byte? destinationAddress] {
            get {
                AddressMatcher matcher = new AddressMatcher();
                matcher.SourceAddress = sourceAddress;
                matcher.DestinationAddress = destinationAddress;
                return System.Linq.Enumerable.FirstOrDefault(messages, matcher.Matches);
            }
        }
        public TransportSession this[uint pgn, byte sourceAddress, byte? destinationAddress] {
            get {
                PgnAddressMatcher matcher = new PgnAddressMatcher();
                matcher.Pgn = pgn;
                matcher.SourceAddress = sourceAddress;
                matcher.DestinationAddress = destinationAddress;
                return System.Linq.Enumerable.FirstOrDefault(messages, matcher.Matches);
            }
        }
        /// <summary>
        /// Holds the lookup values for the FirstOrDefault predicate.
        /// </summary>
        private sealed class AddressMatcher {
            public byte SourceAddress;
            public byte? DestinationAddress;
            internal bool Matches(TransportSession message) {
                return message.TP_Source.SourceAddress == SourceAddress
                    && message.TP_Source.DestinationAddress == DestinationAddress;
            }
        }
        private sealed class PgnAddressMatcher {
            public uint Pgn;
            public byte SourceAddress;
            public byte? DestinationAddress;
            internal bool Matches(TransportSession message) {
                return message.TP_Source.PGN_Number == Pgn
                    && message.TP_Source.SourceAddress == SourceAddress
                    && message.TP_Source.DestinationAddress == DestinationAddress;
            }
        }
    }
}
namespace Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess {
    public class J1939_MA_RQ_R_ItemEventArgs : System.EventArgs {
        public J1939_MA_RQ_R_ItemEventArgs() { }
        public J1939_MA_RequestResponseEnum RQ_R_Type { get; set; }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_RequestResponseBase RQ_R_Item { get; set; }
    }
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
        internal int DataLength { get; set; }
        public int Error_EDC { get; set; } = 16777215;
        public int EDCP_Ext { get; set; } = 255;
        public int Seed { get; set; } = 65535;
    }
    public class J1939_MA_GetSecurityLevelEventArgs : System.EventArgs {
        public J1939_MA_GetSecurityLevelEventArgs() { }
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_MA_Request Request { get; set; }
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
        public byte[] TransportDataBytes { get; set; }
        public System.Collections.Generic.List<object> TransportDataValues { get; set; }
    }
}
