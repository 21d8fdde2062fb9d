/*
 * Lays out a run of consecutively numbered SPNs at byte offsets in one buffer. It can then encode
 * entry values into that buffer or decode them out of received data. Create looks each SPN up in a
 * PgnFilter and gives it an offset. AssignValues and Encode write values at those offsets.
 * ProcessNextValue decodes entries one at a time, tracking progress in LastProcessedSPN and
 * LastProcessedPosition, which both start at zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// One SPN slot: its definition (null when the lookup found none), its byte offset, and either
    /// the value to encode or the value decoded.
    /// </summary>
    class SpnEntry
    {
        public Spn SPN { get; set; }
        public int Position { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// Set true by ProcessNextValue once Value has been decoded from data.
        /// </summary>
        public bool IsProcesses { get; set; }
    }

    class SpnEntryList
    {
        public List<SpnEntry> Items{get;set;}
        /// <summary>
        /// Byte offset just past the last entry, so the list must hold at least one item. A Length
        /// over 8 takes Length/8 bytes (16 gives 2, 12 gives 1); anything else takes one byte, and
        /// a missing SPN none.
        /// </summary>
        public int NextPosition
        {
            get
            {
                int outVal = Items[Items.Count - 1].SPN == null ? 0 : 1;
                if(Items[Items.Count -1].SPN?.PropertiesSPN.Length >8)
                {
                     outVal = Items[Items.Count - 1].SPN.PropertiesSPN.Length / 8;
                    
                }
                return Items[Items.Count - 1].Position + outVal;
            }
        }
        public int Count { get => Items.Count; }
        /// <summary>
        /// Index of the entry ProcessNextValue tries first; it grows by one for each decoded entry.
        /// </summary>
        public int LastProcessedSPN { get; set; }
        /// <summary>
        /// Byte offset just past the last decoded entry, checked against the available length
        /// before each decode.
        /// </summary>
        public int LastProcessedPosition { get; set; }
        public SpnEntryList()
        {
            Items =  new List<SpnEntry>();
        }

        public SpnEntry this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>
        /// Decodes the next entry whose size fits within length bytes, counted from
        /// LastProcessedPosition, and returns its index, or -1 when none fits. Size is Length/8
        /// bytes for a Length over 8, one byte otherwise, and zero for a missing SPN. For example,
        /// with LastProcessedPosition 2 and length 3, an entry of Length 16 needs 2 bytes; 2+2 &gt;
        /// 3, so it is passed over.
        /// </summary>
        public int ProcessNextValue(byte[] data, int length)
        {
            int outVal = LastProcessedSPN;
            while (outVal < Count)
            {
                int tSpace = Items[outVal].SPN == null ? 0 : 1;
                if (Items[outVal].SPN?.PropertiesSPN.Length > 8)
                {
                    tSpace = Items[outVal].SPN.PropertiesSPN.Length / 8;
                }

                if (LastProcessedPosition + tSpace <= length)
                {
                    Items[outVal].Value = ItemValueFormatter.DecodeValue(Items[outVal].SPN, data, Items[outVal].Position);
                    Items[outVal].IsProcesses = true;

                    LastProcessedPosition = Items[outVal].Position + tSpace;
                    LastProcessedSPN++;
                    return outVal;
                }
                ++outVal;
            }

            return -1;
        }

        /// <summary>
        /// Builds entries for SPNs startSpn through startSpn+spnCount-1, each at the running byte
        /// offset. SPNs of Length 16, 4, none and 32 get offsets 0, 2, 3 and 3, and NextPosition is
        /// then 7. Values are copied by index while any remain, and a null values list assigns
        /// none.
        /// </summary>
        internal static SpnEntryList Create(PgnFilter database, uint startSpn, int spnCount, List<object> values)
        {
            SpnEntryList list = new SpnEntryList();
            int position = 0;
            for (int i = 0; i < spnCount; i++)
            {
                SpnEntry entry = new SpnEntry();
                list.Items.Add(entry);

                Spn spn = database.FindSpn((uint)(startSpn + i));
                entry.SPN = spn;
                entry.Position = position;
                if (i < (values?.Count ?? -1))
                {
                    entry.Value = values[i];
                }
                if (spn != null)
                {
                    if (spn.PropertiesSPN.Length < 8)
                    {
                        position++;
                    }
                    else
                    {
                        position += spn.PropertiesSPN.Length / 8;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null if either argument is null. Values overwrite entries by index, and entries
        /// past the end of values keep their earlier Value.
        /// </summary>
        internal static byte[] AssignValues(SpnEntryList list, List<object> values)
        {
            if ((list == null) || (values == null)) { return null; }
            for (int i = 0; i < list.Count; i++)
            {
                if (i < values.Count)
                {
                    list[i].Value = values[i];
                }
            }
            return Encode(list);
        }
        internal static byte[] Encode(SpnEntryList list)
        {
            if (list == null) { return null; }
            // Sized from the last entry's offset plus its width, so the buffer spans every entry's
            // bytes.
            byte[] buffer = new byte[list.NextPosition];
            for (int index = 0; index < list.Count; index++)
            {
                int offset = list[index].Position;
                // Only double and string values are written, each at its entry's position. Any
                // other value leaves its bytes zero.
                if (list[index].Value is double)
                {
                    double bValue = (double)list[index].Value;
                    byte[] result = ItemValueFormatter.EncodeValue(bValue, list[index].SPN);
                    for (int i = 0; i < result.Length; i++)
                    {
                        // Bytes past the buffer end are dropped.
                        if (offset + i < buffer.Length) buffer[offset + i] = result[i];
                    }
                }
                else
                {
                    string bValue = list[index].Value as string;
                    if (bValue != null)
                    {
                        for (int i = 0; i < bValue.Length; i++)
                        {
                            // The cast keeps only the low 8 bits of each char; chars past the
                            // buffer end are dropped.
                            if (offset + i < buffer.Length) buffer[offset + i] = (byte)bValue[i];
                        }
                    }
                }
            }

            return buffer;
        }
    }
}
