/*
 * Turns one grid item into the four display values of a group row, chosen by the grouping enum.
 * BuildRowValues starts from four empty strings and passes the array to one Fill method, which
 * overwrites it in place. The Fill method is picked by the enum's runtime type and value. An
 * unhandled type or value, or an item the Fill method cannot use, leaves the empty strings. Every
 * filled row uses the same layout: slot 0 holds the grouping object or key, slot 1 a prefixed
 * label, slot 2 a description and slot 3 the raw key value. The enum-to-field mapping is the same
 * one FilterFactory.GetFilter uses.
 */
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls;
using System;

namespace App.Grid
{
    internal class RowFormatter
    {
        public static object[] BuildRowValues(Enum enum_group, SAE_Item_Base sai, bool UseHexaFormat)
        {
            object[] item = null!;
            // All four slots are always present, so callers can index 0 to 3 even when nothing was
            // filled.
            item = new object[4] { "", "", "", "" };

            // PriorityKind is tested first, and each branch returns after its switch, so later
            // type checks never run for a matched type.
            if (enum_group is PriorityKind lg0)
            {
                switch (lg0)
                {
                    case PriorityKind.Lowest:
                        FillPGN(item, sai, UseHexaFormat);
                        break;
                    case PriorityKind.Low:
                        FillSource(item, sai, UseHexaFormat);
                        break;
                    case PriorityKind.High:
                        FillDestination(item, sai, UseHexaFormat);
                        break;
                }
                return item;
            }

            if (enum_group is GroupEnum_SPN lg1)
            {
                switch (lg1)
                {
                    case GroupEnum_SPN.PGN:
                        FillPGN(item, sai, UseHexaFormat);
                        break;
                    case GroupEnum_SPN.SA:
                        FillSource(item, sai, UseHexaFormat);
                        break;
                    case GroupEnum_SPN.DA:
                        FillDestination(item, sai, UseHexaFormat);
                        break;
                }
                return item;
            }

            if (enum_group is GroupEnum_PGN lg2)
            {
                switch (lg2)
                {
                    case GroupEnum_PGN.SA:
                        FillSource(item, sai, UseHexaFormat);
                        break;
                    case GroupEnum_PGN.DA:
                        FillDestination(item, sai, UseHexaFormat);
                        break;
                }
                return item;
            }

            // The DM branch falls through to the common return, and GroupEnum_DM has no
            // destination case here.
            if (enum_group is GroupEnum_DM lg3)
            {
                switch (lg3)
                {
                    case GroupEnum_DM.DM_TYPE:
                        FillDM(item, sai);
                        break;
                    case GroupEnum_DM.SA:
                        FillSource(item, sai, UseHexaFormat);
                        break;
                }
            }

            return item;
        }

        /// <summary>
        /// Takes the PGN from a full PGN item or from an SPN's parent. If neither gives one, a
        /// trace record supplies its own PGN_Number instead, and any other item leaves the row
        /// blank.
        /// </summary>
        private static void FillPGN(object[] item, SAE_Item_Base sai, bool UseHexaFormat)
        {
            SAE_Item_PGN_Full? pgn = null;
            if (sai is SAE_Item_PGN_Full s1)
                pgn = s1;
            else
                if (sai is SAE_Item_SPN_Base s2)
                pgn = s2.ParentPGN;


            if (pgn != null)
            {
                string pgnstr;
                // Two specific PGN numbers get fixed labels instead of the description's acronym.
                switch (pgn.PGN_Number)
                {
                    case 0xFECA:
                        pgnstr = "شماره درگیری";
                        break;
                    case 0xFECB:
                        pgnstr = "تاریخ درگیری";
                        break;
                    default:
                        pgnstr = pgn.Description.PGN_Acronym;
                        break;
                }

                item[0] = pgn;
                // Only slot 1 follows UseHexaFormat; slot 2 always shows hex. For PGN_Number
                // 61444, slot 1 is "PGN: 61444" in decimal mode, or FormatHexaString applied to
                // "F004" in hex mode, and slot 2 ends with " (F004)".
                item[1] = "PGN: "+ (UseHexaFormat? CommonItems.FormatHexaString(pgn.PGN_Number.ToString("X")) : pgn.PGN_Number.ToString());
                item[2] = pgnstr + " (" + pgn.PGN_Number.ToString("X") + ")";
                item[3] = pgn.PGN_Number;
                return;
            }



            // Reached only when no PGN object was found. If the trace record lacks InternalPGN or
            // its Description, the fixed fallback label is used.
            if (sai is SAE_TraceRecordItem trace)
            {
                string pgnstr;
                switch (trace.PGN_Number)
                {
                    case 0xFECA:
                        pgnstr = "شماره درگیری";
                        break;
                    case 0xFECB:
                        pgnstr = "تاریخ درگیری";
                        break;
                    default:
                        pgnstr = trace.InternalPGN?.Description?.PGN_Acronym ?? "تعریف نشده";
                        break;
                }

                // Slot 0 holds the trace record itself, not a PGN object.
                item[0] = trace;
                item[1] = "PGN: " + (UseHexaFormat ? CommonItems.FormatHexaString(trace.PGN_Number.ToString("X")) : trace.PGN_Number.ToString());
                item[2] = pgnstr + " (" + trace.PGN_Number.ToString("X") + ")";
                item[3] = trace.PGN_Number;
            }
        }

        private static void FillSource(object[] item, SAE_Item_Base sai, bool UseHexaFormat)
        {
            // Slots 0 and 3 both hold the address value, and slot 2 stays blank because addresses
            // have no description.
            item[0] = sai.SourceAddress;
            item[1] = "SA: " + (UseHexaFormat? CommonItems.FormatHexaString(sai.SourceAddress.ToString("X")): sai.SourceAddress.ToString());
            item[2] = "";
            item[3] = sai.SourceAddress;
        }

        private static void FillDestination(object[] item, SAE_Item_Base sai, bool UseHexaFormat)
        {
            string da;
            // An item without a destination gets a fixed label in slot 1. Boxing the empty
            // nullable puts null into slots 0 and 3, and the null-forgiving operator changes
            // nothing at runtime.
            if(sai.DestinationAddress.HasValue)
                da = UseHexaFormat ? CommonItems.FormatHexaString(sai.DestinationAddress.Value.ToString("X")) : sai.DestinationAddress.ToString()!;
            else
                da = "همه";
            item[0] = sai.DestinationAddress;
            item[1] = "DA: " + da;
            item[2] = "";
            item[3] = sai.DestinationAddress!;
        }

        private static void FillDM(object[] item, SAE_Item_Base sai)
        {
            // Non-DM items leave the row as empty strings.
            if(sai is SAE_Item_DM_Base sdm)
            {
                item[0] = sdm.DM_Type;
                item[1] = sdm.DM_Type.ToString();
                item[2] = "نوع: " + sdm.DM_Type.ToString();
                // Slot 0 holds the DM type as an enum value and slot 3 holds it as an int.
                item[3] = (int)sdm.DM_Type;
            }
        }
    }
}
