namespace App.Grid
{
    using Zaltarix.SAE_J1939.SAE_Items;
    using Zaltarix.SAE_J1939_Controls;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a parent-child grid display group for SPN/PGN parent-child relationships.
    /// Supports display customizations for group parents and child items, value formatting, and row state indicators.
    /// </summary>
    internal class SpnRowBuilder : RowBuilderBase
    {
        // List of groupings for hierarchical display
        private List<GroupEnum_SPN> groups = new List<GroupEnum_SPN>();

        /// <summary>
        /// Determines if the SPN item referenced by the grid row matches the given SAE item.
        /// </summary>
        /// <param name="item">SAE item to locate.</param>
        /// <param name="row">Grid row to check.</param>
        /// <returns>True if it matches; otherwise, false.</returns>
        public static bool MatchSpnRow(SAE_Item_Base item, FilterContext row)
        {
            // Rows whose first reference is not an SPN item return false.
            var spnItem = row.DataReference_1 as SAE_Item_SPN_Base;

            return spnItem?.IsSamePgnAndAddress(item)
                ?? false;
        }

        /// <summary>
        /// Determines if the PGN item referenced by the grid row matches the given SAE item.
        /// </summary>
        /// <param name="item">SAE item to locate.</param>
        /// <param name="row">Grid row to check.</param>
        /// <returns>True if it matches; otherwise, false.</returns>
        public static bool MatchPgnParent(SAE_Item_Base item, FilterContext row)
        {
            var pgnItem = row.DataReference_1 as SAE_Item_PGN_Full;

            return pgnItem?.MatchesItem(item)
                ?? false;
        }

        /// <summary>
        /// Gets or sets the groupings for hierarchical display.
        /// </summary>
        public List<GroupEnum_SPN> Groups
        {
            get => groups;
            set => groups = value;
        }

        /// <summary>
        /// Assigns rows as needed in a multilayered parent-child grid context given SPN and PGN metadata.
        /// </summary>
        /// <param name="args">Requires: SPN item (first), parent PGN item (second), optional bool.</param>
        /// <returns>Resulting parent-child grid row for the target item.</returns>
        public override FilterContext CreateRow(params object[] args)
        {
            FilterContext baseRow = base.CreateRow(args);

            FilterContext row = null;
            object[] values = null;
            bool activeChanged = false;
            SAE_Item_SPN_Full spn = null;
            SAE_Item_PGN_Full pgn = null;
            bool extendedView = false;

            // Parse args
            if (args.Length > 0 && args[0] is SAE_Item_SPN_Full)
            {
                spn = args[0] as SAE_Item_SPN_Full;
            }
            else
            {
                return null;
            }
            if (args.Length > 1 && args[1] is SAE_Item_PGN_Full)
            {
                pgn = args[1] as SAE_Item_PGN_Full;
            }
            else
            {
                return null;
            }
            // The third argument is optional, and anything other than a bool leaves extendedView
            // false.
            if (args.Length > 2 && args[2] is bool)
            {
                extendedView = (bool)args[2];
            }

            // Construct parent-chain including both intermediate and top-level group rows
            FilterContext parent = null;
            if (Groups.Count > 0)
            {
                // Grouping is keyed on the SPN item, not the PGN. With NONE first, later levels
                // are ignored and the row goes at the root.
                if (Groups[0] != GroupEnum_SPN.NONE)
                {
                    parent = FindRootRow(spn, FilterFactory.GetFilter(Groups[0]));
                    if (parent == null)
                    {
                        values = RowFormatter.BuildRowValues(Groups[0], spn, ShowHex);
                        parent = AddRootGroupRow(
                            values[0],
                            (string)values[1],
                            (string)values[2],
                            Convert.ToInt32(values[3])
                        );
                    }

                    // Next group (if also not NONE)
                    if (Groups.Count > 1)
                    {
                        for (int i = 1; i < Groups.Count; i++)
                        {
                            // A NONE entry at a later level is skipped, leaving the parent
                            // unchanged.
                            if (Groups[i] != GroupEnum_SPN.NONE)
                            {
                                var child = parent.FindChild(spn, FilterFactory.GetFilter(Groups[i]));
                                if (child == null)
                                {
                                    values = RowFormatter.BuildRowValues(Groups[i], spn, ShowHex);
                                    child = AddChildRow(
                                        parent,
                                        values[0],
                                        null,
                                        (string)values[1],
                                        Convert.ToInt32(values[3]),
                                        new[] { (string)values[2] }
                                    );
                                }
                                parent = child;
                            }
                        }
                    }
                }
            }

            // Display preparation
            var repRate = StringTable.Get(26472);
            var priority = "";
            // The rate comes only from the PGN description, and CustomRepRate is not consulted
            // here, unlike for PGN rows.
            if (pgn.Description != null)
            {
                repRate = pgn.Description.TransmissionRate.ToString();
            }
            if (pgn.Properties != null)
            {
                priority = pgn.Properties.Priority.ToString();
            }
            var unit = spn.Description.SPN_Unit;

            // Prepare value depending on slot/type
            var valueText = AddressGrid.EmptyValueText;
            // Without a slot the cell shows EmptyValueText. A text slot shows Value_String, with
            // null shown as an empty string, and any other slot shows the numeric Value.
            if (spn.Slot != null)
            {
                if (SlotChecker.IsTextSlot(spn.Slot))
                {
                    valueText = spn.Value_String ?? "";
                }
                else
                {
                    valueText = spn.Value.ToString();
                }
            }

            var pgnText = !ShowHex ? pgn.PGN_Number.ToString() : CommonItems.FormatHexaString(pgn.PGN_Number.ToString(StringTable.Get(5603)), 4);
            var sourceText = !ShowHex ? spn.SourceAddress.ToString() : CommonItems.FormatHexaString(spn.SourceAddress.ToString(StringTable.Get(5603)));
            var destinationText = spn.DestinationAddress.HasValue ? (!ShowHex ? spn.DestinationAddress.ToString() : CommonItems.FormatHexaString(spn.DestinationAddress.Value.ToString(StringTable.Get(5603)))) : StringTable.Get(14080);

            string[] rowValues;
            if (extendedView)
            {
                // The nine cells are SPN name, PGN label, acronym with PGN, source, destination,
                // value, unit, priority and rate. RefreshHeader reads cells 5 to 8 by index, so
                // their positions must not move.
                rowValues = new string[]
                {
                    spn.Description.SPN_Name,
                    pgn.Description.PGN_Label,
                    pgn.Description.PGN_Acronym + StringTable.Get(26479) + pgnText + StringTable.Get(26484),
                    sourceText,
                    destinationText,
                    valueText,
                    unit,
                    priority,
                    repRate
                };
            }
            else
            {
                rowValues = new string[]
                {
                    spn.Description.SPN_Name,
                    pgn.Description.PGN_Label,
                    pgn.Description.PGN_Acronym + StringTable.Get(26479) + pgnText + StringTable.Get(26484),
                    sourceText,
                    destinationText,
                    valueText,
                    unit,
                    priority,
                    repRate
                };
            }

            // Find or create the row under the resolved group
            if (parent != null)
            {
                row = parent.FindChild(spn, MatchSpnRow);
                if (row == null)
                {
                    // The PGN goes in the second reference because RefreshHeader rebuilds the PGN
                    // and address text from it. The SPN number is the sort key.
                    row = AddChildRow(parent, spn, pgn, StringTable.Get(20378) + spn.SPN_Number.ToString(), (int)spn.SPN_Number, rowValues);
                }
                else
                {
                    // Both references are replaced with the newest items so a later RefreshHeader
                    // formats current data.
                    row.DataReference_1 = spn;
                    row.DataReference_2 = pgn;
                    row.SetValues(rowValues);
                }
            }
            else
            {
                row = FindRootRow(spn, MatchSpnRow);
                if (row == null)
                {
                    row = AddRootRow(spn, pgn, StringTable.Get(20378) + spn.SPN_Number.ToString(), (int)spn.SPN_Number, rowValues);
                }
                else
                {
                    row.DataReference_1 = spn;
                    row.DataReference_2 = pgn;
                    row.SetValues(rowValues);
                }
            }

            // Track active-state change
            if (row.IsActive != spn.IsActive)
            {
                activeChanged = true;
            }

            if (spn != null)
            {
                row.IsActive = spn.IsActive;
            }
            else
            {
                row.IsActive = pgn != null ? pgn.IsActive : false;
            }

            if (activeChanged)
            {
                // Only the parent row is redrawn, and only while it is visible.
                if (row.ParentRow.Visible)
                {
                    Grid.InvalidateRow(Grid.Rows.IndexOf(row.ParentRow));
                }
            }

            return row;
        }

        /// <summary>
        /// Refreshes the header text of group rows or the displayed values of SPN rows.
        /// </summary>
        /// <param name="row">The grid row to update.</param>
        public override void RefreshHeader(FilterContext row)
        {
            base.RefreshHeader(row);

            // Handles both group and SPN display branches
            if (row.IsGroupRow)
            {
                // Handle PGN-type parents
                var pgnItem = row.DataReference_1 as SAE_Item_PGN_Full;
                if (pgnItem != null)
                {
                    row.HeaderText = StringTable.Get(26463) + (!ShowHex ? pgnItem.PGN_Number.ToString() : CommonItems.FormatHexaString(pgnItem.PGN_Number.ToString(StringTable.Get(5603))));
                }
                else
                {
                    var reference = row.DataReference_1;
                    if (reference is byte)
                    {
                        var address = (byte)reference;
                        row.HeaderText = StringTable.Get(26456) + (!ShowHex ? address.ToString() : CommonItems.FormatHexaString(address.ToString(StringTable.Get(5603))));
                    }
                }
                // The parent row is invalidated for every group row, whatever the reference type.
                row.ParentRow.DataGridView.InvalidateRow(row.ParentRow.DataGridView.Rows.IndexOf(row.ParentRow));
            }
            else
            {
                // Refresh SPN rows with the formatted PGN and addresses
                var pgnItem = row.DataReference_2 as SAE_Item_PGN_Full;
                if (pgnItem != null)
                {
                    var spn = row.DataReference_1 as SAE_Item_SPN_Full;
                    if (spn != null)
                    {
                        var pgnText = !ShowHex ? pgnItem.PGN_Number.ToString() : CommonItems.FormatHexaString(pgnItem.PGN_Number.ToString(StringTable.Get(5603)), 4);
                        var sourceText = !ShowHex ? spn.SourceAddress.ToString() : CommonItems.FormatHexaString(spn.SourceAddress.ToString(StringTable.Get(5603)));
                        var destinationText = spn.DestinationAddress.HasValue ? (!ShowHex ? spn.DestinationAddress.ToString() : CommonItems.FormatHexaString(spn.DestinationAddress.Value.ToString(StringTable.Get(5603)))) : StringTable.Get(14080);
                        // Value, unit, priority and rate are copied from cells 5 to 8 as they are shown,
                        // so switching the number base changes only the PGN, source and
                        // destination text.
                        var rowValues = new string[]
                        {
                            spn.Description.SPN_Name,
                            pgnItem.Description.PGN_Label,
                            pgnItem.Description.PGN_Acronym + StringTable.Get(26479) + pgnText + StringTable.Get(26484),
                            sourceText,
                            destinationText,
                            row.Values[5],
                            row.Values[6],
                            row.Values[7],
                            row.Values[8]
                        };
                        row.SetValues(rowValues);
                    }
                }
            }
        }
    }
}
