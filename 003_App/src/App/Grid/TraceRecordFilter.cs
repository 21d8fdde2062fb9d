/*
 * Builds and refreshes grid tree nodes for J1939 trace records, and supplies predicates that
 * decide whether an item belongs under a given node. TraceRecordFilter turns a record into a node
 * whose header holds an acronym or number plus the PGN, and whose columns hold time, source,
 * destination and CAN ID. UpdateHeaderText rebuilds those texts from node.DataReference1, using
 * the inherited UseHexFormat choice between hex and decimal. MatcherFactory maps a grouping enum
 * value to a function that compares an item with node.DataReference1. That reference may hold a
 * data item, a raw byte address or a DM message type.
 */
using System;
using System.Text;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939_Controls;
using static Zaltarix.SAE_J1939_Controls.CommonItems;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace App.Grid
{
    internal class TraceRecordFilter : FilterItemBase
    {
        public TraceRecordFilter() { }

        public TraceRecordFilter(int width) : base(width)
        {
        }

        /// <summary>
        /// Gives false when the node's DataReference1 is not a trace record; otherwise the record's
        /// own MatchesItem decides.
        /// </summary>
        public static bool MatchTraceRecord(SAE_Item_Base item, GridTreeNode node)
        {
            var record = node.DataReference1 as SAE_TraceRecordItem;
            if (record != null)
                return record.MatchesItem(item);
            return false;
        }

        /// <summary>
        /// Same pattern as MatchTraceRecord, but for nodes that reference a full PGN item.
        /// </summary>
        public static bool MatchPgnItem(SAE_Item_Base item, GridTreeNode node)
        {
            var pgnItem = node.DataReference1 as SAE_Item_PGN_Full;
            if (pgnItem != null)
                return pgnItem.MatchesItem(item);
            return false;
        }

        /// <summary>
        /// Yields four columns in a fixed order: time, source, destination and CAN ID. TimeStamp is
        /// divided by 1000 before formatting, so 1500 becomes 1.5. A destination of 255 skips
        /// FormatAddress and shows string 14080 directly, the same string passed to FormatAddress
        /// as its fallback. Assembled records show a fixed string instead of the CAN ID. Otherwise
        /// the ID is printed as decimal, or as hex padded to 8 when UseHexFormat is set.
        /// </summary>
        public string[] FormatRecordColumns(SAE_TraceRecordItem record)
        {
            var seconds = record.TimeStamp / 1000d;
            var columns = new string[] { seconds.ToString(StringTable.GetString(28476)), FormatAddress(record.SourceAddress), record.DestinationAddress == 255 ? StringTable.GetString(14080) : FormatAddress(record.DestinationAddress, StringTable.GetString(14080)), record.IsAssembled == false ? (UseHexFormat ? FormatHexaString(record.CAN_ID.ToString(StringTable.GetString(5603)), 8) : record.CAN_ID.ToString()) : StringTable.GetString(28481) };

            return columns;
        }

        /// <summary>
        /// Expects args[0] to be a SAE_TraceRecordItem and returns null for anything else. An
        /// optional args[1] is parsed as a long, and unparsable text leaves it 0. An optional
        /// args[2] is cast directly to bool, so a non-bool value throws.
        /// </summary>
        public override GridTreeNode CreateItem(params object[] args)
        {
            var baseNode = base.CreateItem(args);

            SAE_TraceRecordItem record = null;

            long timeStamp = 0;

            if (args.Length > 0 && args[0] is SAE_TraceRecordItem)
                record = args[0] as SAE_TraceRecordItem;
            else
                return null;

            if (args.Length > 1)
                long.TryParse(args[1].ToString(), out timeStamp);

            bool state = false;

            if (args.Length > 2)
                state = (bool)args[2];

            var columns = FormatRecordColumns(record);

            // When InternalPGN, Description or the acronym is missing, the decimal PGN number
            // stands in for the acronym.
            var acronym = record.InternalPGN?.Description?.PGN_Acronym == null ? record.PGN_Number.ToString() : record.InternalPGN?.Description?.PGN_Acronym;

            // The header is built as acronym, string 26479, the PGN in hex or decimal, then string
            // 26484. UpdateHeaderText builds leaf headers in the same shape.
            var node = CreateNode(record, null, acronym + StringTable.GetString(26479) + (UseHexFormat ? FormatHexaString(record.PGN_Number.ToString(StringTable.GetString(5603))) : record.PGN_Number.ToString()) + StringTable.GetString(26484), 0, columns, state);

            // Every node this method returns is marked active.
            node.IsActive = true;

            return node;
        }

        /// <summary>
        /// Nodes with children are group headers. They are labelled by PGN when they reference a
        /// trace record, or by address when they reference a byte. Any other reference keeps the
        /// header set by the base class. Leaf nodes get both their header and their column values
        /// rebuilt, so a change of number format shows up in all of their text.
        /// </summary>
        public override void UpdateHeaderText(GridTreeNode node)
        {
            base.UpdateHeaderText(node);
            SAE_TraceRecordItem record;
            if (node.HasChildren)
            {
                record = node.DataReference1 as SAE_TraceRecordItem;
                if (record != null)
                    node.HeaderText = StringTable.GetString(26463) + (UseHexFormat ? FormatHexaString(record.PGN_Number.ToString(StringTable.GetString(5603))) : record.PGN_Number.ToString());
                else
                {
                    var reference = node.DataReference1;
                    if (reference is byte)
                    {
                        var address = (byte)reference;
                        node.HeaderText = StringTable.GetString(26456) + (UseHexFormat ? FormatHexaString(address.ToString(StringTable.GetString(5603))) : address.ToString());
                    }
                }
            }
            else
            {
                record = node.DataReference1 as SAE_TraceRecordItem;

                if (record != null)
                {
                    string prefix;
                    // Two PGN numbers get fixed prefixes from the string table. Any other PGN uses
                    // its acronym, or else string 26463 followed by the decimal number.
                    switch (record.PGN_Number)
                    {
                        case 65226:
                            prefix = StringTable.GetString(26586);
                            break;
                        case 65227:
                            prefix = StringTable.GetString(26593);
                            break;
                        default:
                            prefix = record.InternalPGN?.Description?.PGN_Acronym == null ? StringTable.GetString(26463) + record.PGN_Number.ToString() : record.InternalPGN?.Description?.PGN_Acronym;
                            break;
                    }
                    node.HeaderText = prefix + StringTable.GetString(26479) + (UseHexFormat ? FormatHexaString(record.PGN_Number.ToString(StringTable.GetString(5603))) : record.PGN_Number.ToString()) + StringTable.GetString(26484);

                    var columns = FormatRecordColumns(record);
                    node.SetValues(columns);
                }
            }
        }
    }

    internal class MatcherFactory
    {
        /// <summary>
        /// Switching on a boxed Enum matches by both type and value, so GroupEnum_SPN.SA and
        /// GroupEnum_PGN.SA are separate cases. Labels from different enums can share one matcher.
        /// Any value not listed gets MatchNone, which rejects every item.
        /// </summary>
        public static Func<SAE_Item_Base, GridTreeNode, bool> CreateMatcher(Enum e)
        {
            switch (e)
            {
                case GroupEnum_SPN.SA:
                case PriorityKind.Low:
                    return MatchSourceAddress;

                case GroupEnum_SPN.DA:
                case PriorityKind.High:
                    return MatchDestinationAddress;

                case GroupEnum_SPN.PGN:
                case PriorityKind.Lowest:
                    return MatchPgn;

                case GroupEnum_PGN.SA:
                    return MatchSourceAddress;

                case GroupEnum_PGN.DA:
                    return MatchDestinationAddress;

                case GroupEnum_DM.SA:
                    return MatchSourceAddress;

                case GroupEnum_DM.DM_TYPE:
                    return MatchDmType;
            }
            return MatchNone;
        }

        private static bool MatchNone(SAE_Item_Base item, GridTreeNode node)
        {
            return false;
        }

        /// <summary>
        /// Compares PGN numbers. A data item uses its own PGN_Number, and an SPN item uses its
        /// ParentPGN's number. The node reference is resolved the same way. A node whose SPN
        /// reference has no ParentPGN compares null against a number, which gives false. Items of
        /// any other type never match.
        /// </summary>
        private static bool MatchPgn(SAE_Item_Base item, GridTreeNode node)
        {
            var dataItem = item as SAE_Item_Data_Base;
            if (dataItem != null)
            {
                var dataReference = node.DataReference1 as SAE_Item_Data_Base;
                if (dataReference != null)
                    if (dataReference.PGN_Number == dataItem.PGN_Number)
                        return true;
                var spnReference = node.DataReference1 as SAE_Item_SPN_Base;
                if (spnReference != null)
                    if (spnReference.ParentPGN?.PGN_Number == dataItem.PGN_Number)
                        return true;
                return false;
            }

            var spnItem = item as SAE_Item_SPN_Base;
            if (spnItem != null)
            {
                var dataReference = node.DataReference1 as SAE_Item_Data_Base;
                if (dataReference != null)
                    if (dataReference.PGN_Number == spnItem.ParentPGN.PGN_Number)
                        return true;
                var spnReference = node.DataReference1 as SAE_Item_SPN_Base;
                if (spnReference != null)
                    if (spnReference.ParentPGN?.PGN_Number == spnItem.ParentPGN.PGN_Number)
                        return true;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Only nodes whose reference is a boxed byte can match, and only when it equals the item's
        /// source address.
        /// </summary>
        private static bool MatchSourceAddress(SAE_Item_Base item, GridTreeNode node)
        {
            var reference = node.DataReference1;
            if (reference is byte)
                if ((byte)reference == item.SourceAddress)
                    return true;

            return false;
        }

        private static bool MatchDestinationAddress(SAE_Item_Base item, GridTreeNode node)
        {
            // A node with no reference groups the items that have no destination, so a null
            // reference matches only those items.
            if (node.DataReference1 == null)
                return item.DestinationAddress == null;
            if (node.DataReference1 is byte)
            {
                var address = (byte)node.DataReference1;
                // An item with a null destination lifts to a null int?, and comparing it with a
                // byte address gives false.
                if (address == (item.DestinationAddress == null ? (int?)null : item.DestinationAddress))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Non-DM items never match. The node may reference a DM item or hold a
        /// J1939_DM_MessageTypeEnum value directly, and both forms are compared by DM_Type.
        /// </summary>
        private static bool MatchDmType(SAE_Item_Base item, GridTreeNode node)
        {
            var dmItem = item as SAE_Item_DM_Base;

            if (dmItem == null)
                return false;

            var dmReference = node.DataReference1 as SAE_Item_DM_Base;
            if (dmReference != null)
                return dmReference.DM_Type == dmItem.DM_Type;

            var reference = node.DataReference1;
            if (reference is J1939_DM_MessageTypeEnum)
            {
                var messageType = (J1939_DM_MessageTypeEnum)reference;
                return dmItem.DM_Type == messageType;
            }
            return false;
        }
    }
}
