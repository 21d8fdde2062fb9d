using System;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// Replays trace items in their order, keeping the time gaps between them: setting CurrentTime
    /// is the tick that sends every item whose gap from the first one has passed since the replay
    /// started. Pauses do not count.
    /// </summary>
    internal class TracePlayer : I_PGN_Player
    {
        private readonly SAE_TraceRecordItem_Collection traceRecordItemCollectionOut = new SAE_TraceRecordItem_Collection();
        private readonly PgnFilter filter;
        private readonly Action<CAN_MessageEventArgs> send;
        private ulong currentTime;
        private ulong startTime;
        private ulong pauseTime;
        private bool playing;
        private bool paused;
        /// <summary>
        /// Index of the next item to send.
        /// </summary>
        private int next;

        internal TracePlayer(PgnFilter filter, Action<CAN_MessageEventArgs> send)
        {
            this.filter = filter;
            this.send = send;
        }

        public event EventHandler ItemSend;

        public SAE_TraceRecordItem_Collection TraceRecordItem_Collection_Out
        {
            get { return this.traceRecordItemCollectionOut; }
        }

        public bool Active { get; set; }

        internal ulong CurrentTime
        {
            get { return this.currentTime; }
            set
            {
                this.currentTime = value;
                this.SendDueItems();
            }
        }

        public void Clear_TraceRecords()
        {
            this.StopReplay();
            this.TraceRecordItem_Collection_Out.ClearItems();
        }

        public SAE_TraceRecordItem Add_TraceItem_Out(uint id, uint pgn_number, byte sa, byte? da, byte[] data, long timeStamp)
        {
            SAE_TraceRecordItem item = new SAE_TraceRecordItem()
            {
                CAN_ID = id,
                PGN_Number = pgn_number,
                SourceAddress = sa,
                DestinationAddress = da,
                Data = (byte[])data.Clone(),
                TimeStamp = timeStamp
            };
            return this.Add_TraceItem_Out(item);
        }

        public SAE_TraceRecordItem Add_TraceItem_Out(SAE_TraceRecordItem item)
        {
            this.TraceRecordItem_Collection_Out.AddItem(item);
            return item;
        }

        /// <summary>
        /// Sends one frame now. The id takes the priority of the PGN's definition (6 without one)
        /// and, for PDU1, the destination (255 when null) as PDU specific.
        /// </summary>
        public void Send_PGN(uint pgn_number, byte source_address, byte? destination_address, byte[] data)
        {
            byte pf = (byte)(pgn_number >> 8);
            byte ps = pf < 240 ? destination_address.GetValueOrDefault(255) : (byte)pgn_number;
            byte priority = this.filter.GetPGN_DescriptionItem_Instance(pgn_number, source_address)?.Priority ?? 6;
            uint id = PgnDefinition.BuildCanId(priority, (byte)(pgn_number >> 17), (byte)(pgn_number >> 16), pf, ps, source_address);
            this.send(new CAN_MessageEventArgs { ID = id, Data = data });
        }

        public void StartReplay()
        {
            this.Rewind();
            this.startTime = this.currentTime;
            this.playing = true;
            this.paused = false;
        }

        public void PauseReplay()
        {
            if (this.playing && !this.paused)
            {
                this.paused = true;
                this.pauseTime = this.currentTime;
            }
        }

        public void ContinueReplay()
        {
            if (this.playing && this.paused)
            {
                this.paused = false;
                this.startTime += this.currentTime - this.pauseTime;
            }
        }

        public void StopReplay()
        {
            this.playing = false;
            this.paused = false;
            this.Rewind();
        }

        private void Rewind()
        {
            this.next = 0;
            for (int i = 0; i < this.TraceRecordItem_Collection_Out.Count; i++)
            {
                ((SAE_TraceRecordItem)this.TraceRecordItem_Collection_Out[i]).WasSent = false;
            }
        }

        /// <summary>
        /// Sends, with their recorded CAN ids, the items now due. Reassembled transport messages
        /// were recorded with their packets, so they are passed over, not sent again.
        /// </summary>
        private void SendDueItems()
        {
            if (!this.Active || !this.playing || this.paused)
            {
                return;
            }
            SAE_TraceRecordItem_Collection items = this.TraceRecordItem_Collection_Out;
            if (this.next >= items.Count)
            {
                this.playing = false;
                return;
            }
            long first = ((SAE_TraceRecordItem)items[0]).TimeStamp;
            ulong elapsed = this.currentTime - this.startTime;
            while (this.next < items.Count)
            {
                SAE_TraceRecordItem item = (SAE_TraceRecordItem)items[this.next];
                if (item.TimeStamp - first > (long)elapsed)
                {
                    break;
                }
                this.next++;
                if (!item.IsAssembled)
                {
                    this.send(new CAN_MessageEventArgs { ID = item.CAN_ID, Data = item.Data });
                }
                item.WasSent = true;
                this.ItemSend?.Invoke(item, EventArgs.Empty);
            }
        }
    }
}
