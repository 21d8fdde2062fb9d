using System;
using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// Sends this node's DTCs: DM1 on each periodic call while enabled, DM2 when requested, and
    /// clears the previously active DTCs on a DM3 request. Messages go out through the node's
    /// transmitter (over TP when longer than 8 bytes); acknowledgements through the transport
    /// processor.
    /// </summary>
    internal class DmTransmitter : I_DM_Transmitter
    {
        private readonly SAE_Items_DM_Collection dtcCollectionOut = new SAE_Items_DM_Collection();
        private readonly SAE_Items_DM_Collection dmCollectionOut = new SAE_Items_DM_Collection();
        private readonly Ecu ecu;
        private readonly TransportProtocolProcessor tpProcessor;

        internal DmTransmitter(Ecu ecu, TransportProtocolProcessor tpProcessor)
        {
            this.ecu = ecu;
            this.tpProcessor = tpProcessor;
        }

        public event EventHandler OnClearAll_DTC;
        public event EventHandler OnDM2;
        public event EventHandler OnDM3;
        public event TransmittModeChangesEventHandler DM_TransmittModeChanged;

        public bool DM_TransmitEnable { get; set; }
        public bool SendZeroActiveFaultsDM1 { get; set; }
        public bool DM2_Support { get; set; }
        public bool DM3_Support { get; set; }

        /// <summary>
        /// A DM2 longer than 8 bytes goes by RTS/CTS to the requester when set, else by BAM.
        /// </summary>
        public bool DM2_MPT_CM { get; set; }

        public SAE_Items_DM_Collection DTC_Collection_Out
        {
            get { return this.dtcCollectionOut; }
        }

        /// <summary>
        /// The zero-fault messages; their lamps are sent when there is no active DTC.
        /// </summary>
        public SAE_Items_DM_Collection DM_Collection_Out
        {
            get { return this.dmCollectionOut; }
        }

        /// <summary>
        /// A new active DTC of this node; a DTC it already holds with the same type, SPN and FMI is
        /// returned instead.
        /// </summary>
        public SAE_Item_DTC Add_DTC_Out(J1939_DM_MessageTypeEnum type, uint spn_number, byte fmi, uint occurence, J1939_DM_WholeMessageStatus_Full status)
        {
            SAE_Item_DTC item = new SAE_Item_DTC()
            {
                SourceAddress = this.ecu.source_address,
                DM_Type = type,
                SPN_Number = spn_number,
                FMI = fmi,
                Occurence = occurence,
                Status_Full = status ?? new J1939_DM_WholeMessageStatus_Full(0xFF, 0xFF),
                IsActive = true
            };
            SAE_Item_DTC known = (SAE_Item_DTC)this.DTC_Collection_Out.SAE_ItemList.Find(x => x.IsDuplicateOf(item));
            if (known != null)
            {
                return known;
            }
            this.DTC_Collection_Out.AddItem(item);
            return item;
        }

        public void Add_DTC_Out(SAE_Item_DTC item)
        {
            this.DTC_Collection_Out.AddItem(item);
        }

        public void Delete_DTC_Out(SAE_Item_DTC item)
        {
            this.DTC_Collection_Out.DeleteItem(item);
        }

        public void Add_ZeroActiveFaults_DM_Out(J1939_DM_MessageTypeEnum type)
        {
            this.DM_Collection_Out.AddItem(new SAE_Item_DM_Base() { SourceAddress = this.ecu.source_address, DM_Type = type, IsActive = true });
        }

        public void Clear_DTCs_Out()
        {
            this.DTC_Collection_Out.ClearItems();
            this.OnClearAll_DTC?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// DM_TransmittModeChanged is raised only when the mode changes.
        /// </summary>
        public void SetTransmitMode(bool enable)
        {
            if (this.DM_TransmitEnable == enable)
            {
                return;
            }
            this.DM_TransmitEnable = enable;
            this.DM_TransmittModeChanged?.Invoke(new TransmittModeChangesEventArgs
            {
                SourceType = 2,
                SourceAddress = this.ecu.source_address,
                TranmsittMode = enable
            });
        }

        /// <summary>
        /// Sends the DM1 while enabled: the active DM1 DTCs, or with none a zero-fault DM1 when
        /// SendZeroActiveFaultsDM1 is set.
        /// </summary>
        internal void ProcessPeriodic()
        {
            if (this.DM_TransmitEnable)
            {
                this.SendDM(J1939_DM_MessageTypeEnum.DM1, null);
            }
        }

        public void Process_DM2_Request(byte requestor_sa)
        {
            if (!this.DM2_Support)
            {
                this.Acknowledge(J1939_MA_AcknowledgementEnum.NegativeAcknowledgement, SAE_J1939_Defines.STANDARD_DM2, requestor_sa);
                return;
            }
            this.SendDM(J1939_DM_MessageTypeEnum.DM2, this.DM2_MPT_CM ? requestor_sa : (byte?)null);
            this.OnDM2?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the previously active (DM2) DTCs and acknowledges.
        /// </summary>
        public void Process_DM3_Request(byte requestor_sa)
        {
            if (!this.DM3_Support)
            {
                this.Acknowledge(J1939_MA_AcknowledgementEnum.NegativeAcknowledgement, SAE_J1939_Defines.STANDARD_DM3, requestor_sa);
                return;
            }
            this.DTC_Collection_Out.SAE_ItemList.RemoveAll(x => (x as SAE_Item_DTC)?.DM_Type == J1939_DM_MessageTypeEnum.DM2);
            this.Acknowledge(J1939_MA_AcknowledgementEnum.PositiveAcknowledgement, SAE_J1939_Defines.STANDARD_DM3, requestor_sa);
            this.OnDM3?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lamp bytes from the active DTCs of type, then 4 bytes per DTC, padded with 0xFF to 8.
        /// A DM1 without DTCs is sent only with SendZeroActiveFaultsDM1, as one zero DTC.
        /// </summary>
        private void SendDM(J1939_DM_MessageTypeEnum type, byte? destinationAddress)
        {
            SAE_Items_DM_Collection active = new SAE_Items_DM_Collection();
            foreach (SAE_Item_Base item in this.DTC_Collection_Out.SAE_ItemList)
            {
                SAE_Item_DTC dtc = item as SAE_Item_DTC;
                if (dtc != null && dtc.IsActive && dtc.DM_Type == type)
                {
                    active.AddItem(dtc);
                }
            }
            if (active.Count == 0 && type == J1939_DM_MessageTypeEnum.DM1 && !this.SendZeroActiveFaultsDM1)
            {
                return;
            }
            SAE_Items_DM_Collection lamps = active;
            if (active.Count == 0)
            {
                lamps = new SAE_Items_DM_Collection();
                foreach (SAE_Item_Base item in this.DM_Collection_Out.SAE_ItemList)
                {
                    if ((item as SAE_Item_DM_Base)?.DM_Type == type)
                    {
                        lamps.AddItem(item);
                    }
                }
            }
            J1939_DM_WholeMessageStatus_Full status = SAE_Item_DM_Base.BuildWholeMessageStatus(lamps);
            List<byte> data = new List<byte>() { status.Byte_0, status.Byte_1 };
            foreach (SAE_Item_Base item in active.SAE_ItemList)
            {
                SAE_Item_DTC dtc = (SAE_Item_DTC)item;
                data.Add((byte)dtc.SPN_Number);
                data.Add((byte)(dtc.SPN_Number >> 8));
                data.Add((byte)((dtc.SPN_Number >> 16 & 0x07) << 5 | dtc.FMI & 0x1F));
                data.Add((byte)(dtc.Occurence & 0x7F));
            }
            if (active.Count == 0)
            {
                data.AddRange(new byte[4]);
            }
            while (data.Count < 8)
            {
                data.Add(0xFF);
            }
            uint pgn = type == J1939_DM_MessageTypeEnum.DM1 ? SAE_J1939_Defines.STANDARD_DM1 : SAE_J1939_Defines.STANDARD_DM2;
            this.ecu.Send_PGN(pgn, data.ToArray(), destinationAddress, false, false);
        }

        private void Acknowledge(J1939_MA_AcknowledgementEnum acknowledgement, uint pgn, byte requestor_sa)
        {
            this.tpProcessor.SendAcknowledgement(acknowledgement, pgn, 0xFF, this.ecu.source_address, requestor_sa);
        }
    }
}
