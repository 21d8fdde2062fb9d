/*
 * Tests of the J1939 item model that need no window. SPN, PGN and DTC collections are written to
 * XML and read back, a network member's NAME is packed into 64 bits, raw data bytes become scaled
 * values and back, and lookups, ordering and a bounded event queue are checked. Each test builds
 * its own objects, so no state is shared between tests. The only global touched is the thread
 * culture, which the culture test restores in a finally block. Parse turns a saved XML string into
 * the element that the collections' FromXML reads.
 */
using System.Globalization;
using System.Threading;
using System.Xml;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Loads the string into a new XmlDocument and returns its root element, the form in which
        /// FromXML receives a saved collection; malformed XML makes LoadXml throw and fails the
        /// test.
        /// </summary>
        static XmlNode Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void Spn_and_pgn_items_round_trip_through_collection_xml()
        {
            SAE_Items_SPN_Collection spns = new SAE_Items_SPN_Collection();
            // The PGN is both the SPN's ParentPGN and a third item of the same collection, so one
            // collection carries both item kinds; the byte 255 checks that a full-range data byte
            // survives the text form.
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 61444, SourceAddress = 3, Data = new byte[] { 1, 2, 255 }, CustomRepRate = 100 };
            spns.AddItem(new SAE_Item_SPN_Full { SourceAddress = 3, DestinationAddress = 0x21, SPN_Number = 190, CustomRepRate = 100, Value = 1200, ParentPGN = pgn, Slot = new SlotInfo { Scaling = 1 } });
            spns.AddItem(new SAE_Item_SPN_Full { SourceAddress = 4, SPN_Number = 91 });
            spns.AddItem(pgn);

            SAE_Items_SPN_Collection loaded = new SAE_Items_SPN_Collection();
            // ToXML_string(false) and FromXML(..., false) form a matched pair; the control type
            // "SPN_TX" and data type "SPN" passed to FromXML must match what the collection wrote,
            // or the load is refused, as the refusal test shows.
            Assert.Equal(LoadResultEnum.OK, loaded.FromXML("SPN_TX", "SPN", Parse(spns.ToXML_string(false)), false));

            Assert.Equal(3, loaded.Count);
            SAE_Item_SPN_Full spn = (SAE_Item_SPN_Full)loaded[0];
            Assert.Equal((byte)3, spn.SourceAddress);
            Assert.Equal((byte?)0x21, spn.DestinationAddress);
            Assert.Equal(190u, spn.SPN_Number);
            Assert.Equal(100, spn.CustomRepRate);
            // Only the number of the parent PGN is checked after loading, through
            // PGN_Number_From_XML; 61444 is the PGN_Number of the pgn object that the first SPN
            // pointed to.
            Assert.Equal(61444, spn.PGN_Number_From_XML);
            // The value comes back in its text form, so 1200 is compared as the string "1200".
            Assert.Equal("1200", spn.Value_XML);
            // The second SPN never set a destination, and a missing destination stays null after
            // the round trip rather than becoming 0.
            Assert.Null(loaded[1].DestinationAddress);
            SAE_Item_PGN_Full pgnLoaded = (SAE_Item_PGN_Full)loaded[2];
            Assert.Equal(61444u, pgnLoaded.PGN_Number);
            Assert.Equal(new byte[] { 1, 2, 255 }, pgnLoaded.Data);
            Assert.Equal(100, pgnLoaded.CustomRepRate);
        }

        [Fact]
        public void Pgn_item_without_data_bytes_saves_and_loads_again()
        {
            SAE_Items_SPN_Collection pgns = new SAE_Items_SPN_Collection();
            pgns.AddItem(new SAE_Item_PGN_Full { PGN_Number = 65280, SourceAddress = 5 });

            SAE_Items_SPN_Collection loaded = new SAE_Items_SPN_Collection();
            Assert.Equal(LoadResultEnum.OK, loaded.FromXML("SPN_TX", "SPN", Parse(pgns.ToXML_string(false)), false));
            Assert.Equal(65280u, ((SAE_Item_PGN_Full)Assert.Single(loaded.SAE_ItemList)).PGN_Number);
            // An item saved with no Data array loads with a DataLength of 0, so an empty payload
            // is a valid saved state.
            Assert.Equal(0, ((SAE_Item_PGN_Full)loaded[0]).DataLength);
        }

        [Fact]
        public void Full_spn_xml_keeps_slot_description_and_properties()
        {
            SAE_Items_SPN_Collection spns = new SAE_Items_SPN_Collection();
            spns.AddItem(new SAE_Item_SPN_Full
            {
                SPN_Number = 190,
                Slot = new SlotInfo { ID = 7, ID_str = "SL7", Name = "rpm", Scaling = 0.125, Offset = -10, Bit_Length = 16 },
                Description = new SpnDescription { SPN_Name = "Engine Speed", SPN_Unit = "rpm" },
                PropertiesSPN = new SpnProperties { StartPosByte = 3, StartPosBit = 0, Length = 16 }
            });
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("PGN_TX_DATA"));
            // SaveToXML writes into an existing node instead of returning a string; with true as
            // the last argument, the slot, description and SPN properties survive the round trip
            // checked below, and FromXML is given the same flag.
            spns.SaveToXML("SPN_TX", "SPN", node, true);

            SAE_Items_SPN_Collection loaded = new SAE_Items_SPN_Collection();
            Assert.Equal(LoadResultEnum.OK, loaded.FromXML("SPN_TX", "SPN", node, true));
            SAE_Item_SPN_Full spn = (SAE_Item_SPN_Full)loaded[0];
            Assert.Equal("SL7", spn.Slot.ID_str);
            Assert.Equal(0.125, spn.Slot.Scaling);
            Assert.Equal(-10, spn.Slot.Offset);
            Assert.Equal("Engine Speed", spn.Description.SPN_Name);
            Assert.Equal("rpm", spn.SpnUnit);
            Assert.Equal(3, spn.PropertiesSPN.StartPosByte);
            Assert.Equal(16, spn.PropertiesSPN.Length);
        }

        [Fact]
        public void Collection_refuses_xml_of_another_control_or_data_type()
        {
            SAE_Items_DM_Collection dms = new SAE_Items_DM_Collection();
            dms.AddItem(new SAE_Item_DTC { SPN_Number = 100 });
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("DATA"));
            dms.SaveToXML("DM_TX", "DTC", node, false);

            // The node holds DM_TX/DTC data. Asking for the SPN_TX control type gives
            // NotValidControlType, a wrong data type gives NotValidData, and so does a null node.
            Assert.Equal(LoadResultEnum.NotValidControlType, dms.FromXML("SPN_TX", "DTC", node, false));
            Assert.Equal(LoadResultEnum.NotValidData, dms.FromXML("DM_TX", "SPN", node, false));
            Assert.Equal(LoadResultEnum.NotValidData, dms.FromXML("DM_TX", "DTC", null, false));
            // The refused loads leave the collection empty, so even the DTC added before saving is
            // gone; a refused load does not keep the old contents.
            Assert.Equal(0, dms.Count);
            // Loading the same node with the matching pair then works, so the refused attempts did
            // not alter the node.
            Assert.Equal(LoadResultEnum.OK, dms.FromXML("DM_TX", "DTC", node, false));
            Assert.Equal(1, dms.Count);
        }

        [Fact]
        public void Dtc_and_dm_items_round_trip_with_their_lamps()
        {
            SAE_Items_DM_Collection dms = new SAE_Items_DM_Collection();
            // Status_Full(0x44, 0x04) sets the two DM lamp bytes directly: 0x44 in the first byte
            // turns the AWL on, and 0x04 in the second byte sets its flash to FAST, which the
            // assertions below read back.
            dms.AddItem(new SAE_Item_DTC { DM_Type = J1939_DM_MessageTypeEnum.DM1, SourceAddress = 0, SPN_Number = 100, FMI = 3, Occurence = 2, IsActive = true, Status_Full = new J1939_DM_WholeMessageStatus_Full(0x44, 0x04) });
            dms.AddItem(new SAE_Item_DM_Base { DM_Type = J1939_DM_MessageTypeEnum.DM2 });

            SAE_Items_DM_Collection loaded = new SAE_Items_DM_Collection();
            Assert.Equal(LoadResultEnum.OK, loaded.FromXML("DM_TX", "DTC", Parse(dms.ToXML_string(true)), true));

            // FromXML rebuilds each entry as its own type, a DTC and a plain DM_Base, so IsType
            // checks that the item kinds were saved as well as their fields.
            SAE_Item_DTC dtc = Assert.IsType<SAE_Item_DTC>(loaded[0]);
            Assert.Equal(J1939_DM_MessageTypeEnum.DM1, dtc.DM_Type);
            Assert.Equal(100u, dtc.SPN_Number);
            Assert.Equal((byte)3, dtc.FMI);
            Assert.Equal(2u, dtc.Occurence);
            Assert.True(dtc.IsActive);
            Assert.Equal(0x44, dtc.Status_Full.Byte_0);
            Assert.Equal(J1939_DM_LampFlashStatusEnum.FAST, dtc.Status_Full.StatusAWL.LampFlashStatus);
            Assert.Equal(J1939_DM_MessageTypeEnum.DM2, Assert.IsType<SAE_Item_DM_Base>(loaded[1]).DM_Type);
        }

        [Fact]
        public void Dtc_identity_is_source_dm_type_spn_and_fmi()
        {
            // Occurence is 1 here and 9 below, yet the items count as duplicates: only source
            // address, DM type, SPN and FMI take part in the comparison.
            SAE_Item_DTC dtc = new SAE_Item_DTC { SourceAddress = 0, DM_Type = J1939_DM_MessageTypeEnum.DM1, SPN_Number = 100, FMI = 3, Occurence = 1 };

            Assert.True(dtc.IsDuplicateOf(new SAE_Item_DTC { SourceAddress = 0, DM_Type = J1939_DM_MessageTypeEnum.DM1, SPN_Number = 100, FMI = 3, Occurence = 9 }));
            Assert.False(dtc.IsDuplicateOf(new SAE_Item_DTC { SourceAddress = 0, DM_Type = J1939_DM_MessageTypeEnum.DM1, SPN_Number = 100, FMI = 4 }));
            Assert.False(dtc.IsDuplicateOf(new SAE_Item_DTC { SourceAddress = 1, DM_Type = J1939_DM_MessageTypeEnum.DM1, SPN_Number = 100, FMI = 3 }));
            // A null candidate is simply not a duplicate; no exception is thrown.
            Assert.False(dtc.IsDuplicateOf(null));
        }

        [Fact]
        public void Active_lamps_merge_into_the_dm1_lamp_bytes()
        {
            SAE_Items_DM_Collection dms = new SAE_Items_DM_Collection();
            // With no DTCs, the merged status has both lamp bytes at zero.
            Assert.Equal(0x00, SAE_Item_DM_Base.BuildWholeMessageStatus(dms).B0);

            SAE_Item_DTC mil = new SAE_Item_DTC { IsActive = true };
            mil.Status_Full.StatusMIL.LampStatus = J1939_DM_LampStatusEnum.ON;
            mil.Status_Full.StatusMIL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
            SAE_Item_DTC awl = new SAE_Item_DTC { IsActive = true };
            awl.Status_Full.StatusAWL.LampStatus = J1939_DM_LampStatusEnum.ON;
            awl.Status_Full.StatusAWL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.FAST;
            SAE_Item_DTC inactiveRsl = new SAE_Item_DTC { IsActive = false };
            inactiveRsl.Status_Full.StatusRSL.LampStatus = J1939_DM_LampStatusEnum.ON;
            inactiveRsl.Status_Full.StatusRSL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.FAST;
            SAE_Item_DTC slowAwl = new SAE_Item_DTC { IsActive = true };
            slowAwl.Status_Full.StatusAWL.LampStatus = J1939_DM_LampStatusEnum.ON;
            slowAwl.Status_Full.StatusAWL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
            // Traced through the assertions: MIL ON with SLOW flash gives 0x40 in byte 0 and no
            // flash bits; AWL ON with FAST adds 0x04 in byte 0 and 0x04 in byte 1; the inactive
            // RSL adds nothing. The result is bytes 0x44 and 0x04.
            dms.AddItem(mil);
            dms.AddItem(awl);
            dms.AddItem(inactiveRsl);
            // A later slow AWL keeps the fast flash of the earlier one.
            dms.AddItem(slowAwl);

            J1939_DM_WholeMessageStatus_Full status = SAE_Item_DM_Base.BuildWholeMessageStatus(dms);
            Assert.Equal(0x44, status.B0);
            Assert.Equal(0x04, status.B1);
            // StatusAWL.ToString() joins the lamp status and the flash status with a slash.
            Assert.Equal("ON/FAST", status.StatusAWL.ToString());
        }

        [Fact]
        public void Name_packs_to_64_bits_and_survives_its_xml_string()
        {
            // Each field is set to the largest value of its width in the J1939 NAME: 21 bits of
            // identity number, 11 of manufacturer code, 3 of ECU instance, 5 of function instance,
            // 8 of function, 7 of vehicle system, 4 of vehicle system instance, 3 of industry
            // group and 1 arbitrary-address bit.
            J1939_NetworkMember member = new J1939_NetworkMember
            {
                IdentityNumber = 0x1FFFFF, ManufacturerCode = 0x7FF, ECU_Instance = 7, FunctionInstance = 31, Function = 255,
                VehicleSystem = 127, VehicleSystemInstance = 15, IndustryGroup = 7, ArbitraryAddressCapable = true
            };
            // Every bit is set except bit 48, the reserved bit between function and vehicle
            // system, which gives 0xFFFEFFFFFFFFFFFF.
            Assert.Equal(0xFFFEFFFFFFFFFFFFUL, member.NAME);
            // The identity number sits in the lowest 21 bits and the manufacturer code directly
            // above it: 1 | (2 << 21) = 0x400001.
            Assert.Equal(0x400001UL, new J1939_NetworkMember { IdentityNumber = 1, ManufacturerCode = 2 }.NAME);

            // Setting NAME splits the 64-bit value back into the separate fields, including the
            // top arbitrary-address bit.
            J1939_NetworkMember copy = new J1939_NetworkMember { NAME = member.NAME };
            Assert.Equal(member.Function, copy.Function);
            Assert.True(copy.ArbitraryAddressCapable);

            J1939_NetworkMember loaded = new J1939_NetworkMember();
            loaded.FromXML_string(member.ToXML_string());
            Assert.Equal(member.NAME, loaded.NAME);
            loaded.FromXML_string("");
            Assert.Equal(0UL, loaded.NAME);
        }

        [Fact]
        public void Spn_value_is_decoded_from_and_encoded_into_raw_bytes()
        {
            SlotInfo slot = new SlotInfo { Scaling = 0.125, Offset = 0, Bit_Length = 16 };
            // Bytes 3 and 4 hold 0x40 and 0x1F; read little-endian they make 0x1F40 = 8000, and
            // 8000 × 0.125 gives the 1000 expected below.
            byte[] data = { 255, 255, 255, 64, 31, 255, 255, 255 };
            Assert.Equal(1000.0, ItemValueFormatter.ExtractValue(slot, 0, data, 3));
            // Starting at byte 7 leaves only one byte for a 16-bit slot, and the result is null
            // instead of a number.
            Assert.Null(ItemValueFormatter.ExtractValue(slot, 0, data, 7));
            // A bit offset of 2 and a length of 2 on 0xFB (binary 11111011) take bits 2 and 3,
            // which are 0 and 1, so the raw value is 2.
            Assert.Equal(2.0, ItemValueFormatter.ExtractValue(new SlotInfo { Scaling = 1, Bit_Length = 2 }, 2, new byte[] { 0xFB }, 0));
            // The offset is added after scaling, so a raw 0 with offset -40 reads as -40.
            Assert.Equal(-40.0, ItemValueFormatter.ExtractValue(new SlotInfo { Scaling = 1, Offset = -40, Bit_Length = 8 }, 0, new byte[] { 0 }, 0));

            Spn spn = new Spn { Slot = slot, PropertiesSPN = new SpnProperties { Length = 16 } };
            // Encoding runs the other way: 1000 / 0.125 = 8000 = 0x1F40, written low byte first as
            // the two bytes of the 16-bit length, and decoding those bytes gives 1000 again.
            byte[] encoded = ItemValueFormatter.EncodeValue(1000.0, spn);
            Assert.Equal(new byte[] { 0x40, 0x1F }, encoded);
            Assert.Equal(1000.0, ItemValueFormatter.DecodeValue(spn, encoded, 0));

            // With ProprietaryIsASCII set, the bytes are read as ASCII text instead of a scaled
            // number, so 0x41 0x42 decode to "AB".
            Spn text = new Spn { Slot = new SlotInfo { ProprietaryIsASCII = true }, PropertiesSPN = new SpnProperties { Length = 16 } };
            Assert.Equal("AB", ItemValueFormatter.DecodeValue(text, new byte[] { 0x41, 0x42 }, 0));
        }

        [Fact]
        public void Numbers_parse_with_either_decimal_point_whatever_the_culture()
        {
            // The thread culture is saved and restored in finally, so de-DE, whose decimal
            // separator is a comma, cannot leak into other tests that run on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // ParseDouble accepts both separators whatever the culture, and returns false for
                // text that is not a number.
                Assert.True(SAE_Item_Base.ParseDouble("12,5", out double comma));
                Assert.True(SAE_Item_Base.ParseDouble("12.5", out double point));
                Assert.Equal(12.5, comma);
                Assert.Equal(12.5, point);
                Assert.False(SAE_Item_Base.ParseDouble("abc", out _));

                // A ParameterValue is written to XML and read back under the comma culture, so its
                // number text must not depend on the culture; the destination, never set, stays
                // null.
                ParameterValue value = ParameterValue.FromXml(new ParameterValue { SPN_Number = 190, Value = 12.5 }.ToXml(new XmlDocument()));
                Assert.Equal(12.5, value.Value);
                Assert.Null(value.DestinationAddress);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Received_items_are_found_by_number_and_source()
        {
            SAE_Items_SPN_Collection spns = new SAE_Items_SPN_Collection();
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 61444 };
            spns.AddItem(new SAE_Item_SPN_Full { SPN_Number = 190, SourceAddress = 0, ParentPGN = pgn });

            // Find_SPN_Full matches on both SPN number and source address, so the same SPN from
            // source 1 is not found.
            Assert.NotNull(spns.Find_SPN_Full(190, 0));
            Assert.Null(spns.Find_SPN_Full(190, 1));
            // The four-key indexer gets 0, a second key, the PGN 61444 and the SPN 190; a null
            // second key matches this SPN, whose DestinationAddress was never set, while 0 does
            // not.
            Assert.NotNull(spns[0, null, 61444, 190]);
            Assert.Null(spns[0, 0, 61444, 190]);
        }

        [Fact]
        public void Merged_traces_are_ordered_by_time_stamp_keeping_equal_stamps_in_order()
        {
            // Two records share the stamp 10; t10a reaches the merged collection before t10b
            // because first is added before second.
            SAE_TraceRecordItem t10a = new SAE_TraceRecordItem { TimeStamp = 10 }, t10b = new SAE_TraceRecordItem { TimeStamp = 10 };
            SAE_TraceRecordItem t20 = new SAE_TraceRecordItem { TimeStamp = 20 }, t30 = new SAE_TraceRecordItem { TimeStamp = 30 };
            SAE_TraceRecordItem_Collection first = new SAE_TraceRecordItem_Collection(), second = new SAE_TraceRecordItem_Collection();
            first.AddItem(t30);
            first.AddItem(t10a);
            second.AddItem(t20);
            second.AddItem(t10b);

            SAE_TraceRecordItem_Collection merged = new SAE_TraceRecordItem_Collection();
            merged.AddRange(first);
            merged.AddRange(second);
            merged.OrderCollection();

            // OrderCollection sorts by TimeStamp and keeps records with equal stamps in the order
            // they were added, so t10a stays ahead of t10b.
            Assert.Equal(new SAE_Item_Base[] { t10a, t10b, t20, t30 }, merged.SAE_ItemList);
        }

        [Fact]
        public void Memory_access_session_is_found_in_the_direction_of_its_command()
        {
            SAE_Items_RQ_RESP_Collection sessions = new SAE_Items_RQ_RESP_Collection();
            SAE_Item_MA_RequestSession read = new SAE_Item_MA_RequestSession { ToolAddress = 0xF9, DeviceAddress = 0, IsActive = true, BaseRequest = new SAE_Item_MA_Request { Command = J1939_MA_MemoryAccessCommandEnum.Read } };
            SAE_Item_MA_RequestSession write = new SAE_Item_MA_RequestSession { ToolAddress = 0xF9, DeviceAddress = 1, IsActive = true, BaseRequest = new SAE_Item_MA_Request { Command = J1939_MA_MemoryAccessCommandEnum.Write } };
            sessions.AddItem(read);
            sessions.AddItem(write);
            sessions.AddItem(new SAE_Item_MA_RequestSession { ToolAddress = 0xF9, DeviceAddress = 2, IsActive = false, BaseRequest = new SAE_Item_MA_Request { Command = J1939_MA_MemoryAccessCommandEnum.Read } });

            // The Read session is found with device 0 first and tool 0xF9 second, while the Write
            // session is found with the tool first and device 1 second; the command's direction
            // decides the order of the addresses.
            Assert.Same(read, sessions.FindSession_TP(0, 0xF9));
            Assert.Same(write, sessions.FindSession_TP(0xF9, 1));
            // The session at address 2 has IsActive false, so it is skipped even though its
            // addresses and its Read command match.
            Assert.Null(sessions.FindSession_TP(2, 0xF9));
        }

        [Fact]
        public void Full_event_queue_overwrites_its_oldest_entry()
        {
            // A capacity of 2 with three entries queued forces one overwrite.
            EventArgsQueue<J1939_TP_StatusExEventArgs> queue = new EventArgsQueue<J1939_TP_StatusExEventArgs>(2);
            for (uint pgn = 1; pgn <= 3; pgn++)
            {
                queue.Enqueue(new J1939_TP_StatusExEventArgs { PGN_Number = pgn, Status = J1939_TP_MultipacketStateEnum.mpt_endOfMessage });
            }

            Assert.True(queue.IsFull);
            J1939_TP_StatusExEventArgs oldest = queue.Dequeue();
            // The entry with PGN 1 was overwritten by the third Enqueue, so the oldest entry left
            // is PGN 2, with its Status kept.
            Assert.Equal(2u, oldest.PGN_Number);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, oldest.Status);
            Assert.Equal(3u, queue.Dequeue().PGN_Number);
            // Dequeue on an empty queue returns null instead of throwing.
            Assert.Null(queue.Dequeue());
        }
    }
}
