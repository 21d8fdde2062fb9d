/*
 * Keeps a live view of received J1939 parameters, one PGN item and its SPN items per source
 * address, destination address and PGN number. UpdateSpnValue finds or creates these items, copies
 * in the latest frame bytes and value, works out PGN activity and raises the receive and activity
 * events. TimerClock is set from outside and shared: UpdateSpnValue stamps it into Last_RX, and
 * CheckTimeouts compares against it to mark stale SPNs inactive. Completed transport-protocol
 * messages for PGNs known to the filter are passed on, and PGN_Request sends a request frame
 * through CanMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939.SAE_Interface;

namespace App.Grid
{
    internal class SpnMonitor : I_SPN_Listener
    {
        public event CAN_MessageEventHandler CanMessage;
        public event SAE_Item_EventHandler SPN_Receive;
        public event SAE_Item_EventHandler SPN_ActivityChange;
        public event ResponseEventHandler TransportDataReceived;

        /// <summary>
        /// Must use the same units as the 2000 threshold in CheckTimeouts and should only move
        /// forward, because the unsigned subtraction there wraps when Last_RX is ahead of it.
        /// </summary>
        public ulong TimerClock { get; set; }

        public SAE_Items_PGN_Collection PGN_Collection_In { get; set; } = new SAE_Items_PGN_Collection();
        public SAE_Items_SPN_Collection SPN_Collection_In { get; set; } = new SAE_Items_SPN_Collection();

        /// <summary>
        /// Written into the sender field of every request ID that PGN_Request builds, until
        /// SetSourceAddress replaces it.
        /// </summary>
        internal byte sourceAddress = 0xFE;
        PgnFilter Filter;
        internal TransportProtocolProcessor transportProtocol;
        public Func<SAE_Item_Base, bool> ItemFilter;

        internal SpnMonitor(PgnFilter filter, TransportProtocolProcessor tp)
        {
            Filter = filter;
            transportProtocol = tp;
            // Hooked up at construction, so transport status reports reach TP_Status for as long
            // as the processor raises them.
            transportProtocol.TP_Status += TP_Status;
        }

        /// <summary>
        /// Sets this node's own address; the core calls it when its source address changes.
        /// </summary>
        internal void SetSourceAddress(byte sourceAddress)
        {
            this.sourceAddress = sourceAddress;
        }

        private void TP_Status(J1939_TP_StatusExEventArgs e)
        {
            // A message is forwarded only when the filter returns a description for this PGN and
            // sender; others are dropped silently.
            if (Filter.GetPGN_DescriptionItem_Instance(e.PGN_Number, e.SourceAddress) != null)
            {
                // Intermediate multipacket states are ignored, so the event fires once per
                // message, after the last packet.
                if (e.Status == J1939_TP_MultipacketStateEnum.mpt_endOfMessage)
                {
                    var item = (SAE_Item_Data_Base)transportProtocol.TP_PGN_Collection_In[e.SourceAddress, e.DestinationAddress, e.PGN_Number];
                    if (item != null)
                    {
                        TransportDataReceived?.Invoke(new DataItemEventArgs { TransportDataItem = item });
                    }
                }
            }
        }

        void Raise_SPN_Receive_Event(SAE_Item_EventArgs e)
        {
            SPN_Receive?.Invoke(e);
        }

        void Raise_SPN_ActivityChange_Event(SAE_Item_EventArgs e)
        {
            SPN_ActivityChange?.Invoke(e);
        }

        /// <summary>
        /// Called once per decoded SPN, so for an 8-byte PGN holding three SPNs, one frame leads to
        /// three calls that share the same PGN item.
        /// </summary>
        internal void UpdateSpnValue(PgnDefinition source, Spn information, byte sourceAddress, byte? destinationAddress, long timestamp)
        {
            bool wasActive = false;
            SAE_Item_PGN_Full pgn_item = (SAE_Item_PGN_Full)PGN_Collection_In[sourceAddress, destinationAddress, source.PGN_Number];
            if (pgn_item == null)
            {
                pgn_item = new SAE_Item_PGN_Full()
                {
                    SourceAddress = sourceAddress,
                    DestinationAddress = destinationAddress,
                    Description = source.Description,
                    PGN_Number = source.PGN_Number,
                    Data = new byte[source.DataLength],
                    TimeStamp = timestamp,
                    InternalPGN = source,
                    Properties = new ItemProperties
                    {
                        DataPage = source.DataPage,
                        ExtendedDataPage = source.ExtendedDataPage,
                        GroupExtension = source.GroupExtension,
                        PDUType = source.PDUType,
                        PDU_Format = source.PDU_Format,
                        PDU_Specific = source.PDU_Specific,
                        Priority = source.Priority,
                    }
                };
                pgn_item.Description = source.Description;
                var pgnIndex = PGN_Collection_In.AddItem(pgn_item);
            }
            // The buffer is reused when the lengths match: an 8-byte item and an 8-byte frame get
            // an in-place copy, but a 12-byte frame replaces it with a clone.
            PgnFrame dataInOut = source.InOutData[sourceAddress, destinationAddress];
            if (dataInOut != null)
            {
                if (pgn_item.Data != null)
                {
                    if (pgn_item.Data.Length == dataInOut.DataLength)
                    {
                        dataInOut.Data.CopyTo(pgn_item.Data, 0);
                    }
                    else
                        pgn_item.Data = (byte[])dataInOut.Data.Clone();
                }
                else
                {
                    pgn_item.Data = (byte[])dataInOut.Data.Clone();
                }
            }
            try
            {
                var spn_item = SPN_Collection_In[sourceAddress, destinationAddress, pgn_item.PGN_Number, information.SPN_Number];
                if (spn_item == null)
                {
                    spn_item = new SAE_Item_SPN_Full()
                    {
                        SourceAddress = sourceAddress,
                        DestinationAddress = destinationAddress,
                        TimeStamp = timestamp,
                        SPN_Number = information.SPN_Number,
                        ParentPGN = pgn_item,
                        Slot = information.Slot,
                        PropertiesSPN = information.PropertiesSPN,
                        Description = information.Description,
                    };
                    SPN_Collection_In.AddItem(spn_item);
                }
                else
                    wasActive = !spn_item.IsActive;
                // The same SPN arrives with every frame, so this check keeps the parent's list
                // free of duplicates.
                if (pgn_item.SPNsInside.IndexOf(spn_item) < 0)
                {
                    pgn_item.SPNsInside.Add(spn_item);
                }
                spn_item.Last_RX = TimerClock;
                // Looks up the decoded value stored for this PGN, sender and destination; when
                // none is stored, the value is cleared and IsActive is left as it was.
                ParameterValue staticData = information.ValuesFrom_SA_DA[source.PGN_Number, sourceAddress, destinationAddress];
                if (staticData != null)
                {
                    spn_item.IsActive = staticData.IsActive;
                    // Text slots carry a text value, and all others a numeric one.
                    if (SlotChecker.IsTextSlot(information.Slot))
                        spn_item.Value_String = staticData.Value_String;
                    else
                        spn_item.Value = staticData.Value;
                }
                else
                    spn_item.Value = null;
                // The PGN counts as active when at least one of its SPNs is active, and this is
                // worked out again on every update.
                pgn_item.IsActive = false;
                for (int i = 0; i < pgn_item.SPNsInside.Count; i++)
                {
                    if (pgn_item.SPNsInside[i].IsActive)
                    {
                        pgn_item.IsActive = true;
                        break;
                    }
                }
                // The receive event fires on every successful update, whether or not the value
                // changed.
                Raise_SPN_Receive_Event(new SAE_Item_EventArgs { Item = spn_item, TimeStamp = timestamp });
                if (wasActive && spn_item.IsActive)
                    Raise_SPN_ActivityChange_Event(new SAE_Item_EventArgs { Item = spn_item });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Example: with TimerClock at 5000 and Last_RX at 2500, the gap of 2500 is over 2000, so
        /// an active item is set inactive and one activity event is raised; items that are already
        /// inactive raise nothing again.
        /// </summary>
        public void CheckTimeouts()
        {
            int i = 0;
            while (i < SPN_Collection_In.Count)
            {
                SAE_Item_SPN_Full item = (SAE_Item_SPN_Full)SPN_Collection_In[i];
                if ((TimerClock - item.Last_RX) > 2000)
                {
                    if (item.IsActive)
                    {
                        item.IsActive = false;
                        Raise_SPN_ActivityChange_Event(new SAE_Item_EventArgs { Item = item });
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Removes the SPN from its parent's list, and also drops the parent PGN from the
        /// collection once its last SPN is gone; a PGN that still holds other SPNs stays.
        /// </summary>
        public void Delete_SPN_In(SAE_Item_SPN_Full item)
        {
            if (item.ParentPGN.SPNsInside.IndexOf(item) > -1)
            {
                item.ParentPGN.SPNsInside.Remove(item);
                if (item.ParentPGN.SPNsInside.Count == 0)
                {
                    if (PGN_Collection_In.IndexOf(item.ParentPGN) > -1)
                    {
                        PGN_Collection_In.DeleteItem(item.ParentPGN);
                    }
                }
            }
            if (SPN_Collection_In.IndexOf(item) > -1)
            {
                SPN_Collection_In.DeleteItem(item);
            }
        }

        /// <summary>
        /// The first three payload bytes carry the PGN number lowest byte first and the other five
        /// stay zero, so 0xFECA gives 0xCA, 0xFE, 0x00.
        /// </summary>
        public void PGN_Request(UInt32 pgn_number, byte destinationAddress = 0xFF)
        {
            byte[] data = new byte[8];
            data[0] = (byte)((pgn_number >> 0) & 0xFF);
            data[1] = (byte)((pgn_number >> 8) & 0xFF);
            data[2] = (byte)((pgn_number >> 16) & 0xFF);

            PgnDefinition pgn = Filter.GetPgn(SAE_J1939_Defines.STANDARD_REQUEST);

            // The destination fills the PDU-specific field and this node's address is used as the
            // sender.
            UInt32 pgn_request_id = PgnDefinition.BuildCanId(pgn.Priority, pgn.ExtendedDataPage, pgn.DataPage, pgn.PDU_Format, destinationAddress, sourceAddress);
            // Nothing is transmitted here; the frame only goes out if a subscriber to CanMessage
            // sends it.
            CanMessage?.Invoke(new CAN_MessageEventArgs { ID = pgn_request_id, Data = data });
        }
    }
}
