using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// Keeps the DTCs received in DM1 and DM2 messages, one item per address, type, SPN and FMI,
    /// sends DM2/DM3 requests and reports the acknowledgements answering them.
    /// </summary>
    internal class DmMonitor : I_DM_Listener
    {
        private readonly SAE_Items_DM_Collection dmCollectionIn = new SAE_Items_DM_Collection();

        /// <summary>
        /// Requests go out through the SPN listener's PGN request.
        /// </summary>
        private readonly SpnMonitor requests;

        internal DmMonitor(SpnMonitor requests)
        {
            this.requests = requests;
        }

        public event SAE_Item_EventHandler DM_ActivityChange_DTC_In;
        public event J1939_DM_Empty_EventHandler DM_ZeroActiveFaultsMessage;
        public event J1939_AcknowledgeReceivedEventHandler DM2_NACK_Response;
        public event J1939_AcknowledgeReceivedEventHandler DM3_NACK_Response;
        public event J1939_DTC_ItemEventHandler DM_NewDTC_In;
        public event J1939_DTC_ItemEventHandler DM_UpdateDTC_In;

        public SAE_Items_DM_Collection DM_Collection_In
        {
            get { return this.dmCollectionIn; }
        }

        public void Delete_DTC_In(SAE_Item_DTC item)
        {
            this.DM_Collection_In.DeleteItem(item);
        }

        public void DM2_Request(byte destinationAddress = SAE_J1939_Defines.GLOBAL_ADDRESS)
        {
            this.requests.PGN_Request(SAE_J1939_Defines.STANDARD_DM2, destinationAddress);
        }

        public void DM3_Request(byte destinationAddress = SAE_J1939_Defines.GLOBAL_ADDRESS)
        {
            this.requests.PGN_Request(SAE_J1939_Defines.STANDARD_DM3, destinationAddress);
        }

        /// <summary>
        /// A DM1 or DM2 message from sa: lamp bytes 0-1, then 4 bytes per DTC (SPN low, SPN mid,
        /// SPN high in bits 7-5 with FMI in 4-0, OC in bits 6-0). A known DTC is updated, a new one
        /// added; DTCs of sa and this type missing from the message become inactive. A message
        /// without faults is reported as such and adds no DTC.
        /// </summary>
        internal void ProcessMessage(uint pgn, byte sa, byte[] data, long timeStamp)
        {
            if (data == null || data.Length < 2)
            {
                return;
            }
            J1939_DM_MessageTypeEnum type = pgn == SAE_J1939_Defines.STANDARD_DM1 ? J1939_DM_MessageTypeEnum.DM1 : J1939_DM_MessageTypeEnum.DM2;
            List<SAE_Item_DTC> received = new List<SAE_Item_DTC>();
            for (int i = 2; i + 3 < data.Length; i += 4)
            {
                SAE_Item_DTC dtc = new SAE_Item_DTC()
                {
                    SourceAddress = sa,
                    DM_Type = type,
                    SPN_Number = (uint)(data[i] | data[i + 1] << 8 | (data[i + 2] >> 5) << 16),
                    FMI = (byte)(data[i + 2] & 0x1F),
                    Occurence = (uint)(data[i + 3] & 0x7F),
                    Status_Full = new J1939_DM_WholeMessageStatus_Full(data[0], data[1]),
                    IsActive = true,
                    Last_RX = (ulong)timeStamp
                };
                // SPN 0 with FMI 0 and OC 0 is the "no fault" entry.
                if (dtc.SPN_Number != 0 || dtc.FMI != 0 || dtc.Occurence != 0)
                {
                    received.Add(dtc);
                }
            }

            for (int i = 0; i < this.DM_Collection_In.Count; i++)
            {
                SAE_Item_DTC known = this.DM_Collection_In[i] as SAE_Item_DTC;
                if (known != null && known.SourceAddress == sa && known.DM_Type == type && known.IsActive
                    && !received.Exists(x => known.IsDuplicateOf(x)))
                {
                    known.IsActive = false;
                    this.DM_ActivityChange_DTC_In?.Invoke(new SAE_Item_EventArgs { Item = known, TimeStamp = timeStamp });
                }
            }

            if (received.Count == 0)
            {
                this.DM_ZeroActiveFaultsMessage?.Invoke(new J1939_DM_Empty_EventArgs
                {
                    DM_Item = new SAE_Item_DM_Base { SourceAddress = sa, DM_Type = type, Status_Full = new J1939_DM_WholeMessageStatus_Full(data[0], data[1]) },
                    NotEmptyAlready = this.DM_Collection_In.SAE_ItemList.Exists(x => x.SourceAddress == sa)
                });
                return;
            }

            foreach (SAE_Item_DTC dtc in received)
            {
                SAE_Item_DTC known = (SAE_Item_DTC)this.DM_Collection_In.SAE_ItemList.Find(x => x.IsDuplicateOf(dtc));
                if (known == null)
                {
                    this.DM_Collection_In.AddItem(dtc);
                    this.DM_NewDTC_In?.Invoke(new J1939_DTC_ItemEventArgs { dtcItem = dtc });
                    continue;
                }
                known.Occurence = dtc.Occurence;
                known.Status_Full = dtc.Status_Full;
                known.Last_RX = dtc.Last_RX;
                if (!known.IsActive)
                {
                    known.IsActive = true;
                    this.DM_ActivityChange_DTC_In?.Invoke(new SAE_Item_EventArgs { Item = known, TimeStamp = timeStamp });
                }
                this.DM_UpdateDTC_In?.Invoke(new J1939_DTC_ItemEventArgs { dtcItem = known });
            }
        }

        /// <summary>
        /// An acknowledgement from sa (control byte 0, requested PGN in bytes 5-7) about DM2 or
        /// DM3 is reported with its control code.
        /// </summary>
        internal void ProcessAcknowledgement(byte sa, byte[] data)
        {
            if (data == null || data.Length < 8)
            {
                return;
            }
            uint pgn = (uint)(data[5] | data[6] << 8 | data[7] << 16);
            J1939_AcknowledgeReceivedEventArgs e = new J1939_AcknowledgeReceivedEventArgs
            {
                AckType = (J1939_MA_AcknowledgementEnum)data[0],
                RequestedPGN = pgn,
                SourceAddress = sa
            };
            if (pgn == SAE_J1939_Defines.STANDARD_DM2)
            {
                this.DM2_NACK_Response?.Invoke(e);
            }
            else if (pgn == SAE_J1939_Defines.STANDARD_DM3)
            {
                this.DM3_NACK_Response?.Invoke(e);
            }
        }
    }
}
