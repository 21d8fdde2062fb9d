/*
 * Checks the definition layer: PgnFilter.LoadDefinitions for the shipped PGN and SPN data,
 * DefaultPgnSource for definitions built on demand, ProprietaryDataList for per-sender proprietary
 * entries and their XML form, SetUndocumented for extra definitions merged over the shipped set,
 * and SpnEntryList for laying out, encoding and decoding a run of SPNs. The three private helpers
 * build small definition graphs by hand. That way each test works on its own PgnFilter or on a
 * freshly loaded shipped one and shares no state with the others.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration;

namespace Tests
{
    /// <summary>
    /// The PGN/SPN definition source: shipped data, generic definitions, proprietary and
    /// undocumented definitions, and the auto-UI SPN layout built on it.
    /// </summary>
    public class DefinitionTests
    {
        /// <summary>
        /// Builds a bare definition whose PDU format is the PGN's second byte. The cast to byte
        /// drops any data-page bits above it, so 65305 (0xFF19) gives 0xFF. Priority, PDU specific
        /// and SPNs stay at their defaults.
        /// </summary>
        private static PgnDefinition Pgn(uint number, int length)
        {
            return new PgnDefinition { PGN_Number = number, DataLength = length, PDU_Format = (byte)(number >> 8), Description = new PgnDescription { PGN_Number = (int)number } };
        }

        /// <summary>
        /// Names the SPN "S" plus its number and links it both ways to the parent PGN, as the
        /// shipped data is linked. A null parent leaves it unlinked, which the auto-UI tests rely
        /// on. The SPN always goes into the filter's standard SPN list, through which the tests
        /// reach it by number.
        /// </summary>
        private static Spn AddSpn(PgnFilter filter, PgnDefinition parent, uint number, int startByte, int length, SlotInfo slot)
        {
            Spn spn = new Spn { SPN_Number = number, Slot = slot, Description = new SpnDescription { SPN_Name = "S" + number } };
            spn.PropertiesSPN = new SpnProperties { StartPosByte = startByte, Length = length };
            if (parent != null)
            {
                spn.ParentPGNs.Add(parent);
                parent.SPNs.Add(spn);
            }
            filter.ListOf_Standard_SPN.Add(spn);
            return spn;
        }

        /// <summary>
        /// A null source address makes this the shared entry that serves any sender without an
        /// entry of its own, as the lookup test shows.
        /// </summary>
        private static ProprietaryDataEntry Entry(byte? sa, uint pgn, int length)
        {
            ProprietaryDataEntry entry = new ProprietaryDataEntry { SourceAddress = sa };
            entry.InternalData.ListOf_Standard_PGN.Add(Pgn(pgn, length));
            return entry;
        }

        [Fact]
        public void Shipped_definitions_give_pgn_and_linked_spn()
        {
            PgnFilter filter = PgnFilter.LoadDefinitions();

            // 61444 is 0xF004, and its PDU format 0xF0 (240) is at or above 240. That makes it
            // PDU2, so its low byte 4 is a group extension rather than a destination, hence
            // IsNotDestinationSpecific.
            PgnDefinition eec1 = filter.GetPgn(61444);
            Assert.Equal(240, eec1.PDU_Format);
            Assert.Equal(4, eec1.PDU_Specific);
            Assert.Equal(3, eec1.Priority);
            Assert.Equal(PDUTypeEnum.PDU_2, eec1.PDUType);
            Assert.True(eec1.Description.IsNotDestinationSpecific);
            Assert.Equal("EEC1", eec1.Description.PGN_Acronym);

            // SPN 190 is read from byte 3 as a 16-bit value in steps of 0.125. The two Single
            // checks prove loading links it to exactly one parent and one child, not twice.
            Spn speed = filter.FindSpn(190);
            Assert.Equal(0.125, speed.Slot.Scaling);
            Assert.Equal(3, speed.PropertiesSPN.StartPosByte);
            Assert.Equal(16, speed.PropertiesSPN.Length);
            Assert.Same(eec1, Assert.Single(speed.ParentPGNs));
            Assert.Same(speed, Assert.Single(eec1.SPNs));

            // 59904 is 0xEA00, and PDU format 234 is below 240, so it is PDU1, with a three-byte
            // payload.
            PgnDefinition request = filter.GetPgn(59904);
            Assert.Equal(PDUTypeEnum.PDU_1, request.PDUType);
            Assert.Equal(234, request.PDU_Format);
            Assert.Equal(3, request.DataLength);
            Assert.True(filter.Contains_PGN(60416));
            // The library's transport connection constant must resolve to a shipped definition
            // named TP.CM.
            Assert.Equal("TP.CM", filter.GetPgn(Zaltarix.SAE_J1939.SAE_Interface.SAE_J1939_Defines.STANDARD_TRANSPORT_CM).Description.PGN_Acronym);
            // Proprietary PGNs are not shipped, so a project's own definitions are not hidden.
            Assert.False(filter.Contains_PGN(65305));
            Assert.Null(filter.FindSpn(2551));
        }

        [Fact]
        public void Default_source_splits_pdu1_and_pdu2()
        {
            // DefaultPgnSource is given no data; it derives every definition from the PGN number
            // alone.
            DefaultPgnSource source = new DefaultPgnSource();

            // 0xFF19 splits into PDU format 0xFF and low byte 0x19. Being PDU2, the low byte is
            // both PDU specific and group extension. The 0xFF format is named PropB and gets an
            // 8-byte length and priority 6.
            PgnDefinition propB = source.GetPgn(0xFF19);
            Assert.Equal(PDUTypeEnum.PDU_2, propB.PDUType);
            Assert.Equal(0x19, propB.PDU_Specific);
            Assert.Equal(0x19, propB.GroupExtension);
            Assert.Equal("PropB", propB.Description.PGN_Acronym);
            Assert.True(propB.Description.IsNotDestinationSpecific);
            Assert.Equal(8, propB.DataLength);
            Assert.Equal(6, propB.Priority);

            // Reading 0x3EF00 from the top gives extended data page 1, data page 1, PDU format
            // 0xEF and PDU specific 0. Since 0xEF is below 240 this is PDU1, the PropA format,
            // whose low byte would be a destination and is left at zero here.
            PgnDefinition propA = source.GetPgn(0x3EF00);
            Assert.Equal(PDUTypeEnum.PDU_1, propA.PDUType);
            Assert.Equal(0, propA.PDU_Specific);
            Assert.Equal(1, propA.ExtendedDataPage);
            Assert.Equal(1, propA.DataPage);
            Assert.Equal("PropA", propA.Description.PGN_Acronym);
            Assert.False(propA.Description.IsNotDestinationSpecific);

            // A PGN outside the proprietary formats still gets a definition, but with no acronym.
            Assert.Equal("", source.GetPgn(0xFEEE).Description.PGN_Acronym);
            // Every call builds a fresh definition, so a caller may change what it receives
            // without changing later results.
            Assert.NotSame(source.GetPgn(0xFF19), propB);
        }

        [Fact]
        public void Proprietary_definition_for_the_source_address_comes_before_the_shared_one()
        {
            ProprietaryDataList list = new ProprietaryDataList();
            list.ProprietaryDataCollection.Add(Entry(null, 65305, 4));
            list.ProprietaryDataCollection.Add(Entry(0x21, 65305, 12));

            // The lookup prefers the entry whose source address matches the sender. 0x22 has no
            // entry and falls back to the shared one. Passing true sends even 0x21 to the shared
            // entry.
            Assert.Equal(12, list.FindPgn(65305, 0x21).DataLength);
            Assert.Equal(4, list.FindPgn(65305, 0x22).DataLength);
            Assert.Equal(4, list.FindPgn(65305, 0x21, true).DataLength);

            // The database asks its own definitions first, then the proprietary entry for the sender.
            PgnFilter filter = PgnFilter.LoadDefinitions();
            filter.Proprietary = list;
            // 61444 is added to the 0x21 entry after the list is attached. The lookup still gives
            // the shipped 8 bytes over this 2-byte one, while 65305, which is not shipped, comes
            // from the entry for 0x21.
            list.ProprietaryDataCollection[1].InternalData.ListOf_Standard_PGN.Add(Pgn(61444, 2));
            Assert.Equal(12, filter.GetPGN_DescriptionItem_Instance(65305, 0x21).DataLength);
            Assert.Equal(8, filter.GetPGN_DescriptionItem_Instance(61444, 0x21).DataLength);
            // 65300 is neither shipped nor in any entry, so the lookup yields null rather than a
            // generated default.
            Assert.Null(filter.GetPGN_DescriptionItem_Instance(65300, 0x21));
        }

        [Fact]
        public void Proprietary_list_round_trips_through_xml_with_slots()
        {
            ProprietaryDataList list = new ProprietaryDataList();
            ProprietaryDataEntry entry = Entry(0x21, 65305, 8);
            // The same slot instance goes both into the entry's Slots list and onto the SPN, so
            // the round trip can show that loading keeps it as one object.
            SlotInfo slot = new SlotInfo { ID = 1, ID_str = "P1", Scaling = 0.5, Offset = -40, RangeFrom = -40, RangeTo = 87.5, Bit_Length = 8 };
            entry.InternalData.Slots.Add(slot);
            // The SPN sits at byte 2 with 8 bits and hangs under the entry's own 65305 definition.
            AddSpn(entry.InternalData, entry.FindPgn(65305), 520000, 2, 8, slot);
            list.ProprietaryDataCollection.Add(entry);
            list.ProprietaryDataCollection.Add(Entry(null, 65280, 3));

            ProprietaryDataList loaded = ProprietaryDataList.FromXmlString(list.ToXmlString());

            Assert.Equal(2, loaded.ProprietaryDataCollection.Count);
            // Entries come back in their saved order, and a null source address stays null rather
            // than turning into a number.
            Assert.Equal((byte?)0x21, loaded.ProprietaryDataCollection[0].SourceAddress);
            Assert.Null(loaded.ProprietaryDataCollection[1].SourceAddress);
            // The shared entry answers for 0x40, which has no entry of its own.
            Assert.Equal(3, loaded.FindPgn(65280, 0x40).DataLength);
            Spn spn = loaded.FindSpn(520000, 0x21);
            Assert.Equal(-40, spn.Slot.Offset);
            Assert.Equal(2, spn.PropertiesSPN.StartPosByte);
            // After loading, SPN and PGN are linked both ways again. The SPN's slot is the very
            // instance held in the Slots list, not a second copy read from the XML.
            Assert.Same(loaded.FindPgn(65305, 0x21), Assert.Single(spn.ParentPGNs));
            Assert.Same(spn, Assert.Single(spn.ParentPGNs[0].SPNs));
            Assert.Same(spn.Slot, Assert.Single(loaded.ProprietaryDataCollection[0].InternalData.Slots));

            // Copy is deep: definitions and slots are new objects with equal values, so editing
            // the copy leaves the original entry untouched.
            ProprietaryDataEntry copy = ProprietaryDataEntry.Copy(entry);
            Assert.Equal((byte?)0x21, copy.SourceAddress);
            Assert.NotSame(entry.FindPgn(65305), copy.FindPgn(65305));
            Assert.NotSame(slot, copy.FindSpn(520000).Slot);
            Assert.Equal(0.5, copy.FindSpn(520000).Slot.Scaling);
        }

        [Fact]
        public void Proprietary_list_reads_null_for_empty_input_and_missing_file()
        {
            // Empty text, null text and a file that does not exist all read as null instead of
            // throwing, so callers must check the result before use.
            Assert.Null(ProprietaryDataList.FromXmlString(""));
            Assert.Null(ProprietaryDataList.FromXmlString(null));
            // A GUID in the file name keeps parallel runs from sharing a file or finding a stale
            // one.
            string file = Path.Combine(Path.GetTempPath(), "defs-" + System.Guid.NewGuid() + ".xml");
            Assert.Null(ProprietaryDataList.LoadFromFile(file));

            ProprietaryDataList list = new ProprietaryDataList();
            list.ProprietaryDataCollection.Add(Entry(0x10, 65306, 5));
            // The finally block deletes the file even when saving, loading or an assertion fails.
            try
            {
                list.SaveToFile(file);
                Assert.Equal(5, ProprietaryDataList.LoadFromFile(file).FindPgn(65306, 0x10).DataLength);
            }
            finally
            {
                File.Delete(file);
            }

            // WriteXml puts the list into the document it is given.
            XmlDocument doc = new XmlDocument();
            list.WriteXml(doc);
            // The root element's name comes from StringTable, and FromXmlNode reads that same
            // element back, so writer and reader must agree on it.
            Assert.Equal(StringTable.GetString(7458), doc.DocumentElement.LocalName);
            Assert.Equal((byte?)0x10, ProprietaryDataList.FromXmlNode(doc.DocumentElement).ProprietaryDataCollection[0].SourceAddress);
        }

        [Fact]
        public void Undocumented_definitions_join_without_hiding_shipped_ones_and_are_replaced()
        {
            // The extra set holds a copy of shipped EEC1 with a smaller length, a new PGN 65300,
            // and a second SPN 190. Each one tests which side wins on a different kind of clash.
            PgnFilter extra = new PgnFilter();
            PgnDefinition eec1Copy = Pgn(61444, 2);
            PgnDefinition own = Pgn(65300, 6);
            extra.ListOf_Standard_PGN.Add(eec1Copy);
            extra.ListOf_Standard_PGN.Add(own);
            AddSpn(extra, eec1Copy, 9001, 6, 8, null);
            AddSpn(extra, own, 9002, 0, 16, null);
            AddSpn(extra, own, 190, 0, 8, null);
            XmlDocument doc = new XmlDocument();
            // The extra set travels as XML: AppendChildrenXml writes its content under a section
            // element, and FromXmlNode rebuilds a filter from that element.
            XmlNode section = doc.AppendChild(doc.CreateElement("s4930"));
            extra.AppendChildrenXml(section, doc);

            PgnFilter filter = PgnFilter.LoadDefinitions();
            filter.SetUndocumented(PgnFilter.FromXmlNode(section));

            // Shipped EEC1 keeps its 8-byte length because the undocumented copy does not replace
            // it. Its SPN 9001 is moved under the shipped instance, so EEC1 now holds 190 and
            // 9001.
            PgnDefinition eec1 = filter.GetPgn(61444);
            Assert.Equal(8, eec1.DataLength);
            Assert.Equal(6, filter.GetPgn(65300).DataLength);
            Assert.Same(eec1, Assert.Single(filter.FindSpn(9001).ParentPGNs));
            Assert.Equal(2, eec1.SPNs.Count);
            Assert.Same(filter.FindSpn(9002), Assert.Single(filter.GetPgn(65300).SPNs));
            // The shipped SPN 190 keeps its 16 bits over the clashing 8-bit one. 65300 lists only
            // 9002, so the clashing SPN is left out entirely.
            Assert.Equal(16, filter.FindSpn(190).PropertiesSPN.Length);
            // 65300 is found through GetPgn yet kept out of the standard list, so the undocumented
            // part can be swapped out as a whole.
            Assert.DoesNotContain(65300u, filter.ListOf_Standard_PGN.ConvertAll(p => p.PGN_Number));

            // Passing null removes the undocumented set. Its PGNs and SPNs vanish, and the SPN it
            // had hung on shipped EEC1 is unlinked again.
            filter.SetUndocumented(null);
            Assert.Null(filter.GetPgn(65300));
            Assert.Null(filter.FindSpn(9001));
            Assert.Single(eec1.SPNs);
        }

        [Fact]
        public void Auto_ui_lays_out_encodes_and_decodes_spns()
        {
            // The filter starts empty, so SpnEntryList.Create sees only the three parentless SPNs
            // added here.
            PgnFilter filter = new PgnFilter();
            SlotInfo one = new SlotInfo { Scaling = 1, Bit_Length = 8 };
            AddSpn(filter, null, 1001, 0, 8, one);
            AddSpn(filter, null, 1002, 0, 16, new SlotInfo { Scaling = 0.125, Bit_Length = 16 });
            AddSpn(filter, null, 1003, 0, 4, one);

            // Create takes three SPNs numbered upward from 1001 and places each one after the
            // previous: 1001 (8 bits) at 0, 1002 (16 bits) at 1 and 1003 (4 bits) at 3. The 4-bit
            // entry still uses a whole byte, so NextPosition is 4.
            SpnEntryList list = SpnEntryList.Create(filter, 1001, 3, new List<object> { 7.0, 1000.0, 5.0 });
            Assert.Equal(new[] { 0, 1, 3 }, list.Items.ConvertAll(e => e.Position));
            Assert.Equal(4, list.NextPosition);
            // Each value is divided by its slot scaling and written little-endian. 7 stays 7; 1000
            // / 0.125 = 8000 = 0x1F40, giving 0x40, 0x1F; 5 fills the last byte.
            byte[] data = SpnEntryList.Encode(list);
            Assert.Equal(new byte[] { 7, 0x40, 0x1F, 5 }, data);

            // Created without values, the list is ready to read. Each ProcessNextValue call
            // decodes the next entry and returns its index, then -1 once all entries are done.
            SpnEntryList read = SpnEntryList.Create(filter, 1001, 3, null);
            Assert.Equal(0, read.ProcessNextValue(data, data.Length));
            Assert.Equal(1, read.ProcessNextValue(data, data.Length));
            Assert.Equal(2, read.ProcessNextValue(data, data.Length));
            Assert.Equal(-1, read.ProcessNextValue(data, data.Length));
            Assert.Equal(new object[] { 7.0, 1000.0, 5.0 }, read.Items.ConvertAll(e => e.Value));
        }

        [Fact]
        public void Auto_ui_decodes_only_the_entries_the_bytes_received_so_far_hold()
        {
            PgnFilter filter = new PgnFilter();
            SlotInfo one = new SlotInfo { Scaling = 1, Bit_Length = 8 };
            AddSpn(filter, null, 3001, 0, 8, one);
            AddSpn(filter, null, 3002, 0, 8, one);
            AddSpn(filter, null, 3003, 0, 8, one);
            byte[] data = { 4, 5, 6 };

            // The list remembers its next entry between calls. With two bytes received, entries 0
            // and 1 decode and entry 2, which needs byte 2, returns -1. Once the length reaches 3,
            // the same list resumes at entry 2.
            SpnEntryList read = SpnEntryList.Create(filter, 3001, 3, null);
            Assert.Equal(0, read.ProcessNextValue(data, 2));
            Assert.Equal(1, read.ProcessNextValue(data, 2));
            Assert.Equal(-1, read.ProcessNextValue(data, 2));
            Assert.Equal(2, read.ProcessNextValue(data, 3));
            Assert.Equal(new object[] { 4.0, 5.0, 6.0 }, read.Items.ConvertAll(e => e.Value));
        }

        [Fact]
        public void Auto_ui_writes_each_value_at_its_entry_and_passes_unknown_spns()
        {
            PgnFilter filter = new PgnFilter();
            SlotInfo one = new SlotInfo { Scaling = 1, Bit_Length = 8 };
            AddSpn(filter, null, 4001, 0, 8, one);
            AddSpn(filter, null, 4002, 0, 8, one);
            AddSpn(filter, null, 4003, 0, 8, one);

            // A null value leaves its byte at zero, and the entries after it keep their positions.
            Assert.Equal(new byte[] { 1, 0, 3 }, SpnEntryList.Encode(SpnEntryList.Create(filter, 4001, 3, new List<object> { 1.0, null, 3.0 })));
            // The string is written from its entry's position and the result is cut to the
            // layout's two bytes, so 4003's byte ends up holding the second character.
            Assert.Equal(new byte[] { 0x41, 0x42 }, SpnEntryList.Encode(SpnEntryList.Create(filter, 4002, 2, new List<object> { "ABCD" })));

            // 4004 is unknown: it takes no byte and reads as null.
            SpnEntryList list = SpnEntryList.Create(filter, 4003, 2, new List<object> { 7.0, 8.0 });
            // The 8.0 meant for the unknown 4004 has nowhere to go, so the encoded layout is just
            // 4003's single byte.
            Assert.Equal(new byte[] { 7 }, SpnEntryList.Encode(list));
            SpnEntryList read = SpnEntryList.Create(filter, 4003, 2, null);
            Assert.Equal(0, read.ProcessNextValue(new byte[] { 7 }, 1));
            // The unknown entry still gets its turn in ProcessNextValue at index 1, although it
            // reads nothing.
            Assert.Equal(1, read.ProcessNextValue(new byte[] { 7 }, 1));
            Assert.Equal(new object[] { 7.0, null }, read.Items.ConvertAll(e => e.Value));
        }

        [Fact]
        public void Auto_ui_string_entry_moves_the_offset_by_its_bytes()
        {
            PgnFilter filter = new PgnFilter();
            // An ASCII slot turns the SPN length into a byte count: 16 bits give two characters,
            // so 2002 starts at byte 2.
            AddSpn(filter, null, 2001, 0, 16, new SlotInfo { ProprietaryIsASCII = true });
            AddSpn(filter, null, 2002, 0, 8, new SlotInfo { Scaling = 1, Bit_Length = 8 });

            // AssignValues fills a list created without values and returns the encoded bytes.
            byte[] data = SpnEntryList.AssignValues(SpnEntryList.Create(filter, 2001, 2, null), new List<object> { "AB", 9.0 });

            Assert.Equal(new byte[] { 0x41, 0x42, 9 }, data);
            SpnEntryList read = SpnEntryList.Create(filter, 2001, 2, null);
            // A single call decodes entry 0 back into the string.
            read.ProcessNextValue(data, data.Length);
            Assert.Equal("AB", read[0].Value);
        }
    }
}
