using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// Records every frame the controller routes, and every message reassembled from transport
    /// packets, as trace items while Active.
    /// </summary>
    internal class TraceRecorder : I_PGN_Tracer
    {
        private readonly SAE_TraceRecordItem_Collection traceRecordItemCollectionIn = new SAE_TraceRecordItem_Collection();
        private readonly PgnFilter filter;

        internal TraceRecorder(PgnFilter filter)
        {
            this.filter = filter;
        }

        public event SAE_Item_EventHandler TraceItem_Receive;

        public SAE_TraceRecordItem_Collection TraceRecordItem_Collection_In
        {
            get { return this.traceRecordItemCollectionIn; }
        }

        public bool Active { get; set; }

        public void Clear_TraceRecords()
        {
            this.TraceRecordItem_Collection_In.ClearItems();
        }

        /// <summary>
        /// Adds one trace item holding a copy of data and raises TraceItem_Receive; nothing while
        /// inactive. isAssembled marks a message reassembled from transport packets.
        /// </summary>
        internal void Record(uint id, uint pgn, byte sa, byte? da, byte[] data, long timeStamp, bool isAssembled)
        {
            if (!this.Active)
            {
                return;
            }
            SAE_TraceRecordItem item = new SAE_TraceRecordItem()
            {
                CAN_ID = id,
                TimeStamp = timeStamp,
                SourceAddress = sa,
                DestinationAddress = da,
                PGN_Number = pgn,
                Data = (byte[])data.Clone(),
                IsAssembled = isAssembled,
                InternalPGN = this.filter.GetPGN_DescriptionItem_Instance(pgn, sa)
            };
            this.TraceRecordItem_Collection_In.AddItem(item);
            this.TraceItem_Receive?.Invoke(new SAE_Item_EventArgs { Item = item, TimeStamp = timeStamp });
        }
    }
}
