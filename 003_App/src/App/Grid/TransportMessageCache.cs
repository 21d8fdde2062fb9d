/*
 * Keeps an in-memory list of TransportSession entries, keyed by the PGN, source address and
 * destination address of each entry's TP_Source, and raises events when entries are added or
 * removed. Add first drops an entry with the same key and then appends, so if entries are only
 * inserted through Add, each key holds at most one entry. Two indexers build a small matcher
 * object and return the first matching entry, or null if none matches. The key-based removals use
 * these indexers and then raise MessageRemoved.
 */
namespace App.Grid {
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
        /// Matches on addresses only and ignores the PGN, so when several sessions share the same
        /// address pair, only the first one in list order is removed.
        /// </summary>
        private void RemoveByAddress(byte sourceAddress, byte? destinationAddress) {
            TransportSession item = this[sourceAddress, destinationAddress];
            if (item != null) {
                messages.Remove(item);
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
        /// Unlike the key-based removals, this raises no MessageRemoved event, and a null argument
        /// is ignored.
        /// </summary>
        public void Remove(TransportSession message) {
            if (message != null) {
                messages.Remove(message);
            }
        }
        public void Add(TransportSession message) {
            // Reads message.TP_Source directly, so a null message or a null TP_Source throws here
            // before the list changes.
            TransportSession existing = this[message.TP_Source.PGN_Number, message.TP_Source.SourceAddress, message.TP_Source.DestinationAddress];
            if (existing != null) {
                messages.Remove(existing);
            }
            messages.Add(message);
            OnMessageAdded(new DataEventArgs() { Item = message });
        }
        /// <summary>
        /// A null destinationAddress matches only entries whose destination is also null, because
        /// lifted equality treats null == null as true and null == value as false.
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
