/*
 * Tests drive a J1939Core directly: each test builds cores with a fixed source address and records
 * every frame they send. Incoming frames are handed to a core with ManagePacketCAN and processed
 * by PollReceive. Time is moved by setting TimeStamp, which also lets due transmissions go out.
 * Cores on one simulated bus pass frames to each other and are polled by Pump until the exchange
 * settles. Later tests use Zaltarix_J1939_MultiController with its clock timers stopped, so each
 * ECU's core is clocked by hand in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Tests
{
    /// <summary>
    /// J1939Core as Zaltarix_J1939_Controller wires it, and the multi-controller's ECUs. Received
    /// frames reach a controller's core only through a licence gate that never opens, so frames
    /// are fed to the core itself (ManagePacketCAN + PollReceive), time by its TimeStamp.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Bytes 3 and 4, read little-endian, hold 0x4E20 = 20000. The receive test reads this as
        /// 2500, and reads 0x1F40 = 8000 as 1000, so each step is worth 1/8.
        /// </summary>
        private static readonly byte[] Eec1_2500 = { 0xFF, 0xFF, 0xFF, 0x20, 0x4E, 0xFF, 0xFF, 0xFF };

        /// <summary>
        /// One transmitted frame as the tests saw it. Thread is the managed id of the thread that
        /// raised Tx_Message, so a test can tell background sends from sends made on the calling
        /// thread.
        /// </summary>
        private sealed class Frame
        {
            public uint ID;
            public byte[] Data;
            public int Thread;
        }

        /// <summary>
        /// A core at sa whose frames are copied into sent (items keep changing their data).
        /// </summary>
        private static J1939Core Core(byte sa, List<Frame> sent)
        {
            // The core starts with its defaults; only the source address is set before any frame
            // is fed or sent.
            J1939Core core = new J1939Core();
            core.ControlSourceAddress = sa;
            // The handler runs on whichever thread sends, which is how Frame.Thread is filled.
            core.Tx_Message += e => sent.Add(new Frame { ID = e.ID, Data = (byte[])e.Data.Clone(), Thread = Thread.CurrentThread.ManagedThreadId });
            return core;
        }

        /// <summary>
        /// Timestamp 0 marks the frame's own time, which tracing keeps. Receive handling happens
        /// only in PollReceive, so a frame queued without a poll is not yet visible.
        /// </summary>
        private static void Feed(J1939Core core, uint id, params byte[] data)
        {
            // ManagePacketCAN only queues the frame here; PollReceive is what decodes it and fires
            // listener events.
            core.ManagePacketCAN(id, data, 0);
            core.PollReceive();
        }

        /// <summary>
        /// Cores on one bus: each frame sent reaches all others; polled until quiet.
        /// </summary>
        private static void Bus(params J1939Core[] cores)
        {
            // Each ordered pair gets its own handler, so with three cores a frame from one reaches
            // the other two. Delivered frames are only queued, and they wait until the receiving
            // core is polled, for example by Pump.
            foreach (J1939Core from in cores)
                foreach (J1939Core to in cores.Where(c => c != from))
                    from.Tx_Message += e => to.ManagePacketCAN(e.ID, e.Data, 0);
        }

        /// <summary>
        /// Polls every core, ticking its clock by 10 ms, until the bus is quiet.
        /// </summary>
        private static void Pump(params J1939Core[] cores)
        {
            // One call advances each core's clock by 20 × 10 = 200 ms and polls it 20 times.
            // Queued multi-packet exchanges, such as RTS/CTS or memory access, therefore get
            // enough rounds and time to finish.
            for (int i = 0; i < 20; i++)
                foreach (J1939Core core in cores)
                {
                    core.TimeStamp += 10;
                    core.PollReceive();
                }
        }

        /// <summary>
        /// Turns space-separated hex into bytes, e.g. "F7 15" gives { 0xF7, 0x15 }. A double space
        /// or trailing space would make Convert.ToByte throw.
        /// </summary>
        private static byte[] Bytes(string hex) => hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        /// <summary>
        /// Status 0x40, 0x00 sets the first lamp byte to 0x40, which the DM tests read back as MIL
        /// on and the other lamps off.
        /// </summary>
        private static SAE_Item_DTC Dtc(J1939_DM_MessageTypeEnum type, uint spn, byte fmi, uint oc) =>
            new SAE_Item_DTC { DM_Type = type, SPN_Number = spn, FMI = fmi, Occurence = oc, IsActive = true, Status_Full = new J1939_DM_WholeMessageStatus_Full(0x40, 0x00) };

        /// <summary>
        /// A PGN (8 bytes unless given) with one 8-bit SPN (scaling 2) at byte 1, and one 2-bit SPN
        /// at byte 0, bits 2-3.
        /// </summary>
        private static PgnFilter Definitions(uint pgnNumber, int pf, int dataLength = 8)
        {
            PgnFilter filter = new PgnFilter();
            // PDU_Specific takes the low byte of the number: 0xEF00 gives 0x00 and 0xFF20 gives
            // 0x20. PDU formats of 240 and above are marked broadcast (not destination specific),
            // and lower ones are addressed.
            PgnDefinition pgn = new PgnDefinition { PGN_Number = pgnNumber, DataLength = dataLength, PDU_Format = (byte)pf, PDU_Specific = (byte)pgnNumber, Priority = 6, Description = new PgnDescription { PGN_Number = (int)pgnNumber, PGN_Label = "Own", IsNotDestinationSpecific = pf >= 240 } };
            filter.ListOf_Standard_PGN.Add(pgn);
            // Tuples are (SPN number, start byte, start bit, bit length, scaling). With byte 1 =
            // 21 the first SPN reads 42, and with byte 0 = 0xFF the 2-bit field at bits 2-3 reads
            // 3.
            foreach (var (number, startByte, startBit, length, scaling) in new[] { (520000u, 1, 0, 8, 2.0), (520001u, 0, 2, 2, 1.0) })
            {
                SlotInfo slot = new SlotInfo { ID = (int)number, ID_str = "S" + number, Scaling = scaling, Bit_Length = length };
                Spn spn = new Spn { SPN_Number = number, Slot = slot, Description = new SpnDescription { SPN_Name = "N" + number, SPN_Unit = "u" }, PropertiesSPN = new SpnProperties { StartPosByte = startByte, StartPosBit = startBit, Length = length } };
                // The SPN links back to its PGN, and the PGN lists the SPN. The slot and the SPN
                // also go into the filter's flat lists, so both lookups find them.
                spn.ParentPGNs.Add(pgn);
                pgn.SPNs.Add(spn);
                filter.Slots.Add(slot);
                filter.ListOf_Standard_SPN.Add(spn);
            }
            return filter;
        }

        /// <summary>
        /// Definitions as the workspace keeps them: under a section element (token id).
        /// </summary>
        private static XmlNode Section(int id, Action<XmlDocument, XmlNode> fill)
        {
            // The section lives in its own new XmlDocument. Callers must import or create nodes
            // through the passed doc before appending them.
            XmlDocument doc = new XmlDocument();
            // The element name comes from the string table; the test does not interpret it.
            XmlNode section = doc.AppendChild(doc.CreateElement(StringTable.GetString(id)));
            fill(doc, section);
            return section;
        }

        #region Receive

        [Fact]
        public void Frames_of_a_known_pgn_give_the_spn_value_in_the_listener_until_it_falls_silent()
        {
            List<Frame> sent = new List<Frame>();
            // The sent list is kept so the end of the test can check that receiving never causes a
            // transmission.
            J1939Core core = Core(0x21, sent);
            I_SPN_Listener listener = core.Get_SPN_Listener();
            List<SAE_Item_EventArgs> received = new List<SAE_Item_EventArgs>(), changes = new List<SAE_Item_EventArgs>();
            listener.SPN_Receive += received.Add;
            listener.SPN_ActivityChange += changes.Add;

            // 0x0CF00400 is priority 3, PGN 0xF004 (61444), source 0x00. That PGN is in the
            // shipped definitions, so its SPN 190 appears without any setup.
            Feed(core, 0x0CF00400, Eec1_2500);
            SAE_Item_SPN_Full spn = (SAE_Item_SPN_Full)Assert.Single(listener.SPN_Collection_In.SAE_ItemList);
            Assert.Equal(190u, spn.SPN_Number);
            Assert.Equal(2500, spn.Value);
            Assert.True(spn.IsActive);
            Assert.Null(spn.DestinationAddress);
            Feed(core, 0x0CF00400, 0xFF, 0xFF, 0xFF, 0x40, 0x1F, 0xFF, 0xFF, 0xFF);
            // A second frame of the same PGN and source updates the existing item in place rather
            // than adding another. Each frame still raises SPN_Receive.
            Assert.Same(spn, Assert.Single(listener.SPN_Collection_In.SAE_ItemList));
            Assert.Equal(1000, spn.Value);
            Assert.Equal(2, received.Count);

            // ProcessPeriodic: silent for more than 2 s makes it inactive; the next frame revives it.
            core.TimeStamp = 2001;
            // ProcessPeriodic compares each item's last reception with TimeStamp. At 2001 the item
            // last seen at 0 counts as silent.
            core.ProcessPeriodic();
            Assert.False(spn.IsActive);
            Feed(core, 0x0CF00400, Eec1_2500);
            Assert.True(spn.IsActive);
            Assert.Equal(2, changes.Count);

            // No definition: nothing is added.
            Feed(core, 0x18FF3300, Eec1_2500);
            // The unknown PGN 0xFF33 adds no PGN item, so only EEC1's PGN stays in the collection.
            Assert.Single(listener.PGN_Collection_In.SAE_ItemList);
            Assert.Empty(sent);
        }

        [Fact]
        public void Proprietary_pgn_decodes_only_for_its_address_and_keeps_its_destination()
        {
            J1939Core core = Core(0x21, new List<Frame>());
            // Proprietary definitions are keyed by source address: this entry applies only to PGN
            // 0xEF00 sent from 0x30.
            ProprietaryDataList list = new ProprietaryDataList();
            list.ProprietaryDataCollection.Add(new ProprietaryDataEntry { SourceAddress = 0x30, InternalData = Definitions(0xEF00, 0xEF) });
            SAE_Items_SPN_Collection spns = core.Get_SPN_Listener().SPN_Collection_In;
            // Byte 1 = 21 becomes 42 after scaling by 2. Byte 0 = 0xFF gives 3 for the 2-bit
            // field.
            byte[] data = { 0xFF, 21, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

            // Before any definitions are loaded, PGN 0xEF00 from 0x30 to 0x21 is unknown and
            // decodes to nothing.
            Feed(core, 0x18EF2130, data);
            Assert.Equal(0, spns.Count);

            // The workspace section holding the list, as the program hands it over.
            core.UpdateProp_SPN(Section(4897, (doc, section) => section.AppendChild(doc.ImportNode(list.ToXmlNode(), true))));
            // 0x18EF2131 comes from 0x31, for which no entry exists, so the frame is ignored even
            // though the PGN matches.
            Feed(core, 0x18EF2131, data);
            Assert.Equal(0, spns.Count);
            Feed(core, 0x18EF2130, data);
            SAE_Item_SPN_Full spn = spns.Find_SPN_Full(520000);
            Assert.Equal(42, spn.Value);
            // PDU format 0xEF is below 240, so the frame's destination 0x21 is kept on the item.
            Assert.Equal((byte?)0x21, spn.DestinationAddress);
            Assert.Equal(3, spns.Find_SPN_Full(520001).Value);

            // An empty string drops the proprietary definitions. ClearItems is needed as well,
            // because items already decoded would otherwise still be counted.
            core.UpdateProp_SPN("");
            spns.ClearItems();
            Feed(core, 0x18EF2130, data);
            Assert.Equal(0, spns.Count);
            core.UpdateProp_SPN(list.ToXmlString());
            Feed(core, 0x18EF2130, data);
            Assert.Equal(2, spns.Count);
        }

        [Fact]
        public void Proprietary_pgn_received_by_bam_gives_its_spn_value_in_the_listener()
        {
            J1939Core core = Core(0x21, new List<Frame>());
            ProprietaryDataList list = new ProprietaryDataList();
            list.ProprietaryDataCollection.Add(new ProprietaryDataEntry { SourceAddress = 0x30, InternalData = Definitions(0xEF00, 0xEF, 20) });
            core.UpdateProp_SPN(list.ToXmlString());

            // TP.CM broadcast announcement: control byte 0x20 (BAM), 20 bytes, 3 packets, and PGN
            // 0xEF00 in the last three bytes, little-endian.
            Feed(core, 0x1CECFF30, 0x20, 20, 0, 3, 0xFF, 0x00, 0xEF, 0x00);
            // Each TP.DT frame carries a sequence number and 7 data bytes, so 3 packets hold 21
            // bytes, of which the first 20 count. The 21 here is the message's byte 1.
            Feed(core, 0x1CEBFF30, 1, 0xFF, 21, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
            Feed(core, 0x1CEBFF30, 2, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
            Feed(core, 0x1CEBFF30, 3, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
            // Reassembly completes only when the clock advances, and the poll after that hands the
            // full 20-byte message to the SPN decoder.
            core.TimeStamp = 10;
            core.PollReceive();
            Assert.Equal(42, core.Get_SPN_Listener().SPN_Collection_In.Find_SPN_Full(520000).Value);
        }

        [Fact]
        public void Undocumented_definitions_serve_packing_on_an_ecu_and_decoding()
        {
            List<Frame> sent = new List<Frame>();
            J1939Core sender = Core(0x21, sent), listener = Core(0x22, new List<Frame>());
            // Definitions are written into the section with the section's own document, so the
            // same XML can be passed as a node to one core and as a string to the other.
            XmlNode section = Section(4930, (doc, node) => Definitions(0xFF20, 0xFF).AppendChildrenXml(node, doc));
            sender.UpdateProp_UndocumentedSPN(section);
            listener.UpdateProp_UndocumentedSPN(section.OuterXml);

            Ecu ecu = sender.Get_SPN_Transmitter();
            SAE_Item_SPN_Full wide = ecu.Add_SPN_Out(520000, null), bits = ecu.Add_SPN_Out(520001, null);
            // Both SPNs belong to PGN 0xFF20, so the ECU gives them one shared PGN item.
            Assert.Same(wide.ParentPGN, bits.ParentPGN);
            // Adding an SPN that is already present returns the existing item, even when a PGN
            // number and address are given.
            Assert.Same(wide, ecu.Add_SPN_Out(520000, 0xFF20, 0x30));
            wide.Value = 42;
            bits.Value = 1;
            ecu.SelectItems(true);
            // The frame is packed from all SPNs of the PGN. Bytes not covered by an SPN stay 0xFF.
            ecu.SendPgn(wide.ParentPGN, true, true);
            Frame frame = Assert.Single(sent);
            // The expected ID 0x18FF2021 is priority 6, PDU format 0xFF, PDU specific 0x20, source
            // 0x21.
            Assert.Equal(0x18FF2021u, frame.ID);
            // The value 42 at scaling 2 packs as 21 = 0x15 in byte 1. The value 1 in bits 2-3
            // clears bit 3 of 0xFF, giving 0xF7 in byte 0.
            Assert.Equal(Bytes("F7 15 FF FF FF FF FF FF"), frame.Data);

            Feed(listener, frame.ID, frame.Data);
            Assert.Equal(21 * 2, listener.Get_SPN_Listener().SPN_Collection_In.Find_SPN_Full(520000).Value);
            Assert.Equal(1, listener.Get_SPN_Listener().SPN_Collection_In.Find_SPN_Full(520001).Value);

            // Deleting the last SPN of a PGN removes the PGN; without undocumented data the SPN is unknown.
            ecu.Delete_SPN_Out(wide);
            ecu.Delete_SPN_Out(bits);
            Assert.Equal(0, ecu.PGN_Collection_Out.Count);
            // With the definitions removed, SPN 520000 cannot be resolved, and Add_SPN_Out returns
            // null instead of an item.
            sender.UpdateProp_UndocumentedSPN("");
            Assert.Null(ecu.Add_SPN_Out(520000, null));
        }

        #endregion

        #region Diagnostics

        [Fact]
        public void Dm1_single_and_over_bam_gives_dtcs_with_spn_fmi_oc_and_lamps()
        {
            J1939Core core = Core(0x21, new List<Frame>());
            DmMonitor dm = core.Get_DM_Listener();
            // PGN 0xFECA (DM1) from 0x00. Lamp byte 0x40 has MIL bits 7-6 = 01 (on). The DTC bytes
            // 64 00 01 03 give SPN 100, FMI 1 in the low 5 bits of the third byte, and occurrence
            // count 3.
            Feed(core, 0x18FECA00, Bytes("40 00 64 00 01 03 FF FF"));
            SAE_Item_DTC dtc = (SAE_Item_DTC)Assert.Single(dm.DM_Collection_In.SAE_ItemList);
            Assert.Equal((100u, (byte)1, 3u, (byte)0), (dtc.SPN_Number, dtc.FMI, dtc.Occurence, dtc.SourceAddress));
            Assert.Equal(J1939_DM_LampStatusEnum.ON, dtc.Status_Full.StatusMIL.LampStatus);
            Assert.Equal(J1939_DM_LampStatusEnum.OFF, dtc.Status_Full.StatusAWL.LampStatus);

            // 10 bytes from 0x01 by BAM: reassembled on the clock tick, handled on the next poll.
            Feed(core, 0x1CECFF01, Bytes("20 0A 00 02 FF CA FE 00"));
            Feed(core, 0x1CEBFF01, Bytes("01 04 00 64 00 01 03 BE"));
            // The reassembled message is 04 00 | 64 00 01 03 | BE 00 04 05. Lamp byte 0x04 turns
            // on the lamp in bits 3-2, and the second DTC is SPN 0xBE = 190, FMI 4, count 5.
            Feed(core, 0x1CEBFF01, Bytes("02 00 04 05 FF FF FF FF"));
            core.TimeStamp = 10;
            core.PollReceive();
            // Filtering by source keeps apart the DTC from 0x00 fed earlier in the test.
            List<SAE_Item_DTC> fromBam = dm.DM_Collection_In.SAE_ItemList.Cast<SAE_Item_DTC>().Where(x => x.SourceAddress == 1).ToList();
            Assert.Equal(new[] { (100u, 1, 3u), (190u, 4, 5u) }, fromBam.Select(x => (x.SPN_Number, (int)x.FMI, x.Occurence)));
            Assert.Equal(J1939_DM_LampStatusEnum.ON, fromBam[1].Status_Full.StatusAWL.LampStatus);
        }

        [Fact]
        public void Dm1_in_reports_new_updated_and_cleared_dtcs()
        {
            J1939Core core = Core(0x21, new List<Frame>());
            DmMonitor dm = core.Get_DM_Listener();
            List<string> events = new List<string>();
            J1939_DM_Empty_EventArgs zero = null;
            // Events are logged as text so their order can be checked in a single assert.
            dm.DM_NewDTC_In += e => events.Add("new " + e.dtcItem.Occurence);
            dm.DM_UpdateDTC_In += e => events.Add("update " + e.dtcItem.Occurence);
            dm.DM_ActivityChange_DTC_In += e => events.Add("active " + e.Item.IsActive);
            dm.DM_ZeroActiveFaultsMessage += e => zero = e;

            Feed(core, 0x18FECA00, Bytes("40 00 64 00 01 03 FF FF"));
            // The same SPN and FMI with a new count (4) updates the existing DTC rather than
            // adding a new one.
            Feed(core, 0x18FECA00, Bytes("40 00 64 00 01 04 FF FF"));
            // A DM1 with no DTC and all lamps off makes the known DTC inactive and raises the
            // zero-faults event. NotEmptyAlready is true because faults were reported before.
            Feed(core, 0x18FECA00, Bytes("00 00 00 00 00 00 FF FF"));
            Assert.Equal(new[] { "new 3", "update 4", "active False" }, events);
            Assert.False(Assert.Single(dm.DM_Collection_In.SAE_ItemList).IsActive);
            Assert.True(zero.NotEmptyAlready);
            Assert.Equal(J1939_DM_MessageTypeEnum.DM1, zero.DM_Item.DM_Type);
        }

        [Fact]
        public void Dm1_out_needs_an_active_dtc_or_the_zero_fault_flag_and_goes_by_bam_when_long()
        {
            List<Frame> sent = new List<Frame>();
            J1939Core core = Core(0x21, sent);
            DmTransmitter dm = core.Get_DM_Transmitter();
            // With transmit mode on but no DTCs, ProcessPeriodic sends nothing until
            // SendZeroActiveFaultsDM1 is set.
            dm.SetTransmitMode(true);
            core.ProcessPeriodic();
            Assert.Empty(sent);
            dm.SendZeroActiveFaultsDM1 = true;
            core.ProcessPeriodic();
            // The zero-fault DM1 is two zero lamp bytes, a zero DTC, and two 0xFF pad bytes.
            Assert.Equal(Bytes("00 00 00 00 00 00 FF FF"), Assert.Single(sent).Data);

            sent.Clear();
            dm.Add_DTC_Out(J1939_DM_MessageTypeEnum.DM1, 100, 1, 3, new J1939_DM_WholeMessageStatus_Full(0x40, 0x00));
            // A null status is accepted. DM1 packing then carries the lamps of the whole DTC list.
            dm.Add_DTC_Out(J1939_DM_MessageTypeEnum.DM1, 190, 4, 5, null);
            Assert.Equal(2, dm.DTC_Collection_Out.Count);
            core.ProcessPeriodic();
            core.TimeStamp = 1;
            // Two lamp bytes plus two DTCs make 10 bytes, which is more than 8, so DM1 starts with
            // a BAM announcement from 0x21. One millisecond later still only the announcement has
            // been sent.
            Assert.Equal(0x1CECFF21u, Assert.Single(sent).ID);
            Assert.Equal(Bytes("20 0A 00 02 FF CA FE 00"), sent[0].Data);
        }

        [Fact]
        public void Dm2_and_dm3_requests_are_answered_or_refused_by_their_support_flags()
        {
            List<Frame> sent = new List<Frame>();
            J1939Core core = Core(0x21, sent);
            DmTransmitter dm = core.Get_DM_Transmitter();
            int dm2 = 0, dm3 = 0;
            dm.OnDM2 += (s, e) => dm2++;
            dm.OnDM3 += (s, e) => dm3++;
            // A DM2 DTC is queued so that a supported DM2 request has something to report.
            dm.Add_DTC_Out(J1939_DM_MessageTypeEnum.DM2, 190, 4, 5, null);

            // A request (PGN 0xEA00) from 0xF9 to 0x21 for PGN 0xFECB (DM2). DM2 support is off,
            // so no DM2 follows.
            Feed(core, 0x18EA21F9, 0xCB, 0xFE, 0x00);
            Assert.Equal(0x18E8F921u, sent[0].ID);
            // The acknowledgement frame has control byte 1 (negative), the requester's address
            // 0xF9, and the requested PGN CB FE 00.
            Assert.Equal(Bytes("01 FF FF FF F9 CB FE 00"), sent[0].Data);
            dm.DM2_Support = dm.DM3_Support = true;
            // Once support is on, a global request (destination 0xFF) is answered with DM2 itself:
            // zero lamps for the null status, then SPN 190, FMI 4, count 5.
            Feed(core, 0x18EAFFF9, 0xCB, 0xFE, 0x00);
            Assert.Equal(0x18FECB21u, sent[1].ID);
            Assert.Equal(Bytes("00 00 BE 00 04 05 FF FF"), sent[1].Data);
            // A DM3 request (0xFECC) gets a positive acknowledgement (control byte 0) and clears
            // the DM2 list.
            Feed(core, 0x18EA21F9, 0xCC, 0xFE, 0x00);
            Assert.Equal(Bytes("00 FF FF FF F9 CC FE 00"), sent[2].Data);
            Assert.Equal(0, dm.DTC_Collection_Out.Count);
            // Each event fired only for the request that was served, not for the refused DM2
            // request.
            Assert.Equal((1, 1), (dm2, dm3));

            // A request to another node is not answered; the listener's requests and the NACK it gets.
            Feed(core, 0x18EA22F9, 0xCB, 0xFE, 0x00);
            Assert.Equal(3, sent.Count);
            DmMonitor listener = core.Get_DM_Listener();
            // DM3_Request sends a request PGN to 0x30 with the requested PGN 0xFECC in its first
            // three bytes.
            listener.DM3_Request(0x30);
            Assert.Equal(0x18EA3021u, sent[3].ID);
            Assert.Equal(Bytes("CC FE 00"), sent[3].Data.Take(3));
            J1939_AcknowledgeReceivedEventArgs nack = null;
            listener.DM3_NACK_Response += e => nack = e;
            // A negative acknowledgement from 0x30 to 0x21 naming PGN 0xFECC is reported through
            // DM3_NACK_Response.
            Feed(core, 0x18E82130, Bytes("01 FF FF FF 21 CC FE 00"));
            Assert.Equal((J1939_MA_AcknowledgementEnum.NegativeAcknowledgement, 65228u, (byte)0x30), (nack.AckType, nack.RequestedPGN, nack.SourceAddress));
        }

        #endregion

        [Fact]
        public void Request_for_address_claim_is_answered_with_the_name_and_claims_are_collected()
        {
            List<Frame> sent = new List<Frame>();
            J1939Core core = Core(0x21, sent);
            NetworkManagementImpl network = core.GetNetworkManagement();
            network.NAME = new J1939_NetworkMember { IdentityNumber = 0x12345, ManufacturerCode = 9, Function = 3, IndustryGroup = 1, ArbitraryAddressCapable = true };
            List<AddressClaimReceivedEventArgs> claims = new List<AddressClaimReceivedEventArgs>();
            network.AddressClaimReceived += claims.Add;

            // A global request from 0x30 for PGN 0xEE00 (address claimed) makes the core send its
            // claim.
            Feed(core, 0x18EAFF30, 0x00, 0xEE, 0x00);
            Frame claim = Assert.Single(sent);
            Assert.Equal(0x18EEFF21u, claim.ID);
            Assert.Equal(((I_NetworkManagement)network).NAME, BitConverter.ToUInt64(claim.Data, 0));
            // The NAME packs little-endian: identity 0x12345 fills 21 bits (45 23 and the low bits
            // 0x01). Manufacturer 9 goes in 11 bits from bit 21 (0x20 added to byte 2, 0x01 in
            // byte 3). Function 3 is in byte 5. Industry group 1 at bits 4-6 plus the
            // arbitrary-address bit 7 give 0x90.
            Assert.Equal(Bytes("45 23 21 01 00 03 00 90"), claim.Data);

            Feed(core, 0x18EEFF40, claim.Data);
            // Two identical claims from 0x40 raise the event twice, but NetworkMembers keeps one
            // entry for the repeated NAME.
            Feed(core, 0x18EEFF40, claim.Data);
            Assert.Equal(0x12345u, Assert.Single(network.NetworkMembers).IdentityNumber);
            Assert.Equal(new byte[] { 0x40, 0x40 }, claims.Select(c => c.SourceAddress));

            // Destination 255 makes the request global; the requested PGN 0xEE00 is in its first
            // three bytes.
            network.SendRequestForAddressClaim(255);
            Assert.Equal(0x18EAFF21u, sent[1].ID);
            Assert.Equal(Bytes("00 EE 00"), sent[1].Data.Take(3));
        }

        [Fact]
        public void Trace_recorded_and_played_back_keeps_its_order_and_gaps()
        {
            J1939Core tracerCore = Core(0xF0, new List<Frame>());
            // In tracer mode, received frames are recorded instead of decoded or answered.
            tracerCore.TracerMode = true;
            TraceRecorder tracer = tracerCore.Get_PGN_Tracer();
            int shown = 0;
            tracer.TraceItem_Receive += e => shown++;
            // This frame is polled while the tracer is inactive, so it is neither shown nor
            // recorded. The third argument becomes the recorded timestamp.
            tracerCore.ManagePacketCAN(0x0CF00400, Eec1_2500, 1000);
            tracerCore.PollReceive();
            tracer.Active = true;
            tracerCore.ManagePacketCAN(0x0CF00400, Eec1_2500, 1000);
            tracerCore.ManagePacketCAN(0x18EA2130, new byte[] { 0xCB, 0xFE, 0 }, 1100);
            tracerCore.PollReceive();
            Assert.Equal(2, shown);
            // The second recorded item is the request. Its destination comes from the PDU1 ID, and
            // its timestamp is the 1100 passed in.
            SAE_TraceRecordItem request = (SAE_TraceRecordItem)tracer.TraceRecordItem_Collection_In[1];
            Assert.Equal((59904u, (byte)0x30, (byte?)0x21, 1100L), (request.PGN_Number, request.SourceAddress, request.DestinationAddress, request.TimeStamp));
            // Recorded, not decoded or answered.
            Assert.Equal(0, tracerCore.Get_SPN_Listener().SPN_Collection_In.Count);

            List<Frame> sent = new List<Frame>();
            J1939Core playerCore = Core(0xF8, sent);
            TracePlayer player = playerCore.Get_PGN_Player();
            int sendEvents = 0;
            player.ItemSend += (s, e) => sendEvents++;
            player.Active = true;
            foreach (SAE_Item_Base item in tracer.TraceRecordItem_Collection_In.SAE_ItemList)
                player.Add_TraceItem_Out((SAE_TraceRecordItem)item);
            // Playback starts at 500 and sends the first frame at once. Each later frame waits the
            // recorded gap after the one before, here 100 ms.
            playerCore.TimeStamp = 500;
            player.StartReplay();
            playerCore.TimeStamp = 550;
            Assert.Equal(new[] { 0x0CF00400u }, sent.Select(f => f.ID));
            // Pausing at 550 and resuming at 700 adds 150 ms to the wait. The second frame
            // therefore falls due about 750: still pending at 749, sent by 751.
            player.PauseReplay();
            playerCore.TimeStamp = 700;
            player.ContinueReplay();
            playerCore.TimeStamp = 749;
            Assert.Single(sent);
            playerCore.TimeStamp = 751;
            Assert.Equal(new[] { 0x0CF00400u, 0x18EA2130u }, sent.Select(f => f.ID));
            Assert.Equal(2, sendEvents);

            player.StopReplay();
            // StopReplay clears WasSent on the output items, and no further frame leaves even as
            // the clock runs on.
            Assert.False(((SAE_TraceRecordItem)player.TraceRecordItem_Collection_Out[0]).WasSent);
            playerCore.TimeStamp = 2000;
            Assert.Equal(2, sent.Count);
        }

        #region Memory access

        private static (J1939Core tool, J1939Core device, MemoryAccessTool maTool, MemoryAccessDevice maDevice) MemoryAccessPair()
        {
            J1939Core tool = Core(0x21, new List<Frame>()), device = Core(0x30, new List<Frame>());
            // Tool 0x21 and device 0x30 share one bus, so memory access requests and responses
            // pass between them during Pump.
            Bus(tool, device);
            return (tool, device, tool.Get_MA_Tool(), device.Get_MA_Device());
        }

        [Fact]
        public void Memory_read_is_served_by_the_device_to_the_tool_over_transport()
        {
            var (tool, device, maTool, maDevice) = MemoryAccessPair();
            byte[] memory = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
            // The device answers a read with these 20 bytes. That is more than 8, so they travel
            // by transport protocol.
            maDevice.GetData_ReadCommand += e => e.TransportDataBytes = memory;
            object read = null;
            J1939_MA_ProgressProperties progress = null;
            // The tool's callback receives the payload and the progress record. The Direct-mode
            // progress carries the requested address 0x1000.
            maTool.MA_ProcessData_ReadCommand = (mode, sa, da, p, data) => { read = data; progress = p; };

            SAE_Item_MA_RequestSession session = maTool.StartMemoryAccessRequestSession_Read(J1939_MA_MemoryAccessModeEnum.Direct, 0x30, 0, new[] { 0x1000 }, 20);
            Pump(tool, device);
            Assert.Equal(memory, read);
            Assert.Equal(0x1000, ((J1939_MA_ProgressProperties_DirectAccess)progress).MemoryAddress);
            // After the data arrives, both the tool's and the device's sessions end as inactive.
            Assert.False(session.IsActive);
            Assert.False(maDevice.RQ_R_Sessions[0].IsActive);
        }

        [Fact]
        public void Memory_write_with_a_short_key_reaches_the_device_and_a_busy_device_or_wrong_key_refuses()
        {
            var (tool, device, maTool, maDevice) = MemoryAccessPair();
            J1939Core other = Core(0x22, new List<Frame>());
            // A third core at 0x22 shares the bus with the device only. Its request competes with
            // the tool's open write session.
            Bus(other, device);
            maDevice.GetSecurityLevel += e => { e.Security = J1939_MA_MemoryAccessSecurityEnum.RequiredShortKey; e.Seed = 0x1234; };
            // The device asks for a short key with seed 0x1234 and accepts only 0x1235. The tool's
            // handler produces exactly that key.
            maDevice.KeyIsValid += e => e.IsValid = e.Key == 0x1234 + 1;
            maTool.MA_GetKey += e => e.Key = e.Seed + 1;
            byte[] written = null;
            maDevice.ProcessData_WriteCommand = (mode, sa, da, p, data) => written = (byte[])data;
            List<J1939_MA_MemoryAccessStatusEnum> toolGot = new List<J1939_MA_MemoryAccessStatusEnum>(), otherGot = new List<J1939_MA_MemoryAccessStatusEnum>();
            // Only the device's memory access responses (ID prefix 0x18D8) are sorted, by
            // destination byte. The status is taken from bits 1-3 of data byte 1.
            device.Tx_Message += e => { if (e.ID >> 16 == 0x18D8) ((e.ID >> 8 & 0xFF) == 0x21 ? toolGot : otherGot).Add((J1939_MA_MemoryAccessStatusEnum)(e.Data[1] >> 1 & 7)); };

            SAE_Item_MA_RequestSession session = maTool.StartMemoryAccessRequestSession_Write(J1939_MA_MemoryAccessModeEnum.Spacial, 0x30, 0, new[] { 2, 0x40 }, 3, new byte[] { 7, 8, 9 });
            // Polling the device once lets it start the tool's session before the other core asks.
            // This makes the other core's read the one that meets a busy device.
            device.PollReceive();
            other.Get_MA_Tool().StartMemoryAccessRequestSession_Read(J1939_MA_MemoryAccessModeEnum.Direct, 0x30, 0, new[] { 0 }, 1);
            Pump(tool, device, other);
            Assert.Equal(new byte[] { 7, 8, 9 }, written);
            // The tool's write gets Proceed twice (seed, then after the key) and
            // OperationCompleted. The other core gets a single Busy.
            Assert.Equal("Proceed Proceed OperationCompleted", string.Join(" ", toolGot));
            Assert.Equal("Busy", string.Join(" ", otherGot));
            Assert.False(session.IsActive);

            // Handlers run in the order they were added, so this later handler overwrites the
            // correct key with 0. The device rejects it and the write fails.
            maTool.MA_GetKey += e => e.Key = 0;
            session = maTool.StartMemoryAccessRequestSession_Write(J1939_MA_MemoryAccessModeEnum.Direct, 0x30, 0, new[] { 0 }, 1, new byte[] { 1 });
            Pump(tool, device);
            Assert.Equal(J1939_MA_MemoryAccessStatusEnum.OperationFailed, toolGot.Last());
            Assert.False(session.IsActive);
        }

        #endregion

        [Fact]
        public void Descriptions_and_manufacturers_come_from_the_shipped_lists_and_stay_empty_when_unknown()
        {
            J1939Core core = new J1939Core();
            SPN_DescriptionEventArgs spn = new SPN_DescriptionEventArgs { SPN_Number = 190 }, noSpn = new SPN_DescriptionEventArgs { SPN_Number = 9999 };
            PGN_DescriptionEventArgs pgn = new PGN_DescriptionEventArgs { PGN_Number = 61444 }, noPgn = new PGN_DescriptionEventArgs { PGN_Number = 0xFF33 };
            // Lookups fill the passed event args. Unknown numbers leave the name, unit and label
            // as empty strings rather than null.
            core.Get_SPN_Description(spn);
            core.Get_SPN_Description(noSpn);
            core.Get_PGN_Description(pgn);
            core.Get_PGN_Description(noPgn);
            Assert.Equal(("Engine Speed", "rpm"), (spn.SPN_Name, spn.SPN_Unit));
            Assert.Equal(("", ""), (noSpn.SPN_Name, noSpn.SPN_Unit));
            Assert.Equal("Electronic Engine Controller 1", pgn.PGN_Label);
            Assert.Equal("", noPgn.PGN_Label);
            Assert.Equal(61444u, core.GetPgnInfo(61444).Definition.PGN_Number);
            // The shipped PGN entry for 61444 and the SPN lookup for 190 return the same
            // description object.
            Assert.Same(core.GetPgnEntry(61444, 0, true).Description, core.GetSpnInfo(190));

            Assert.Equal("Caterpillar Inc.", core.FindManufacturer(9).Name);
            // An unknown manufacturer code gives null.
            Assert.Null(core.FindManufacturer(2047));
        }

        [Fact]
        public void Send_thread_takes_due_frames_until_stopped()
        {
            List<Frame> sent = new List<Frame>();
            J1939Core core = Core(0x21, sent);
            Ecu ecu = core.Get_PGN_Transmitter();
            // EEC1 from this core, with repetition rate 100 ms, active, with transmission enabled.
            SAE_Item_PGN_Full item = ecu.Add_PGN_Out(61444, null, 0, 0);
            item.IsActive = true;
            item.CustomRepRate = 100;
            ecu.PGN_TransmitEnable = true;

            // The send thread checks due frames by itself, so a clock of 101 makes the frame due
            // without any call from the test.
            core.StartThread_TX();
            core.TimeStamp = 101;
            // The wait is polled in 5 ms steps up to about 1 s, so a slow thread start does not
            // fail the test.
            for (int i = 0; i < 200 && sent.Count == 0; i++)
                Thread.Sleep(5);
            core.StopThread_TX();
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, Assert.Single(sent).Thread);
            // After the thread stops, setting TimeStamp sends the next due frame on the calling
            // thread.
            core.TimeStamp = 202;
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, sent[1].Thread);
        }

        [Fact]
        public void Long_pgn_repeats_at_its_rate_by_bam_and_by_rts_cts_and_its_rows_stay_active()
        {
            List<Frame> sent = new List<Frame>();
            J1939Core core = Core(0x21, sent), peer = Core(0x30, new List<Frame>());
            Bus(core, peer);
            ProprietaryDataList list = new ProprietaryDataList();
            // Definitions are registered under this core's own address (0x21), so its outgoing
            // 20-byte PGN 0xEF00 can be packed.
            list.ProprietaryDataCollection.Add(new ProprietaryDataEntry { SourceAddress = 0x21, InternalData = Definitions(0xEF00, 0xEF, 20) });
            core.UpdateProp_SPN(list.ToXmlString());
            Ecu ecu = core.Get_PGN_Transmitter();
            ecu.PGN_TransmitEnable = true;
            // One row is broadcast (null destination) and one is addressed to 0x30. A 20-byte PGN
            // needs BAM for the first and RTS/CTS with the peer for the second.
            SAE_Item_PGN_Full[] rows = { ecu.Add_PGN_Out(0xEF00, null, 0, 0), ecu.Add_PGN_Out(0xEF00, 0x30, 0, 0) };
            foreach (SAE_Item_PGN_Full row in rows)
            {
                row.CustomRepRate = 1000;
                row.IsActive = true;
            }

            // 20 Pump calls at 200 ms each run both clocks to about 4 s.
            for (int i = 0; i < 20; i++)
                Pump(core, peer);

            // About 4 s: each row starts a transfer (BAM, or RTS answered by CTS) once a second.
            Assert.InRange(sent.Count(f => f.ID == 0x1CECFF21 && f.Data[0] == 0x20), 3, 4);
            Assert.InRange(sent.Count(f => f.ID == 0x1CEC3021 && f.Data[0] == 0x10), 3, 4);
            // Each RTS transfer must complete with 3 data packets (20 bytes at 7 per packet),
            // which needs the peer's CTS to come back over the bus.
            Assert.Equal(3 * sent.Count(f => f.ID == 0x1CEC3021 && f.Data[0] == 0x10), sent.Count(f => f.ID == 0x1CEB3021));
            Assert.All(rows, r => Assert.True(r.IsActive));
        }

        [Fact]
        public void Pgn_read_back_without_its_definition_takes_the_proprietary_one_of_its_address()
        {
            J1939Core core = Core(0x21, new List<Frame>());
            ProprietaryDataList list = new ProprietaryDataList();
            list.ProprietaryDataCollection.Add(new ProprietaryDataEntry { SourceAddress = 0x21, InternalData = Definitions(0xEF00, 0xEF, 20) });
            core.UpdateProp_SPN(list.ToXmlString());
            // The item carries only its number, source and data, with no description, as if loaded
            // from saved data.
            SAE_Item_PGN_Full loaded = new SAE_Item_PGN_Full { PGN_Number = 0xEF00, SourceAddress = 0x21, Data = new byte[20] };

            // Add_PGN_Out finds no standard definition for 0xEF00. It takes the proprietary one
            // registered for source 0x21, whose label is "Own".
            core.Get_PGN_Transmitter().Add_PGN_Out(loaded);
            Assert.Equal("Own", loaded.Description.PGN_Label);
        }

        [Fact]
        public void Controller_clock_counts_milliseconds_and_its_refused_licence_drops_received_frames()
        {
            Zaltarix_J1939_Controller controller = new Zaltarix_J1939_Controller();
            // The controller's gate drops received frames before they reach its core, so even
            // after polling nothing is decoded.
            controller.ManagePacketCAN(0x0CF00400, Eec1_2500, 0);
            Application.DoEvents();
            controller.ManagePacketCAN(0x0CF00400, Eec1_2500, 0);
            controller._j1939_Controller.PollReceive();
            Assert.Equal(0, controller.Get_SPN_Listener().SPN_Collection_In.Count);

            // The clock starts after 1 s and then adds 15 per 15 ms.
            Thread.Sleep(1500);
            // From about 1 s of 1.5 s at 15 per 15 ms, roughly 500 is expected. The wide range
            // allows for timer jitter.
            ulong time = controller._j1939_Controller.TimeStamp;
            controller.Dispose();
            Assert.InRange(time, 200UL, 650UL);
            // Disposing stops the clock.
            Thread.Sleep(50);
            time = controller._j1939_Controller.TimeStamp;
            Thread.Sleep(100);
            Assert.Equal(time, controller._j1939_Controller.TimeStamp);
        }

        #region Multi-controller

        private static Zaltarix_J1939_MultiController Multi(List<Frame> sent, params byte[] addresses)
        {
            Zaltarix_J1939_MultiController multi = new Zaltarix_J1939_MultiController();
            // The multi-controller reports the frames of all its ECUs through one event; the
            // sending thread is not recorded here.
            multi.Tx_Message += e => sent.Add(new Frame { ID = e.ID, Data = (byte[])e.Data.Clone() });
            foreach (byte sa in addresses)
            {
                multi.Add_SA(sa);
                // Each ECU's timer is stopped so TimeStamp moves only when a test sets it.
                multi.controllers[sa].timestampTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            return multi;
        }

        [Fact]
        public void Ecu_of_the_multi_controller_sends_its_dm1_and_answers_dm2()
        {
            List<Frame> sent = new List<Frame>();
            using (Zaltarix_J1939_MultiController multi = Multi(sent, 0x10))
            {
                J1939Core core = multi.controllers[0x10]._j1939_Controller;
                SAE_Items_DM_Collection dtcs = new SAE_Items_DM_Collection();
                dtcs.AddItem(Dtc(J1939_DM_MessageTypeEnum.DM1, 100, 1, 3));
                dtcs.AddItem(Dtc(J1939_DM_MessageTypeEnum.DM2, 190, 4, 5));
                // The DTC list is handed over as XML, the way saved data is loaded into ECU 0x10.
                multi.TransmittedItemsFromString_XML_DM(0x10, dtcs.ToXML_string(false));
                multi.SetTransmittMode_DM(0x10, true);
                core.ProcessPeriodic();
                Assert.Equal(0x18FECA10u, sent[0].ID);
                // DM1 from 0x10 holds only the DM1 DTC, with lamp byte 0x40 from its status.
                Assert.Equal(Bytes("40 00 64 00 01 03 FF FF"), sent[0].Data);

                multi.Get_DM_Transmitter(0x10).DM2_Support = true;
                Feed(core, 0x18EA10F9, 0xCB, 0xFE, 0x00);
                Assert.Equal(0x18FECB10u, sent[1].ID);
                // The DM2 reply carries the DM2 DTC's own lamp byte 0x40, unlike the null-status
                // DTC of the single-core test.
                Assert.Equal(Bytes("40 00 BE 00 04 05 FF FF"), sent[1].Data);

                // Deselected DTCs leave a DM1 with none.
                multi.All_DTC_Selection(0x10, false);
                core.ProcessPeriodic();
                Assert.Equal(2, sent.Count);
            }
        }

        [Fact]
        public void Spn_values_set_on_an_ecu_leave_in_their_pgn_bytes_at_its_rate()
        {
            List<Frame> sent = new List<Frame>();
            List<TransmittModeChangesEventArgs> modes = new List<TransmittModeChangesEventArgs>();
            using (Zaltarix_J1939_MultiController multi = Multi(sent, 0x10, 0x11))
            {
                multi.TransmittModeChanges += modes.Add;
                J1939Core core = multi.controllers[0x10]._j1939_Controller;
                // The transmitter is cast to Ecu to read its source address, which matches the key
                // it was added under.
                Ecu ecu = (Ecu)multi.Get_SPN_Transmitter(0x10);
                Assert.Equal(0x10, ecu.source_address);
                // Adding SPN 190 brings in its parent PGN 61444, and its value is packed into that
                // PGN's bytes.
                ecu.Add_SPN_Out(190, null).Value = 2500;
                multi.All_SPN_Selection(0x10, true);
                multi.SetTransmittMode_SPN(0x10, true);
                // Setting the same mode twice raises TransmittModeChanges only once, as the list
                // of mode events later shows.
                multi.SetTransmittMode_SPN(0x10, true);

                core.TimeStamp = 20;
                Assert.Empty(sent);
                // Sends happen at 21 and 42, but not at 20 or 41: a frame goes when more than 20
                // ms have passed since the last one.
                core.TimeStamp = 21;
                core.TimeStamp = 41;
                core.TimeStamp = 42;
                Assert.Equal(2, sent.Count);
                Assert.All(sent, f => Assert.Equal(0x0CF00410u, f.ID));
                Assert.All(sent, f => Assert.Equal(Eec1_2500, f.Data));
                // Deselecting all SPNs stops transmission of their PGN, so nothing more is sent up
                // to 100.
                multi.All_SPN_Selection(0x10, false);
                core.TimeStamp = 100;
                Assert.Equal(2, sent.Count);

                // Saved items load on another ECU and are sent from it.
                multi.TransmittedItemsFromString_XML_SPN(0x11, multi.Get_SPN_data(0x10).ToXML_string(false));
                SAE_Item_SPN_Full copy = (SAE_Item_SPN_Full)Assert.Single(multi.Get_SPN_data(0x11).SAE_ItemList);
                Assert.Equal((2500.0, (byte)0x11, 61444u), (copy.Value.Value, copy.ParentPGN.SourceAddress, copy.ParentPGN.PGN_Number));

                multi.SetTransmittMode_SPN(0x10, false);
                // Only ECU 0x10's mode changes are reported: one on and one off. The SourceType
                // value 1 is as the event gives it.
                Assert.Equal(new[] { (1, 0x10, true), (1, 0x10, false) }, modes.Select(m => (m.SourceType, (int)m.SourceAddress, m.TranmsittMode)));
                multi.SendAddressClaimed(0x11, 255);
                // A claim sent for ECU 0x11 goes out with 0x11 as its source.
                Assert.Equal(0x18EEFF11u, sent.Last().ID);

                // Adding an address already present adds no controller. An unknown address gives
                // null, and after Clear every lookup gives null.
                multi.Add_SA(0x10);
                Assert.Equal(2, multi.controllers.Count);
                Assert.Null(multi.Get_SPN_Transmitter(0x12));
                multi.Clear();
                Assert.Null(multi.Get_SPN_data(0x10));
            }
        }

        #endregion
    }
}
