using System;
using System.Linq;
using System.Text;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// The transmitter of one source address: the PGN transmitter it derives from, plus the SPN
    /// items whose values are packed into their parent PGNs before each tick and each send. The
    /// SPN transmit switch is the PGN one.
    /// </summary>
    internal class Ecu : PgnTransmitter, I_SPN_Transmitter
    {
        private readonly PgnFilter filter;

        private readonly SAE_Items_SPN_Collection spnCollectionOut = new SAE_Items_SPN_Collection();

        internal Ecu(PgnFilter filter, ProprietaryDataList proprietaryDataList, TransportProtocolProcessor tpProcessor)
            : base(filter, proprietaryDataList, tpProcessor)
        {
            this.filter = filter;
        }

        public event TransmittModeChangesEventHandler SPN_TransmittModeChanged;

        /// <summary>
        /// The address this transmitter sends from.
        /// </summary>
        internal byte source_address
        {
            get { return this.sourceAddress; }
        }

        public SAE_Items_SPN_Collection SPN_Collection_Out
        {
            get { return this.spnCollectionOut; }
        }

        public bool SPN_TransmitEnable
        {
            get { return this.PGN_TransmitEnable; }
            set { this.PGN_TransmitEnable = value; }
        }

        /// <summary>
        /// Switches sending on or off. SPN_TransmittModeChanged is raised only when the mode
        /// changes, since its handlers may call back here.
        /// </summary>
        public void SetTransmitMode(bool enable)
        {
            if (this.PGN_TransmitEnable == enable)
            {
                return;
            }
            this.PGN_TransmitEnable = enable;
            this.SPN_TransmittModeChanged?.Invoke(new TransmittModeChangesEventArgs
            {
                SourceType = 1,
                SourceAddress = this.sourceAddress,
                TranmsittMode = enable
            });
        }

        /// <summary>
        /// The SPN item for spn in pgn, made with its parent PGN item when missing. Null when the
        /// SPN is not defined for this address.
        /// </summary>
        public SAE_Item_SPN_Full Add_SPN_Out(uint spn_number, uint pgn_number, byte? da)
        {
            Spn spn = this.FindSpn(spn_number, this.sourceAddress);
            if (spn == null)
            {
                return null;
            }
            SAE_Item_PGN_Full parent = this.Add_PGN_Out(pgn_number, this.sourceAddress, da, 0, 0);
            SAE_Item_SPN_Full item = this.SPN_Collection_Out[this.sourceAddress, parent.DestinationAddress, pgn_number, spn_number];
            if (item != null)
            {
                return item;
            }
            item = new SAE_Item_SPN_Full()
            {
                SourceAddress = this.sourceAddress,
                DestinationAddress = parent.DestinationAddress,
                SPN_Number = spn_number,
                Slot = spn.Slot,
                PropertiesSPN = spn.PropertiesSPN,
                Description = spn.Description,
                ParentPGN = parent
            };
            parent.SPNsInside.Add(item);
            this.SPN_Collection_Out.AddItem(item);
            return item;
        }

        /// <summary>
        /// Uses the first PGN the SPN is defined in.
        /// </summary>
        public SAE_Item_SPN_Full Add_SPN_Out(uint spn_number, byte? da)
        {
            PgnDefinition parent = this.FindSpn(spn_number, this.sourceAddress)?.ParentPGNs.FirstOrDefault();
            if (parent == null)
            {
                return null;
            }
            return this.Add_SPN_Out(spn_number, parent.PGN_Number, da);
        }

        /// <summary>
        /// Adds an item read from XML: its definition, parent PGN (by PGN_Number_From_XML, else the
        /// SPN's first PGN) and saved value are joined to it. Returns its index, or -1 when it is
        /// null or its PGN is unknown.
        /// </summary>
        public int Add_SPN_Out(SAE_Item_SPN_Full w_spn_out)
        {
            if (w_spn_out == null)
            {
                return -1;
            }
            Spn spn = this.FindSpn(w_spn_out.SPN_Number, w_spn_out.SourceAddress);
            uint? pgn_number = null;
            if (w_spn_out.PGN_Number_From_XML > -1)
            {
                pgn_number = (uint)w_spn_out.PGN_Number_From_XML;
            }
            else if (w_spn_out.ParentPGN != null)
            {
                pgn_number = w_spn_out.ParentPGN.PGN_Number;
            }
            else
            {
                pgn_number = spn?.ParentPGNs.FirstOrDefault()?.PGN_Number;
            }
            if (pgn_number == null)
            {
                return -1;
            }
            if (spn != null)
            {
                w_spn_out.Slot = w_spn_out.Slot ?? spn.Slot;
                w_spn_out.PropertiesSPN = w_spn_out.PropertiesSPN ?? spn.PropertiesSPN;
                w_spn_out.Description = w_spn_out.Description ?? spn.Description;
            }
            SAE_Item_PGN_Full parent = this.Add_PGN_Out(pgn_number.Value, w_spn_out.SourceAddress, w_spn_out.DestinationAddress, 0, 0);
            w_spn_out.DestinationAddress = parent.DestinationAddress;
            w_spn_out.ParentPGN = parent;
            if (parent.SPNsInside.IndexOf(w_spn_out) < 0)
            {
                parent.SPNsInside.Add(w_spn_out);
            }
            // The saved value comes back as text; it becomes the value to send.
            if (!string.IsNullOrEmpty(w_spn_out.Value_XML))
            {
                double value;
                if (SlotChecker.IsTextSlot(w_spn_out.Slot))
                {
                    w_spn_out.Value_String = w_spn_out.Value_XML;
                }
                else if (SAE_Item_Base.ParseDouble(w_spn_out.Value_XML, out value))
                {
                    w_spn_out.Value = value;
                }
            }
            return this.SPN_Collection_Out.AddItem(w_spn_out);
        }

        /// <summary>
        /// Removing the last SPN of a PGN also removes the PGN.
        /// </summary>
        public void Delete_SPN_Out(SAE_Item_SPN_Full item)
        {
            if (item.ParentPGN != null && item.ParentPGN.SPNsInside.Remove(item) && item.ParentPGN.SPNsInside.Count == 0)
            {
                this.Delete_PGN_Out(item.ParentPGN);
            }
            if (this.SPN_Collection_Out.IndexOf(item) > -1)
            {
                this.SPN_Collection_Out.DeleteItem(item);
            }
        }

        public void Clear_SPNs_Out()
        {
            while (this.SPN_Collection_Out.Count > 0)
            {
                this.Delete_SPN_Out((SAE_Item_SPN_Full)this.SPN_Collection_Out[0]);
            }
        }

        /// <summary>
        /// Selects (or deselects) every SPN for sending.
        /// </summary>
        internal void SelectItems(bool selected)
        {
            for (int i = 0; i < this.SPN_Collection_Out.Count; i++)
            {
                this.SPN_Collection_Out[i].IsActive = selected;
            }
        }

        /// <summary>
        /// Sends item now, with its SPN values packed in.
        /// </summary>
        internal void SendPgn(SAE_Item_PGN_Full item, bool fromList, bool onRequest)
        {
            this.PackSpnValues(item);
            this.SendPgnItem(item);
        }

        /// <summary>
        /// Called before each tick: a PGN with SPNs is sent while one of them is active, and each
        /// active SPN's value is written into the PGN's data.
        /// </summary>
        internal void PackSpnValues()
        {
            for (int i = 0; i < this.PGN_Collection_Out.Count; i++)
            {
                SAE_Item_PGN_Full item = this.PGN_Collection_Out[i] as SAE_Item_PGN_Full;
                if (item != null && item.SPNsInside.Count > 0)
                {
                    this.PackSpnValues(item);
                }
            }
        }

        private void PackSpnValues(SAE_Item_PGN_Full item)
        {
            if (item.SPNsInside.Count == 0)
            {
                return;
            }
            item.IsActive = item.CheckActivity();
            foreach (SAE_Item_SPN_Full spn in item.SPNsInside)
            {
                if (spn.IsActive && spn.PropertiesSPN != null)
                {
                    this.WriteValue(item.Data, spn);
                }
            }
        }

        /// <summary>
        /// Writes one SPN value at its position: text as ASCII in Length/8 bytes, a number encoded
        /// by its slot, below 8 bits only into its own bits of the byte. Bytes past the data are
        /// dropped.
        /// </summary>
        private void WriteValue(byte[] data, SAE_Item_SPN_Full spn)
        {
            SpnProperties properties = spn.PropertiesSPN;
            int position = properties.StartPosByte;
            if (data == null || position < 0 || position >= data.Length)
            {
                return;
            }
            if (SlotChecker.IsTextSlot(spn.Slot))
            {
                byte[] text = Encoding.ASCII.GetBytes(spn.Value_String ?? "");
                for (int i = 0; i < text.Length && i < properties.Length / 8 && position + i < data.Length; i++)
                {
                    data[position + i] = text[i];
                }
                return;
            }
            if (!spn.Value.HasValue)
            {
                return;
            }
            byte[] bytes = ItemValueFormatter.EncodeValue(spn.Value.Value, new Spn() { Slot = spn.Slot, PropertiesSPN = properties });
            if (properties.Length < 8)
            {
                data[position] = SetBits(data[position], (byte)(bytes[0] >> properties.StartPosBit), properties.StartPosBit, properties.Length);
                return;
            }
            for (int i = 0; i < bytes.Length && position + i < data.Length; i++)
            {
                data[position + i] = bytes[i];
            }
        }

        /// <summary>
        /// The SPN's definition: the shipped or undocumented one, else the proprietary one for sa.
        /// </summary>
        private Spn FindSpn(uint spn_number, byte sa)
        {
            return this.filter.FindSpn(spn_number) ?? this.filter.Proprietary?.FindSpn(spn_number, sa, false);
        }
    }
}
