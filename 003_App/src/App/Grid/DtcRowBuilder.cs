/*
 * Maintains DTC rows in a grouped grid so that each distinct DTC has exactly one row. CreateRow
 * first walks or creates the chain of group rows named by Groups. It then looks under the last
 * group for a row whose DTC is a duplicate and overwrites that row's values, or adds a new row.
 * Last it updates the row's active flag, repaints the parent when that flag flips and refreshes
 * lamp colours. RefreshHeader reuses CreateRow so DTC rows are redrawn in the current number base.
 */
namespace App.Grid
{
    using Zaltarix.SAE_J1939.SAE_Items;
    using Zaltarix.SAE_J1939_Controls;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Rows of a DTC grid, grouped like the PGN rows. The ten cells are DM type, SPN, SPN name,
    /// FMI, occurrence count, source address and the MIL, AWL, RSL and PL lamps.
    /// </summary>
    internal class DtcRowBuilder : RowBuilderBase
    {
        /// <summary>
        /// Order matters: entry 0 is the root level and later entries nest beneath it. NONE entries
        /// are skipped. An empty list or a NONE first entry puts DTC rows at the root.
        /// </summary>
        private List<GroupEnum_DM> groups = new List<GroupEnum_DM>();

        /// <summary>
        /// A row matches when its DTC is a duplicate of the item: same source, DM type, SPN and FMI.
        /// </summary>
        public static bool MatchDtcRow(SAE_Item_Base item, FilterContext row)
        {
            // A row with no DTC reference never matches.
            return (row.DataReference_1 as SAE_Item_DTC)?.IsDuplicateOf(item) ?? false;
        }

        public List<GroupEnum_DM> Groups
        {
            get => groups;
            set => groups = value;
        }

        /// <summary>
        /// One argument, a SAE_Item_DTC; anything else gives null.
        /// </summary>
        public override FilterContext CreateRow(params object[] args)
        {
            // The base call runs before the argument check, so it also runs for calls that return
            // null.
            base.CreateRow(args);
            SAE_Item_DTC dtc = args.Length > 0 ? args[0] as SAE_Item_DTC : null;
            if (dtc == null)
            {
                return null;
            }

            FilterContext parent = null;
            // With Groups = [A, NONE, B], the root group comes from A, NONE is skipped, and the
            // DTC is placed under a B child of that root.
            if (Groups.Count > 0 && Groups[0] != GroupEnum_DM.NONE)
            {
                parent = FindRootRow(dtc, FilterFactory.GetFilter(Groups[0]));
                if (parent == null)
                {
                    object[] values = RowFormatter.BuildRowValues(Groups[0], dtc, ShowHex);
                    parent = AddRootGroupRow(values[0], (string)values[1], (string)values[2], Convert.ToInt32(values[3]));
                }
                // Starts at 1 because entry 0 already chose the root group.
                for (int i = 1; i < Groups.Count; i++)
                {
                    if (Groups[i] != GroupEnum_DM.NONE)
                    {
                        FilterContext child = parent.FindChild(dtc, FilterFactory.GetFilter(Groups[i]));
                        if (child == null)
                        {
                            object[] values = RowFormatter.BuildRowValues(Groups[i], dtc, ShowHex);
                            child = AddChildRow(parent, values[0], null, (string)values[1], Convert.ToInt32(values[3]), new[] { (string)values[2] });
                        }
                        parent = child;
                    }
                }
            }

            string[] rowValues = new string[]
            {
                dtc.DM_Type.ToString(),
                dtc.SPN_Number.ToString(),
                dtc.SPN_description?.SPN_Name ?? "",
                dtc.FMI.ToString(),
                dtc.Occurence.ToString(),
                ShowHex ? CommonItems.FormatHexaByte(dtc.SourceAddress) : dtc.SourceAddress.ToString(),
                dtc.Status_Full.StatusMIL.ToString(),
                dtc.Status_Full.StatusAWL.ToString(),
                dtc.Status_Full.StatusRSL.ToString(),
                dtc.Status_Full.StatusPL.ToString()
            };
            string header = "SPN " + dtc.SPN_Number.ToString() + " / FMI " + dtc.FMI.ToString();
            // SPN sits above FMI's eight bits, so rows order by SPN, then FMI. SPN 100 with FMI 2
            // gives 25600 | 2 = 25602. A 19-bit SPN shifted by 8 still fits in an int for root
            // rows.
            long sort = ((long)dtc.SPN_Number << 8) | dtc.FMI;

            FilterContext row = parent != null ? parent.FindChild(dtc, MatchDtcRow) : FindRootRow(dtc, MatchDtcRow);
            if (row == null)
            {
                row = parent != null ? AddChildRow(parent, dtc, null, header, sort, rowValues) : AddRootRow(dtc, null, header, (int)sort, rowValues);
            }
            else
            {
                // The row takes the newest item as its reference, so later refreshes and duplicate
                // checks use it.
                row.DataReference_1 = dtc;
                row.SetValues(rowValues);
            }

            // Repaints the parent only when the active state actually changes and the parent is
            // visible.
            if (row.IsActive != dtc.IsActive && row.ParentRow.Visible)
            {
                Grid.InvalidateRow(row.ParentRow.Index);
            }
            row.IsActive = dtc.IsActive;
            (Grid as AddressGrid)?.RefreshLampColors();
            return row;
        }

        /// <summary>
        /// Group rows get their header in the current number base; DTC rows are rebuilt.
        /// </summary>
        public override void RefreshHeader(FilterContext row)
        {
            base.RefreshHeader(row);
            if (row.IsGroupRow)
            {
                // Only source-address groups carry a byte reference; address 26 shows as "26" in
                // decimal or through FormatHexaString in hex.
                if (row.DataReference_1 is byte address)
                {
                    row.HeaderText = "SA: " + (ShowHex ? CommonItems.FormatHexaString(address.ToString("X")) : address.ToString());
                }
            }
            else if (row.DataReference_1 is SAE_Item_DTC dtc)
            {
                // CreateRow finds this same row through MatchDtcRow and rewrites its cells in the
                // current base.
                CreateRow(dtc);
            }
        }
    }
}
