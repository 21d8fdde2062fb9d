/*
 * Chooses a predicate that decides whether a J1939 grid item belongs to a group. The choice
 * depends on the grouping enum and on the group's reference value, which is held in
 * FilterContext.DataReference_1. GetFilter looks at the enum's runtime type and value and returns
 * one of the private Match methods. Any unhandled type or value gets MatchNone, which rejects
 * every item. The predicates compare PGN numbers, source or destination addresses, or diagnostic
 * message types between the item and the reference, and they keep no state between calls.
 */
using System;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls;

namespace App.Grid
{
    internal class FilterFactory
    {
        /// <summary>
        /// Only the enum's runtime type and value matter, so GroupEnum_DM.SA, GroupEnum_PGN.SA and
        /// GroupEnum_SPN.SA all yield MatchSource.
        /// </summary>
        public static Func<SAE_Item_Base, FilterContext, bool> GetFilter(Enum group)
        {
            if (group is GroupEnum_SPN spn)
            {
                switch (spn)
                {
                    case GroupEnum_SPN.PGN:
                        return MatchPGN;
                    case GroupEnum_SPN.SA:
                        return MatchSource;
                    case GroupEnum_SPN.DA:
                        return MatchDestination;
                }
                return MatchNone;
            }

            // PriorityKind values reuse the same three predicates: Lowest compares PGNs, Low
            // compares source addresses and High compares destination addresses.
            if (group is PriorityKind kind)
            {
                switch (kind)
                {
                    case PriorityKind.Lowest:
                        return MatchPGN;
                    case PriorityKind.Low:
                        return MatchSource;
                    case PriorityKind.High:
                        return MatchDestination;
                }
                return MatchNone;
            }

            if (group is GroupEnum_DM dm)
            {
                switch (dm)
                {
                    case GroupEnum_DM.DM_TYPE:
                        return MatchDMType;
                    case GroupEnum_DM.SA:
                        return MatchSource;
                }
                return MatchNone;
            }

            // This branch has no return after its switch, so unmatched PGN group values reach the
            // final MatchNone.
            if (group is GroupEnum_PGN pgn)
            {
                switch (pgn)
                {
                    case GroupEnum_PGN.SA:
                        return MatchSource;
                    case GroupEnum_PGN.DA:
                        return MatchDestination;
                }
            }

            return MatchNone;
        }

        private static bool MatchNone(SAE_Item_Base item, FilterContext context)
        {
            return false;
        }

        /// <summary>
        /// The item and the reference may each be a data item, which carries its own PGN_Number, or
        /// an SPN, which is compared by its ParentPGN's number. All four combinations compare those
        /// numbers, so an SPN matches a data item of its parent PGN. A null reference, or one of
        /// any other type, matches nothing.
        /// </summary>
        private static bool MatchPGN(SAE_Item_Base item, FilterContext context)
        {
            if (item is SAE_Item_Data_Base data)
            {
                if (context.DataReference_1 is SAE_Item_Data_Base refData && refData.PGN_Number == data.PGN_Number)
                    return true;

                // If the reference SPN has no parent, the null-conditional compares null with a
                // number, which is false.
                if (context.DataReference_1 is SAE_Item_SPN_Base refSpn && refSpn.ParentPGN?.PGN_Number == data.PGN_Number)
                    return true;

                return false;
            }

            if (item is SAE_Item_SPN_Base spn)
            {
                if (context.DataReference_1 is SAE_Item_Data_Base refData && refData.PGN_Number == spn.ParentPGN.PGN_Number)
                    return true;

                if (context.DataReference_1 is SAE_Item_SPN_Base refSpn && refSpn.ParentPGN?.PGN_Number == spn.ParentPGN.PGN_Number)
                    return true;

                return false;
            }

            return false;
        }

        private static bool MatchSource(SAE_Item_Base item, FilterContext context)
        {
            // The pattern needs a boxed byte. For an item with source address 33, a reference of
            // (object)(byte)33 matches, but (object)33 boxed as int fails.
            if (context.DataReference_1 is byte sa && sa == item.SourceAddress)
                return true;

            return false;
        }

        private static bool MatchDestination(SAE_Item_Base item, FilterContext context)
        {
            // A null reference stands for the group of items with no destination, so it matches
            // exactly the items whose DestinationAddress is empty.
            if (context.DataReference_1 == null)
                return !item.DestinationAddress.HasValue;

            // When the item has no destination, the lifted comparison is false, so such items fall
            // through to the final return.
            if (context.DataReference_1 is byte da && da == item.DestinationAddress)
                return true;

            return false;
        }

        /// <summary>
        /// Items that are not DM items never match.
        /// </summary>
        private static bool MatchDMType(SAE_Item_Base item, FilterContext context)
        {
            if (item is not SAE_Item_DM_Base dm)
                return false;

            // The reference may be another DM item or a bare DM type value; both cases compare
            // DM_Type.
            if (context.DataReference_1 is SAE_Item_DM_Base refDm)
                return refDm.DM_Type == dm.DM_Type;

            if (context.DataReference_1 is J1939_DM_MessageTypeEnum type)
                return dm.DM_Type == type;

            return false;
        }
    }
}
