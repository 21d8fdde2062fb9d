/*
 * Drives PgnTransmitter, TransportProtocolProcessor and SpnMonitor together. The processor is
 * built first and handed to the other two, and every CAN frame any of them raises lands in one
 * list, so tests check IDs and bytes in the order they left. Nothing runs on a clock of its own: a
 * test moves time by setting CurrentTime or TimerClock, and each set runs whatever is due at that
 * moment. That is why many asserts sit just before and just after a rate or timeout boundary.
 * xUnit builds a new instance per test, so the lists start empty and the definitions are loaded
 * fresh each time.
 */
using System.Collections.Generic;
using System.Linq;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Tests
{
    /// <summary>
    /// PgnTransmitter, TransportProtocolProcessor and SpnMonitor wired as J1939Core wires them, on
    /// the shipped definitions. Transfers carry 20 bytes of PGN 0xFECA unless said otherwise.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// The payload bytes are 1 to 20, so each byte of a reassembled message shows where it came
        /// from. Twenty bytes need three 7-byte DT packets.
        /// </summary>
        private static readonly byte[] Message = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();

        private readonly List<CAN_MessageEventArgs> frames = new List<CAN_MessageEventArgs>();
        private readonly List<J1939_TP_StatusExEventArgs> statuses = new List<J1939_TP_StatusExEventArgs>();
        private readonly PgnFilter filter = PgnFilter.LoadDefinitions();
        private readonly TransportProtocolProcessor tp;
        private readonly PgnTransmitter tx;
        private readonly SpnMonitor mon;

        public EngineTests()
        {
            // The transmitter and monitor get this processor, so multi-packet sends and received
            // transfers pass through it.
            tp = new TransportProtocolProcessor(filter);
            tx = new PgnTransmitter(filter, null, tp);
            // The default source lets the transmitter add PGNs the shipped data lacks, such as
            // Proprietary A at 61184.
            tx.SetDefaultPgnSource(new DefaultPgnSource());
            mon = new SpnMonitor(filter, tp);
            tp.CanMessage += frames.Add;
            tx.CanMessageSent += frames.Add;
            mon.CanMessage += frames.Add;
            tp.TP_Status += statuses.Add;
        }

        /// <summary>
        /// A TP.CM frame: the given control bytes, then PGN 0xFECA little-endian.
        /// </summary>
        private static byte[] Cm(params byte[] head) => head.Concat(new byte[] { 0xCA, 0xFE, 0 }).ToArray();

        /// <summary>
        /// RTS header: control 0x10, size 20 as the little-endian pair 20, 0, 3 packets, then a
        /// maximum-packets byte of 0xFF.
        /// </summary>
        private static readonly byte[] Rts = Cm(0x10, 20, 0, 3, 0xFF);

        /// <summary>
        /// DT packet <paramref name="seq"/> of Message, padded with 0xFF.
        /// </summary>
        private static byte[] Dt(int seq)
        {
            // Packet seq carries message bytes from (seq - 1) * 7 onward. For seq 3 that is bytes
            // 14 to 19 (values 15 to 20), only six bytes, so the last data byte stays 0xFF.
            byte[] dt = Enumerable.Repeat((byte)0xFF, 8).ToArray();
            dt[0] = (byte)seq;
            for (int i = 0; i < 7 && (seq - 1) * 7 + i < Message.Length; i++)
                dt[i + 1] = Message[(seq - 1) * 7 + i];
            return dt;
        }

        /// <summary>
        /// Last() throws on an empty list, so use this only after a tick that has raised a status.
        /// </summary>
        private J1939_TP_MultipacketStateEnum LastStatus => statuses.Last().Status;

        #region PgnTransmitter

        [Fact]
        public void Due_pgn_leaves_strictly_after_its_rate_with_its_id_and_ff_payload()
        {
            SAE_Item_PGN_Full item = tx.Add_PGN_Out(61444, null, 0, 0);
            item.IsActive = true;
            item.CustomRepRate = 100;
            // A PGN is due only when more than its rate has passed since Last_TX. 1100 - 1000 =
            // 100 is not enough; 1101 is.
            item.Last_TX = 1000;
            tx.PGN_TransmitEnable = true;

            tx.CurrentTime = 1100;
            Assert.Empty(frames);
            tx.CurrentTime = 1101;
            CAN_MessageEventArgs frame = Assert.Single(frames);
            // 0x0CF004FE reads as priority 3, PGN 0xF004 and source 0xFE, the address used while
            // none has been set. With no data given, the payload is eight 0xFF bytes.
            Assert.Equal(0x0CF004FEu, frame.ID);
            Assert.Equal(Enumerable.Repeat((byte)0xFF, 8), frame.Data);
            // Last_TX moves to the send time, so the next send waits a full rate counted from
            // 1101.
            Assert.Equal(1101UL, item.Last_TX);
        }

        [Fact]
        public void Periodic_send_waits_for_enable_activity_and_a_rate()
        {
            SAE_Item_PGN_Full item = tx.Add_PGN_Out(61444, null, 0, 0);
            item.CustomRepRate = 100;
            // Each step lacks one condition: at 500 transmit is not yet enabled, at 1000 the item
            // is not yet active, and at 1500 the rate is 0.
            tx.CurrentTime = 500;
            tx.PGN_TransmitEnable = true;
            tx.CurrentTime = 1000;
            item.IsActive = true;
            item.CustomRepRate = 0;
            tx.CurrentTime = 1500;
            Assert.Empty(frames);

            // A negative rate does send: with all conditions met, exactly one frame leaves at
            // 2000.
            item.CustomRepRate = -1;
            tx.CurrentTime = 2000;
            Assert.Single(frames);
        }

        [Fact]
        public void Single_frame_goes_to_the_queue_until_full_and_pdu1_without_da_to_global()
        {
            // The queue holds one frame. While a queue is set, the transmitter puts frames there
            // instead of raising CanMessageSent, and only once the queue is full does the event
            // fire.
            EventArgsQueue<CAN_MessageEventArgs> queue = new EventArgsQueue<CAN_MessageEventArgs>(1);
            tx.CircularBuffer_SendMsg = queue;
            tx.Send_PGN(61444, new byte[8], null, false, false);
            Assert.Empty(frames);

            // Proprietary A from the default source: PDU1, stored without a destination.
            tx.Add_PGN_Out(61184, null, 0, 0);
            // The ID reads priority 6, PDU format 0xEF, destination 0xFF and source 0xFE.
            tx.Send_PGN(61184, null, null, true, false);

            // The first send sits in the queue; the second found the queue full and went out
            // through the event.
            Assert.Equal(0x0CF004FEu, queue.Dequeue().ID);
            Assert.Equal(0x18EFFFFEu, Assert.Single(frames).ID);
        }

        [Fact]
        public void Out_item_is_kept_once_per_pair_and_65534_gets_priority_7()
        {
            // EEC1 is PDU2, so the destination 0x21 is dropped when the item is stored. Adding the
            // same PGN and destination again returns the stored item rather than making a second
            // one.
            SAE_Item_PGN_Full eec1 = tx.Add_PGN_Out(61444, (byte?)0x21, 0, 0);
            Assert.Same(eec1, tx.Add_PGN_Out(61444, (byte?)0x21, 0, 0));
            Assert.Null(eec1.DestinationAddress);

            // PGN 65534 comes out with priority 7, and the collection holds just the two items.
            Assert.Equal(7, tx.Add_PGN_Out(65534, null, 0, 0).Properties.Priority);
            Assert.Equal(2, tx.PGN_Collection_Out.Count);
        }

        [Theory]
        [InlineData(255, 0x1CECFFFEu, 0x20)]
        [InlineData(0x21, 0x1CEC21FEu, 0x10)]
        public void Payload_over_8_bytes_leaves_as_bam_to_global_and_rts_to_one_node(int da, uint id, int control)
        {
            // A payload over 8 bytes goes to the processor, which sends nothing until its next
            // tick.
            tx.Send_PGN(55040, Message, (byte)da, false, false);
            Assert.Empty(frames);

            tp.CurrentTime = 0;
            // The header is TP.CM from 0xFE at priority 7, sent as BAM (0x20) to 0xFF or as RTS
            // (0x10) to 0x21. It carries size 20, 3 packets, 0xFF, and PGN 55040 (0xD700) in three
            // little-endian bytes.
            Assert.Equal(id, frames[0].ID);
            Assert.Equal(new byte[] { (byte)control, 20, 0, 3, 0xFF, 0x00, 0xD7, 0x00 }, frames[0].Data);
        }

        #endregion

        #region TransportProtocolProcessor

        [Fact]
        public void Bam_received_through_the_processor_is_reassembled_and_handed_on()
        {
            SAE_Item_Data_Base handedOn = null;
            // The monitor listens to the processor, so a finished transfer reaches it through
            // TransportDataReceived.
            mon.TransportDataReceived += e => handedOn = e.TransportDataItem;

            // Both ProcessMessage forms are used: event args here, and PGN, source, destination
            // and data below. 60416 is TP.CM and 60160 is TP.DT.
            tp.ProcessMessage(new TransportMessageEventArgs { TransportPGN = 60416, SourceAddress = 0x10, DestinationAddress = 255, Data = Cm(0x20, 20, 0, 3, 0xFF) });
            for (int seq = 1; seq <= 3; seq++)
                tp.ProcessMessage(60160, 0x10, 255, Dt(seq));
            // Completion is reported on the tick after the last packet, not when that packet
            // arrives.
            tp.CurrentTime = 10;

            // The incoming collection is keyed by source, destination and PGN, and the finished
            // item has gone inactive.
            SAE_Item_Data_Base item = (SAE_Item_Data_Base)tp.TP_PGN_Collection_In[0x10, 255, 0xFECAu];
            Assert.Equal(Message, item.Data);
            Assert.False(item.IsActive);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, LastStatus);
            Assert.Same(item, handedOn);
        }

        [Fact]
        public void Bam_receive_skips_packets_out_of_order_and_a_second_bam_and_aborts_after_750_ms()
        {
            tp.ProcessMessage(60416, 0x10, 255, Cm(0x20, 20, 0, 3, 0xFF));
            // A second BAM from the same sender (PGN 0xFECB, 14 bytes) arrives mid-transfer and is
            // dropped, leaving one item. Packet 2 arriving before 1 is skipped, so only packet 1
            // counts.
            tp.ProcessMessage(60416, 0x10, 255, new byte[] { 0x20, 14, 0, 2, 0xFF, 0xCB, 0xFE, 0 });
            tp.ProcessMessage(60160, 0x10, 255, Dt(2));
            tp.ProcessMessage(60160, 0x10, 255, Dt(1));
            Assert.Equal(1, tp.TP_PGN_Collection_In.Count);

            // The abort needs more than 750 ms without progress: 750 is not enough, 751 is.
            tp.CurrentTime = 750;
            Assert.NotEqual(J1939_TP_MultipacketStateEnum.mpt_connectionAbort, LastStatus);
            tp.CurrentTime = 751;
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_connectionAbort, LastStatus);
            // The buffer was sized from the announced 20 bytes, so after packet 1 the remaining 13
            // stay zero.
            Assert.Equal(Message.Take(7).Concat(new byte[13]), ((SAE_Item_Data_Base)tp.TP_PGN_Collection_In[0]).Data);

            // After the abort the sender may start again: the next BAM is accepted and reported on
            // the following tick.
            tp.ProcessMessage(60416, 0x10, 255, Cm(0x20, 20, 0, 3, 0xFF));
            tp.CurrentTime = 760;
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_receivedRequestToBAM, LastStatus);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void Bam_is_ignored_when_not_accepted_in_tx_only_mode_or_vetoed(int refusal)
        {
            // Each case refuses in a different way: BAM acceptance off, transmit-only mode, or a
            // TP_Process_Request_To_Send handler setting Proceed to false. Any of them leaves no
            // incoming item.
            if (refusal == 0)
                tp.TP_AcceptsBAM = false;
            if (refusal == 1)
                tp.TP_ControlMode = J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_Only;
            if (refusal == 2)
                tp.TP_Process_Request_To_Send += e => e.Proceed = false;

            tp.ProcessMessage(60416, 0x10, 255, Cm(0x20, 20, 0, 3, 0xFF));
            Assert.Equal(0, tp.TP_PGN_Collection_In.Count);
        }

        [Fact]
        public void Rts_received_through_the_processor_is_answered_and_reassembled()
        {
            // Only an RTS addressed to this source address is answered.
            tp.SetSourceAddress(0x20);

            tp.ProcessMessage(60416, 0x10, 0x20, Rts);
            Assert.Equal(0x1CEC1020u, frames[0].ID);
            // The reply is a CTS (0x11) from 0x20 back to 0x10, for 3 packets starting with packet
            // 1.
            Assert.Equal(Cm(0x11, 3, 1, 0xFF, 0xFF), frames[0].Data);
            for (int seq = 1; seq <= 3; seq++)
                tp.ProcessMessage(60160, 0x10, 0x20, Dt(seq));
            Assert.Equal(0x1CEC1020u, frames[1].ID);
            // After the third packet the receiver sends End of Message Ack (0x13), repeating size
            // 20 and 3 packets.
            Assert.Equal(Cm(0x13, 20, 0, 3, 0xFF), frames[1].Data);

            tp.CurrentTime = 10;
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, LastStatus);
            Assert.Equal(Message, ((SAE_Item_Data_Base)tp.TP_PGN_Collection_In[0x10, 0x20, 0xFECAu]).Data);
        }

        [Fact]
        public void Rts_to_another_node_is_ignored_a_second_one_refused_and_silence_past_t1_aborts()
        {
            tp.SetSourceAddress(0x20);
            // An RTS to 0x21 is for another node and gets no answer.
            tp.ProcessMessage(60416, 0x10, 0x21, Rts);
            Assert.Empty(frames);

            tp.ProcessMessage(60416, 0x10, 0x20, Rts);
            // A second RTS while the first session is open is refused with an Acknowledgement
            // frame. It has PGN 0xE800 at priority 6 and carries control byte 3, the requester
            // 0x10 and PGN 0xEC00. The open session continues.
            tp.ProcessMessage(60416, 0x10, 0x20, Rts);
            Assert.Equal(0x18E81020u, frames[1].ID);
            Assert.Equal(new byte[] { 3, 0, 0xFF, 0xFF, 0x10, 0x00, 0xEC, 0x00 }, frames[1].Data);

            // With no data packet arriving, the session aborts just past T1 by sending a TP.CM
            // abort (0xFF) to the sender.
            tp.CurrentTime = new J1939_TP_StandardTimeoutsClass().MPT_T1 + 1UL;
            Assert.Equal(0x1CEC1020u, frames[2].ID);
            Assert.Equal(Cm(0xFF, 3, 0xFF, 0xFF, 0xFF), frames[2].Data);

            // Once aborted, the pair is free again, and a new RTS gets a fresh CTS.
            tp.ProcessMessage(60416, 0x10, 0x20, Rts);
            Assert.Equal(Cm(0x11, 3, 1, 0xFF, 0xFF), frames[3].Data);
        }

        [Fact]
        public void Monitor_mode_tracks_any_rts_without_answering_or_taking_packets()
        {
            // In monitor mode the processor follows any RTS, here 0x10 to 0x30, and raises
            // TP_New_In. It sends no CTS and stores no packet data.
            tp.TP_ControlMode = J1939_TP_CM_ControlModeEnum.TransportProtocol_Monitor;
            int tracked = 0;
            tp.TP_New_In += e => tracked++;

            tp.ProcessMessage(60416, 0x10, 0x30, Rts);
            tp.ProcessMessage(60160, 0x10, 0x30, Dt(1));

            Assert.Equal(1, tracked);
            Assert.Empty(frames);
            Assert.Null(((SAE_Item_Data_Base)tp.TP_PGN_Collection_In[0x10, 0x30, 0xFECAu]).Data);
        }

        [Fact]
        public void Rts_send_through_the_processor_answers_cts_and_ends_on_the_acknowledgement()
        {
            // The request from 0x21 to 0x30 is accepted at once, but the RTS leaves on the next
            // tick.
            Assert.True(tp.Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum.RTS_SEND, 0xFECA, Message, 0x21, 0x30, true));
            tp.CurrentTime = 10;
            Assert.Equal(0x1CEC3021u, frames[0].ID);
            // A second request for the same PGN and pair is refused while the first is open.
            Assert.False(tp.Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum.RTS_SEND, 0xFECA, Message, 0x21, 0x30, true));

            // The CTS for 3 packets from packet 1 sends all three DT frames during ProcessMessage,
            // without waiting for a tick.
            tp.ProcessMessage(60416, 0x30, 0x21, Cm(0x11, 3, 1, 0xFF, 0xFF));
            Assert.Equal(Enumerable.Repeat(0x1CEB3021u, 3), frames.Skip(1).Select(f => f.ID));
            Assert.Equal(Dt(3), frames[3].Data);

            // The End of Message Ack closes the transfer, which is reported on the next tick.
            // After that the same request is accepted again.
            tp.ProcessMessage(60416, 0x30, 0x21, Cm(0x13, 20, 0, 3, 0xFF));
            tp.CurrentTime = 20;
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, LastStatus);
            Assert.True(tp.Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum.RTS_SEND, 0xFECA, Message, 0x21, 0x30, true));
        }

        [Fact]
        public void Rts_sender_waiting_for_cts_past_t2_aborts()
        {
            // T2 bounds how long the sender waits for a CTS, counted from the tick at 10 that sent
            // the RTS.
            ushort t2 = new J1939_TP_StandardTimeoutsClass().MPT_T2;
            tp.Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum.RTS_SEND, 0xFECA, Message, 0x20, 0x30, true);
            tp.CurrentTime = 10;

            // Exactly T2 later the session still holds. One millisecond more aborts it with 0xFF
            // to 0x30 and an abort status.
            tp.CurrentTime = 10UL + t2;
            Assert.Equal(1, frames.Count);
            tp.CurrentTime = 11UL + t2;
            Assert.Equal(0x1CEC3020u, frames[1].ID);
            Assert.Equal(Cm(0xFF, 3, 0xFF, 0xFF, 0xFF), frames[1].Data);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_connectionAbort, LastStatus);
        }

        [Fact]
        public void Bam_send_paces_packets_50_ms_apart_from_its_start_and_the_item_ends_inactive()
        {
            SAE_Item_Data_Base item = new SAE_Item_Data_Base { SourceAddress = 0x20, PGN_Number = 0xFECA, Data = Message };
            J1939_TP_RequestForTPSendEventArgs request = new J1939_TP_RequestForTPSendEventArgs { TransportDataItem = item, TypeTP = J1939_TP_TypeOfTransportEnum.BAM_SEND };
            List<ulong> sentAt = new List<ulong>();
            // This handler is added after the constructor's, so each entry in sentAt lines up with
            // the frame at the same index.
            tp.CanMessage += e => sentAt.Add(tp.CurrentTime);

            // The same request object is accepted once and refused while its transfer runs.
            Assert.True(tp.Request_For_TP_StartSend(request));
            // Nothing leaves at the request itself; the BAM header goes out on the first tick, at
            // 30.
            tp.CurrentTime = 30;
            Assert.False(tp.Request_For_TP_StartSend(request));
            for (ulong t = 40; t <= 300; t += 10)
                tp.CurrentTime = t;

            // DT packets follow 50 ms apart counting from 30, at 80, 130 and 180, and the 10 ms
            // ticks land on those times exactly.
            Assert.Equal(new ulong[] { 30, 80, 130, 180 }, sentAt);
            Assert.Equal(new uint[] { 0x1CECFF20, 0x1CEBFF20, 0x1CEBFF20, 0x1CEBFF20 }, frames.Select(f => f.ID));
            Assert.Equal(Dt(3), frames[3].Data);
            Assert.False(item.IsActive);
        }

        [Fact]
        public void Queued_send_starts_once_the_first_is_idle_and_over_200_ms_have_passed()
        {
            List<ulong> sentAt = new List<ulong>();
            tp.CanMessage += e => sentAt.Add(tp.CurrentTime);
            // Both sends come from 0x20, and the RTS waits behind the BAM.
            tp.Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum.BAM_SEND, 0xFECA, Message, 0x20, 255, true);
            tp.Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum.RTS_SEND, 0xFECA, Message, 0x20, 0x30, true);

            for (ulong t = 10; t <= 300; t += 10)
                tp.CurrentTime = t;

            // The BAM header leaves at 10 and its packets at 60, 110 and 160. The RTS header, the
            // fifth frame, waits until 220, the first tick more than 200 ms after the BAM began at
            // 10.
            Assert.Equal(160UL, sentAt[3]);
            Assert.Equal(0x1CEC3020u, frames[4].ID);
            Assert.Equal(220UL, sentAt[4]);
        }

        [Fact]
        public void At_most_30_status_events_leave_per_tick()
        {
            // Forty BAMs from forty senders each raise a status. The first tick lets out 30 and
            // the next tick the remaining 10.
            for (byte sa = 0; sa < 40; sa++)
                tp.ProcessMessage(60416, sa, 255, Cm(0x20, 20, 0, 3, 0xFF));

            tp.CurrentTime = 1;
            Assert.Equal(30, statuses.Count);
            tp.CurrentTime = 2;
            Assert.Equal(40, statuses.Count);
        }

        #endregion

        #region SpnMonitor

        [Fact]
        public void Received_pgn_gives_the_spn_physical_value_until_its_timeout()
        {
            PgnDefinition eec1 = filter.GetPgn(61444);
            Spn speed = filter.FindSpn(190);
            // Bytes 3 and 4 hold 0x4E20 = 20000 little-endian; at 0.125 per bit that is 2500, the
            // value read back below.
            byte[] data = { 0xFF, 0xFF, 0xFF, 0x20, 0x4E, 0xFF, 0xFF, 0xFF };
            // Stored the way J1939Core stores a received frame.
            eec1.InOutData.GetOrCreate(eec1, 0, null, data);
            // ExtractValue applies the slot's scaling to the bytes at the SPN's position.
            speed.ValuesFrom_SA_DA.GetOrAdd(61444, 190, 0, null, true).Value =
                ItemValueFormatter.ExtractValue(speed.Slot, speed.PropertiesSPN.StartPosBit, data, speed.PropertiesSPN.StartPosByte).Value;
            int received = 0, changes = 0;
            mon.SPN_Receive += e => received++;
            mon.SPN_ActivityChange += e => changes++;

            mon.TimerClock = 1000;
            // UpdateSpnValue creates the incoming item keyed by source, destination, PGN and SPN.
            // It marks the item active, raises SPN_Receive, and keeps the PGN's frame data.
            mon.UpdateSpnValue(eec1, speed, 0, null, 1000);
            SAE_Item_SPN_Full item = mon.SPN_Collection_In[0, null, 61444, 190];
            Assert.Equal(2500, item.Value);
            Assert.True(item.IsActive);
            Assert.Equal(1, received);
            Assert.Equal(data, ((SAE_Item_PGN_Full)mon.PGN_Collection_In[0]).Data);

            // The timeout is 2000 ms past the last receive at 1000: 3000 keeps the item active and
            // 3001 drops it. The second CheckTimeouts shows the change is reported only once.
            mon.TimerClock = 3000;
            mon.CheckTimeouts();
            Assert.True(item.IsActive);
            mon.TimerClock = 3001;
            mon.CheckTimeouts();
            mon.CheckTimeouts();
            Assert.False(item.IsActive);
            Assert.Equal(1, changes);

            // A fresh receive makes the item active again and raises a second activity change.
            mon.UpdateSpnValue(eec1, speed, 0, null, 3100);
            Assert.Equal(2, changes);

            // Deleting the last SPN of a PGN also removes that PGN's incoming entry.
            mon.Delete_SPN_In(item);
            Assert.Equal(0, mon.PGN_Collection_In.Count);
        }

        [Fact]
        public void Request_frame_carries_the_pgn_to_the_given_address()
        {
            // A request with no destination goes to 0xFF as 0x18EAFFFE: priority 6, PGN 0xEA00,
            // from 0xFE. The second request goes to 0 from 0x21. The payload is the requested PGN
            // in three little-endian bytes, padded with zeros to eight.
            mon.PGN_Request(0xFEEE);
            mon.SetSourceAddress(0x21);
            mon.PGN_Request(0xFEEE, 0);

            Assert.Equal(new uint[] { 0x18EAFFFE, 0x18EA0021 }, frames.Select(f => f.ID));
            Assert.Equal(new byte[] { 0xEE, 0xFE, 0, 0, 0, 0, 0, 0 }, frames[0].Data);
        }

        #endregion

        #region Lists

        [Fact]
        public void Checked_list_keeps_one_entry_per_item_and_sorts_no_destination_first()
        {
            // IsSameItem decides what counts as the same item, here a matching source and
            // destination, so an equal new object maps to the entry already held.
            CheckedItemList list = new CheckedItemList { IsSameItem = (a, b) => a.SourceAddress == b.SourceAddress && a.DestinationAddress == b.DestinationAddress };
            SAE_Item_Data_Base toNode = new SAE_Item_Data_Base { SourceAddress = 1, DestinationAddress = 5 };
            SAE_Item_Data_Base toAll = new SAE_Item_Data_Base { SourceAddress = 2 };

            // CheckItem returns the entry's index, 0 both times, so no second entry is made.
            Assert.Equal(0, list.CheckItem(toNode));
            Assert.Equal(0, list.CheckItem(new SAE_Item_Data_Base { SourceAddress = 1, DestinationAddress = 5 }));
            list.CheckItem(toAll);
            Assert.Equal(2, list.Count);
            Assert.True(list.IsItemChecked(toNode));

            // Items without a destination sort ahead of those with one.
            list.SortByDestination();
            Assert.Same(toAll, list[0].SAE_Item);
        }

        [Fact]
        public void Frame_list_creates_a_missing_frame_without_data_at_the_definition_length()
        {
            PgnDefinition definition = new PgnDefinition { PGN_Number = 65300, DataLength = 6 };

            // No frame for 0x21 exists yet, so one is created at the definition's 6-byte length,
            // with no data.
            PgnFrame frame = definition.InOutData.GetOrCreate(definition, 0x21, null, null);
            Assert.Equal(6, frame.DataLength);
            // A later call for the same sender returns that frame and stores the data given.
            Assert.Same(frame, definition.InOutData.GetOrCreate(definition, 0x21, null, new byte[] { 1, 2, 3, 4, 5, 6 }));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, frame.Data);
        }

        [Fact]
        public void Grid_rows_added_or_inserted_with_texts_hold_them()
        {
            GridRowCollection rows = new GridRowCollection();
            // AddRow makes one row with one text per column. The indexer takes the column first,
            // then the row, and after InsertRow(0, ...) the added row becomes row 1.
            rows.AddRow("a", "b");
            rows.InsertRow(0, "c");

            Assert.Equal("c", rows[0, 0]);
            Assert.Equal("a", rows[0, 1]);
            Assert.Equal("b", rows[1, 1]);

            // The size constructor creates that many rows, and each one knows its own index.
            rows = new GridRowCollection(2);
            rows[1].IsVisible = true;
            Assert.Equal(1, rows[1].RowIndex);
        }

        [Fact]
        public void Transport_cache_holds_one_session_per_key_and_reports_keyed_removal()
        {
            TransportMessageCache cache = new TransportMessageCache();
            int removed = 0;
            cache.MessageRemoved += e => removed++;
            // Each call builds a new session with the same source, destination and PGN, so both
            // fall under one key.
            TransportSession Session() => new TransportSession { TP_Source = new SAE_Item_Data_Base { SourceAddress = 0x10, DestinationAddress = 0x20, PGN_Number = 0xFECA } };
            TransportSession second = Session();

            cache.Add(Session());
            // Adding a second session under the same key replaces the first without raising
            // MessageRemoved.
            cache.Add(second);
            Assert.Same(second, cache[0x10, 0x20]);
            Assert.Equal(0, removed);

            // Removal by PGN, source and destination raises the event once and leaves the key
            // empty.
            cache.RemoveByPgn(0xFECA, 0x10, 0x20);
            Assert.Null(cache[0x10, 0x20]);
            Assert.Equal(1, removed);
        }

        #endregion
    }
}
