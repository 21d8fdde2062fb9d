/*
 * Keeps a list of outgoing J1939 parameter groups and sends them on the CAN bus, either on demand
 * or periodically as the clock advances. Definitions are looked up from the PGN filter first, then
 * the proprietary list, then the default source, and become items carrying their CAN header
 * properties. Setting CurrentTime runs TransmitDuePgns, which passes each active item whose
 * repetition interval has elapsed to SendPgnItem, but only while PGN_TransmitEnable is set.
 * SendPgnItem hands payloads over eight bytes to the transport protocol processor and puts shorter
 * frames into the send buffer when one exists and has room, otherwise raising CanMessageSent.
 * Items keep the source address they were created with, so a later SetSourceAddress does not
 * change already listed items.
 */
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    using System;
    internal class PgnTransmitter : I_PGN_Transmitter
    {
        /// <summary>
        /// Backing delegate for CanMessageSent; SendPgnItem invokes it only when the send buffer is
        /// absent or full.
        /// </summary>
        private CAN_MessageEventHandler canMessageSent;

        /// <summary>
        /// Clock value set from outside, in whatever unit callers use; it is compared against each
        /// item's Last_TX and repetition rate.
        /// </summary>
        private ulong currentTime;

        /// <summary>
        /// First lookup source for definitions, and the only one Send_PGN uses.
        /// </summary>
        private PgnFilter pgnFilter;

        /// <summary>
        /// The transmit list; GetOrCreateOutItem keys its entries by source address, destination
        /// (null for non destination specific groups) and PGN number.
        /// </summary>
        private readonly SAE_Items_PGN_Collection pgnCollectionOut = new SAE_Items_PGN_Collection();

        private ProprietaryDataList proprietaryDataList;

        private DefaultPgnSource defaultPgnSource;

        /// <summary>
        /// Own address used by the first Add_PGN_Out overload and by Send_PGN; it stays 254 until
        /// SetSourceAddress is called.
        /// </summary>
        internal byte sourceAddress = 254;

        private TransportProtocolProcessor tpProcessor;

        private bool pgnTransmitEnable;

        /// <summary>
        /// Optional outgoing frame queue; when it is null or full, short frames go out through
        /// CanMessageSent instead.
        /// </summary>
        private EventArgsQueue<CAN_MessageEventArgs> circularBufferSendMsg;

        /// <summary>
        /// The processor is stored through the _tp_processor property; the default PGN source is
        /// not set here and stays null until SetDefaultPgnSource.
        /// </summary>
        internal PgnTransmitter(PgnFilter pgnFilter, ProprietaryDataList proprietaryDataList, TransportProtocolProcessor tpProcessor)
        {
            this.pgnFilter = pgnFilter;
            this.proprietaryDataList = proprietaryDataList;
            this._tp_processor = tpProcessor;
        }

        public event CAN_MessageEventHandler CanMessageSent
        {
            add
            {
                // Lock-free subscribe: combine with the current delegate and publish only if no
                // other thread replaced it meanwhile; on a mismatch CompareExchange returns the
                // newer delegate and the loop retries with it.
                CAN_MessageEventHandler current = this.canMessageSent;
                while (true)
                {
                    CAN_MessageEventHandler expected = current;
                    CAN_MessageEventHandler updated = (CAN_MessageEventHandler)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.canMessageSent, updated, expected);
                    if ((object)current == expected)
                        break;
                }
            }
            remove
            {
                // Same compare-and-swap retry as add, removing the handler instead; removing a
                // handler that is not subscribed leaves the delegate unchanged.
                CAN_MessageEventHandler current = this.canMessageSent;
                while (true)
                {
                    CAN_MessageEventHandler expected = current;
                    CAN_MessageEventHandler updated = (CAN_MessageEventHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.canMessageSent, updated, expected);
                    if ((object)current == expected)
                        break;
                }
            }
        }

        public SAE_Items_PGN_Collection PGN_Collection_Out
        {
            get
            {
                return this.pgnCollectionOut;
            }
        }

        public ulong CurrentTime
        {
            get
            {
                return this.currentTime;
            }
            set
            {
                this.currentTime = value;
                // Advancing the clock is what drives periodic sending: every assignment scans the
                // whole transmit list, even when the value did not change.
                this.TransmitDuePgns();
            }
        }

        /// <summary>
        /// SendPgnItem uses this for every payload over eight bytes, so it must be set before such
        /// an item is sent.
        /// </summary>
        internal TransportProtocolProcessor _tp_processor
        {
            get
            {
                return this.tpProcessor;
            }
            set
            {
                this.tpProcessor = value;
            }
        }

        public bool PGN_TransmitEnable
        {
            get
            {
                return this.pgnTransmitEnable;
            }
            set
            {
                this.pgnTransmitEnable = value;
            }
        }

        public EventArgsQueue<CAN_MessageEventArgs> CircularBuffer_SendMsg
        {
            get
            {
                return this.circularBufferSendMsg;
            }
            set
            {
                this.circularBufferSendMsg = value;
            }
        }

        /// <summary>
        /// Replaces the proprietary list consulted as the second lookup step in Add_PGN_Out.
        /// </summary>
        internal void SetPgnFactory(ProprietaryDataList proprietaryDataList)
        {
            this.proprietaryDataList = proprietaryDataList;
        }

        /// <summary>
        /// Third and last lookup step, used only when neither the filter nor the proprietary list
        /// knows the PGN.
        /// </summary>
        internal void SetDefaultPgnSource(DefaultPgnSource defaultPgnSource)
        {
            this.defaultPgnSource = defaultPgnSource;
        }

        /// <summary>
        /// Sets this node's own address; the core calls it when its source address changes.
        /// </summary>
        internal void SetSourceAddress(byte sourceAddress)
        {
            this.sourceAddress = sourceAddress;
        }

        /// <summary>
        /// Replaces bitCount bits of target starting at startBit with value and returns the new
        /// byte; target itself is passed by value.
        /// </summary>
        protected static byte SetBits(byte target, byte value, int startBit, int bitCount)
        {
            int mask = (int)System.Math.Pow(2.0, bitCount) - 1;
            mask <<= startBit;
            // Example: target 0xFF, value 2, startBit 4, bitCount 2 gives mask 0x30, clears target
            // to 0xCF, then adds 0x20 for 0xEF.
            byte oldBits = (byte)(target & mask);
            target -= oldBits;
            // The value is shifted but not masked, so it must fit in bitCount bits to stay inside
            // the field; bits shifted above bit 7 are dropped by the byte assignment.
            value <<= startBit;
            target += value;
            return target;
        }

        /// <summary>
        /// Returns the listed item for this source, destination and PGN, or creates and registers
        /// one; pgnDefinition must not be null, since its Description is read before any check.
        /// </summary>
        private SAE_Item_PGN_Full GetOrCreateOutItem(PgnDefinition pgnDefinition, byte sourceAddress, byte? destinationAddress)
        {
            // For non destination specific groups the destination is dropped from the key, so
            // every destination maps to one shared item.
            SAE_Item_PGN_Full item = (SAE_Item_PGN_Full)this.PGN_Collection_Out[sourceAddress, pgnDefinition.Description.IsNotDestinationSpecific ? null : destinationAddress, pgnDefinition.PGN_Number];
            if (item == null)
            {
                item = new SAE_Item_PGN_Full()
                {
                    SourceAddress = sourceAddress,
                    DestinationAddress = (pgnDefinition.Description.IsNotDestinationSpecific ? null : destinationAddress),
                    Description = pgnDefinition.Description,
                    PGN_Number = pgnDefinition.PGN_Number,
                    InternalPGN = pgnDefinition,
                    Data = new byte[pgnDefinition.DataLength],
                    Properties = new ItemProperties()
                    {
                        DataPage = pgnDefinition.DataPage,
                        ExtendedDataPage = pgnDefinition.ExtendedDataPage,
                        GroupExtension = pgnDefinition.GroupExtension,
                        PDUType = pgnDefinition.PDUType,
                        PDU_Format = pgnDefinition.PDU_Format,
                        PDU_Specific = pgnDefinition.PDU_Specific,
                        Priority = pgnDefinition.Priority
                    }
                };
                // New items start with every data byte set to 0xFF until the caller writes real
                // values.
                for (int i = 0; i < pgnDefinition.DataLength; i++)
                {
                    item.Data[i] = 255;
                }
                this.PGN_Collection_Out.AddItem(item);
            }
            return item;
        }

        public SAE_Item_PGN_Full Add_PGN_Out(uint pgn_number, byte? da, uint customRepRate, byte priority)
        {
            // Lookup order is PGN filter, then the proprietary list for this node's source
            // address, then the default source; the first non-null result wins.
            PgnDefinition pgnDefinition = this.pgnFilter.GetPgn(pgn_number);
            if (pgnDefinition == null && this.proprietaryDataList != null)
            {
                pgnDefinition = this.proprietaryDataList.FindPgn(pgn_number, this.sourceAddress, false);
            }
            if (pgnDefinition == null && this.defaultPgnSource != null)
            {
                pgnDefinition = this.defaultPgnSource.GetPgn(pgn_number);
            }
            // For PGN 65534 priority 7 is written into the definition object the lookup returned,
            // so items built from that object afterwards also get it.
            if (pgn_number == 65534u && pgnDefinition != null)
            {
                pgnDefinition.Priority = 7;
            }
            SAE_Item_PGN_Full item = this.GetOrCreateOutItem(pgnDefinition, this.sourceAddress, da);
            // Only a missing Description or Properties is filled in; an item that already has both
            // keeps its own header settings.
            if (item.Description == null || item.Properties == null)
            {
                item.Description = pgnDefinition.Description;
                item.Properties = new ItemProperties()
                {
                    DataPage = pgnDefinition.DataPage,
                    ExtendedDataPage = pgnDefinition.ExtendedDataPage,
                    GroupExtension = pgnDefinition.GroupExtension,
                    PDUType = pgnDefinition.PDUType,
                    PDU_Format = pgnDefinition.PDU_Format,
                    PDU_Specific = pgnDefinition.PDU_Specific,
                    Priority = pgnDefinition.Priority
                };
            }
            return item;
        }

        /// <summary>
        /// Same as the overload above, but the item key and the proprietary lookup use the given sa
        /// instead of this node's address.
        /// </summary>
        public SAE_Item_PGN_Full Add_PGN_Out(uint pgn_number, byte sa, byte? da, uint customRepRate, byte priority)
        {
            SAE_Item_PGN_Full item = null;
            PgnDefinition pgnDefinition = this.pgnFilter.GetPgn(pgn_number);
            if (pgnDefinition == null && this.proprietaryDataList != null)
            {
                pgnDefinition = this.proprietaryDataList.FindPgn(pgn_number, sa, false);
            }
            if (pgnDefinition == null && this.defaultPgnSource != null)
            {
                pgnDefinition = this.defaultPgnSource.GetPgn(pgn_number);
            }
            if (pgn_number == 65534u && pgnDefinition != null)
            {
                pgnDefinition.Priority = 7;
            }
            item = this.GetOrCreateOutItem(pgnDefinition, sa, da);
            if (item.Description == null || item.Properties == null)
            {
                item.Description = pgnDefinition.Description;
                item.Properties = new ItemProperties()
                {
                    DataPage = pgnDefinition.DataPage,
                    ExtendedDataPage = pgnDefinition.ExtendedDataPage,
                    GroupExtension = pgnDefinition.GroupExtension,
                    PDUType = pgnDefinition.PDUType,
                    PDU_Format = pgnDefinition.PDU_Format,
                    PDU_Specific = pgnDefinition.PDU_Specific,
                    Priority = pgnDefinition.Priority
                };
            }
            return item;
        }

        /// <summary>
        /// Registers a caller-built item, returning -1 for null and otherwise whatever AddItem
        /// returns.
        /// </summary>
        public int Add_PGN_Out(SAE_Item_PGN_Full w_pgn_out)
        {
            if (w_pgn_out == null)
            {
                return -1;
            }
            // Header data is resolved only when Description or Properties is missing; a fully
            // described item is added unchanged.
            if (w_pgn_out.Description == null || w_pgn_out.Properties == null)
            {
                PgnDefinition pgnDefinition = this.pgnFilter.GetPgn(w_pgn_out.PGN_Number);
                if (pgnDefinition == null && this.proprietaryDataList != null)
                {
                    pgnDefinition = this.proprietaryDataList.FindPgn(w_pgn_out.PGN_Number, w_pgn_out.SourceAddress, false);
                }
                if (pgnDefinition == null && this.defaultPgnSource != null)
                {
                    pgnDefinition = this.defaultPgnSource.GetPgn(w_pgn_out.PGN_Number);
                }
                if (w_pgn_out.PGN_Number == 65534u && pgnDefinition != null)
                {
                    pgnDefinition.Priority = 7;
                }
                w_pgn_out.Description = pgnDefinition.Description;
                // A CustomRepRate of -1 means no custom rate and is replaced by the definition's
                // transmission rate.
                if (w_pgn_out.CustomRepRate == -1)
                {
                    w_pgn_out.CustomRepRate = w_pgn_out.Description.TransmissionRate;
                }
                // A CustomPriority above -1 overrides the definition's priority, cast to byte.
                w_pgn_out.Properties = new ItemProperties()
                {
                    DataPage = pgnDefinition.DataPage,
                    ExtendedDataPage = pgnDefinition.ExtendedDataPage,
                    GroupExtension = pgnDefinition.GroupExtension,
                    PDUType = pgnDefinition.PDUType,
                    PDU_Format = pgnDefinition.PDU_Format,
                    PDU_Specific = pgnDefinition.PDU_Specific,
                    Priority = w_pgn_out.CustomPriority > -1 ? (byte)w_pgn_out.CustomPriority : pgnDefinition.Priority
                };
            }
            return this.PGN_Collection_Out.AddItem(w_pgn_out);
        }

        /// <summary>
        /// Removes the item only if the collection contains it, so deleting an unknown item does
        /// nothing.
        /// </summary>
        public void Delete_PGN_Out(SAE_Item_PGN_Full item)
        {
            if (this.PGN_Collection_Out.IndexOf(item) > -1)
            {
                this.PGN_Collection_Out.DeleteItem(item);
            }
        }

        /// <summary>
        /// With fromList false, a one-off item carrying this node's address and the given data is
        /// sent without being added to the list; with fromList true, a listed item is sent with its
        /// stored data.
        /// </summary>
        public void Send_PGN(uint pgn_number, byte[] data, byte? destination_address, bool fromList, bool onRequest)
        {
            // Unlike Add_PGN_Out, only the PGN filter is consulted here.
            PgnDefinition pgnDefinition = this.pgnFilter.GetPgn(pgn_number);
            if (!fromList)
            {
                SAE_Item_PGN_Full item = new SAE_Item_PGN_Full()
                {
                    SourceAddress = this.sourceAddress,
                    DestinationAddress = destination_address,
                    Description = pgnDefinition.Description,
                    PGN_Number = pgnDefinition.PGN_Number,
                    Data = new byte[pgnDefinition.DataLength],
                    Properties = new ItemProperties()
                    {
                        DataPage = pgnDefinition.DataPage,
                        ExtendedDataPage = pgnDefinition.ExtendedDataPage,
                        GroupExtension = pgnDefinition.GroupExtension,
                        PDUType = pgnDefinition.PDUType,
                        PDU_Format = pgnDefinition.PDU_Format,
                        PDU_Specific = pgnDefinition.PDU_Specific,
                        Priority = pgnDefinition.Priority
                    }
                };
                // Null data sends nothing on the one-off path.
                if (data != null)
                {
                    item.SetData(data);
                    this.SendPgnItem(item);
                }
            }
            else
            {
                // Sends only the first listed item with this PGN number, whatever its source,
                // destination, IsActive flag or due time; data and destination_address are not
                // used on this path.
                for (int i = 0; i < this.PGN_Collection_Out.Count; i++)
                {
                    SAE_Item_PGN_Full item = (SAE_Item_PGN_Full)this.PGN_Collection_Out[i];
                    if (item.PGN_Number != pgn_number)
                    {
                        continue;
                    }
                    this.SendPgnItem(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Sends one item through one of three paths and stamps Last_TX with the current time in
        /// every case, which restarts its repetition interval.
        /// </summary>
        internal void SendPgnItem(SAE_Item_PGN_Full item)
        {
            // Formats below 240 are destination specific, so PDU_Specific carries the destination;
            // a null DestinationAddress goes to 255, the global address.
            if (item.Properties.PDU_Format < 240)
            {
                ItemProperties properties = item.Properties;
                byte? destinationAddress = item.DestinationAddress;
                // This writes into item.Properties itself, so the stored header keeps the last
                // destination used.
                properties.PDU_Specific = destinationAddress.GetValueOrDefault(255);
            }
            // The identifier is built from priority, both data page bits, PDU format, PDU specific
            // and the source address; only the single-frame paths below use it.
            uint arbAddress = PgnDefinition.BuildCanId(item.Properties.Priority, item.Properties.ExtendedDataPage, item.Properties.DataPage, item.Properties.PDU_Format, item.Properties.PDU_Specific, item.SourceAddress);
            // Payloads longer than one CAN frame's eight bytes go to the transport protocol
            // processor instead of the send buffer or the event.
            if (item.DataLength > 8)
            {
                byte? destinationAddress = item.DestinationAddress;
                // Null, 254 or the global 255 destination uses broadcast (BAM). Any other
                // destination opens an RTS/CTS session.
                J1939_TP_TypeOfTransportEnum typeOfTransport = ((!destinationAddress.HasValue || destinationAddress.GetValueOrDefault() >= 254) ? J1939_TP_TypeOfTransportEnum.BAM_SEND : J1939_TP_TypeOfTransportEnum.RTS_SEND);
                // The transfer runs on a copy: its end marks that copy inactive, not the item,
                // whose IsActive is the user's transmit switch.
                this._tp_processor.Request_For_TP_StartSend(new J1939_TP_RequestForTPSendEventArgs
                {
                    TransportDataItem = new SAE_Item_Data_Base { SourceAddress = item.SourceAddress, DestinationAddress = item.DestinationAddress, PGN_Number = item.PGN_Number, Data = item.Data },
                    TypeTP = typeOfTransport
                });
            }
            else if (this.CircularBuffer_SendMsg != null && !this.CircularBuffer_SendMsg.IsFull)
            {
                // The buffer is preferred; the event below fires only when there is no buffer or
                // it is full, so a full buffer does not hold the frame back.
                this.CircularBuffer_SendMsg.Enqueue(new CAN_MessageEventArgs
                {
                    ID = arbAddress,
                    Data = item.Data
                });
            } else
            {
                // With no subscribers the frame is not sent anywhere, yet Last_TX is still updated
                // below.
                this.canMessageSent?.Invoke(new CAN_MessageEventArgs
                {
                    ID = arbAddress,
                    Data = item.Data
                });
            }
            // Also stamped for transport protocol sends, where the transfer has only been
            // requested at this point.
            item.Last_TX = this.CurrentTime;
        }

        /// <summary>
        /// Runs on every CurrentTime assignment and sends each listed full item that is active, has
        /// a positive rate and whose interval has passed.
        /// </summary>
        public void TransmitDuePgns()
        {
            // PGN_TransmitEnable starts false, so nothing is sent periodically until it is set.
            if (!pgnTransmitEnable)
            {
                return;
            }
            for (int i = 0; i < this.PGN_Collection_Out.Count; i++)
            {
                SAE_Item_PGN_Full item = this.PGN_Collection_Out[i] as SAE_Item_PGN_Full;
                if (item != null)
                {
                    // A CustomRepRate above -1 overrides the description's rate; a rate of 0 or
                    // below turns periodic sending off for the item.
                    int transmissionRate = ((item.CustomRepRate > -1) ? item.CustomRepRate : item.Description.TransmissionRate);
                    // The elapsed time must exceed the rate: with rate 100 and Last_TX 1000,
                    // CurrentTime 1100 does not send and 1101 does; if CurrentTime is below
                    // Last_TX the unsigned difference wraps to a huge value and the item is sent.
                    if (this.CurrentTime - item.Last_TX > (ulong)transmissionRate && transmissionRate > 0 && item.IsActive)
                    {
                        this.SendPgnItem(item);
                    }
                }
            }
        }

        public void Clear_PGNs_Out()
        {
            // Empties the transmit list, so periodic sending stops until items are added again.
            this.PGN_Collection_Out.ClearItems();
        }
    }
}
