/*
 * Places one received PGN item into the hierarchical grid, creating or reusing its row. CreateRow
 * first walks the Groups list to find or add one group row per level, then formats the PGN's cells
 * in decimal or hex according to ShowHex. It then updates the matching row under the deepest
 * group, or at root level when no grouping applies. Finally it copies the item's active flag onto
 * the row and repaints the parent row when that flag changes.
 */
namespace App.Grid
{
    using Zaltarix.SAE_J1939.SAE_Items;
    using Zaltarix.SAE_J1939_Controls;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a PGN parent-child grid display group for hierarchical display of PGN messages.
    /// Handles formatting, hierarchy assignment, and status tracking for PGN values and IDs.
    /// </summary>
    internal class PgnRowBuilder : RowBuilderBase
    {
        // List of group enums (PGN groups)
        private List<GroupEnum_PGN> groups = new List<GroupEnum_PGN>();

        /// <summary>
        /// Checks whether the PGN item referenced by the grid row matches the provided SAE item.
        /// </summary>
        /// <param name="item">SAE item to check.</param>
        /// <param name="row">Grid row whose data reference is a PGN full entity.</param>
        /// <returns>True if it matches; otherwise, false.</returns>
        public static bool MatchPgnRow(SAE_Item_Base item, FilterContext row)
        {
            var pgnItem = row.DataReference_1 as SAE_Item_PGN_Full;

            // A row whose first reference is not a full PGN item, including a group row, never
            // matches; otherwise MatchesItem decides.
            return pgnItem != null && pgnItem.MatchesItem(item);
        }

        /// <summary>
        /// Gets or sets the list of group-by PGN enum values.
        /// </summary>
        public List<GroupEnum_PGN> Groups
        {
            get => groups;
            set => groups = value;
        }

        /// <summary>
        /// Assigns or retrieves parent-child grid rows and sets values for a PGN-centric grouping.
        /// </summary>
        /// <param name="args">One argument: expected to be a SAE_Item_PGN_Full.</param>
        /// <returns>The grid row assignment or null if input argument is invalid.</returns>
        public override FilterContext CreateRow(params object[] args)
        {
            // The base result is discarded; only its side effects matter here.
            base.CreateRow(args);
            FilterContext row = null;
            object[] values = null;
            bool activeChanged = false;
            SAE_Item_PGN_Full pgn = null;

            // Validate first arg type
            if (args.Length > 0 && args[0] is SAE_Item_PGN_Full)
            {
                pgn = args[0] as SAE_Item_PGN_Full;
            }
            else
            {
                // Empty args or a first argument of any other type yields null and leaves the grid
                // untouched.
                return null;
            }

            // Assign parent levels by walking groupings
            FilterContext parent = null;
            if (Groups.Count > 0)
            {
                // When the first level is NONE, every later level is ignored too and the row is
                // placed at root level.
                if (Groups[0] != GroupEnum_PGN.NONE)
                {
                    parent = FindRootRow(pgn, FilterFactory.GetFilter(Groups[0]));
                    if (parent == null)
                    {
                        // BuildRowValues returns four elements: the group's reference object, two
                        // strings and a value converted to int for the row.
                        values = RowFormatter.BuildRowValues(Groups[0], pgn, ShowHex);
                        parent = AddRootGroupRow(
                            values[0],
                            (string)values[1],
                            (string)values[2],
                            Convert.ToInt32(values[3])
                        );
                    }

                    // Next levels
                    if (Groups.Count > 1)
                    {
                        for (int i = 1; i < Groups.Count; i++)
                        {
                            // NONE entries after the first level are skipped, so grouping [A,
                            // NONE, B] nests B rows directly under A rows.
                            if (Groups[i] != GroupEnum_PGN.NONE)
                            {
                                // The search is scoped to the current parent, so equal group
                                // values under different parents produce separate rows.
                                var child = parent.FindChild(pgn, FilterFactory.GetFilter(Groups[i]));
                                if (child == null)
                                {
                                    values = RowFormatter.BuildRowValues(Groups[i], pgn, ShowHex);
                                    child = AddChildRow(
                                        parent,
                                        values[0],
                                        null,
                                        (string)values[1],
                                        Convert.ToInt32(values[3]),
                                        new[] { (string)values[2] }
                                    );
                                }
                                // Descending here makes the next level, and finally the PGN row,
                                // search under this group.
                                parent = child;
                            }
                        }
                    }
                }
            }

            // Prepare values for grid row
            var repRate = StringTable.Get(26472);
            // A custom rate of 0 or more wins over the description's rate; -1 or lower falls back
            // to it, and to the default text when there is no description.
            if (pgn.CustomRepRate > -1)
            {
                repRate = pgn.CustomRepRate.ToString();
            }
            else if (pgn.Description != null)
            {
                repRate = pgn.Description.TransmissionRate.ToString();
            }

            // Priority stays blank when the item has no properties.
            var priority = "";
            if (pgn.Properties != null)
            {
                priority = pgn.Properties.Priority.ToString();
            }

            // Only the PGN text passes 4 to FormatHexaString; source and destination use its
            // default.
            var pgnText = !ShowHex ? pgn.PGN_Number.ToString() : CommonItems.FormatHexaString(pgn.PGN_Number.ToString(StringTable.Get(5603)), 4);
            var sourceText = !ShowHex ? pgn.SourceAddress.ToString() : CommonItems.FormatHexaString(pgn.SourceAddress.ToString(StringTable.Get(5603)));
            // Without a destination address the cell shows a fixed table string instead of a
            // number.
            var destinationText = pgn.DestinationAddress.HasValue ? (!ShowHex ? pgn.DestinationAddress.ToString() : CommonItems.FormatHexaString(pgn.DestinationAddress.Value.ToString(StringTable.Get(5603)))) : StringTable.Get(14080);

            // There are 14 cells: acronym with PGN, label, source, destination, data bytes 0 to 7,
            // priority and rate. Data must therefore hold at least 8 bytes.
            var rowValues = new string[]
            {
                pgn.Description?.PGN_Acronym + StringTable.Get(26479) + pgnText + StringTable.Get(26484),
                pgn.Description?.PGN_Label,
                sourceText,
                destinationText,
                !ShowHex ? pgn.Data[0].ToString() : CommonItems.FormatHexaStringSimple(pgn.Data[0].ToString(StringTable.Get(5603))),
                ShowHex ? CommonItems.FormatHexaStringSimple(pgn.Data[1].ToString(StringTable.Get(5603))) : pgn.Data[1].ToString(),
                !ShowHex ? pgn.Data[2].ToString() : CommonItems.FormatHexaStringSimple(pgn.Data[2].ToString(StringTable.Get(5603))),
                !ShowHex ? pgn.Data[3].ToString() : CommonItems.FormatHexaStringSimple(pgn.Data[3].ToString(StringTable.Get(5603))),
                !ShowHex ? pgn.Data[4].ToString() : CommonItems.FormatHexaStringSimple(pgn.Data[4].ToString(StringTable.Get(5603))),
                !ShowHex ? pgn.Data[5].ToString() : CommonItems.FormatHexaStringSimple(pgn.Data[5].ToString(StringTable.Get(5603))),
                !ShowHex ? pgn.Data[6].ToString() : CommonItems.FormatHexaStringSimple(pgn.Data[6].ToString(StringTable.Get(5603))),
                ShowHex ? CommonItems.FormatHexaStringSimple(pgn.Data[7].ToString(StringTable.Get(5603))) : pgn.Data[7].ToString(),
                priority,
                repRate
            };

            // Find or create row under the resolved parent
            if (parent != null)
            {
                // Reusing the matching row means repeated messages for the same PGN refresh one
                // row instead of adding duplicates.
                row = parent.FindChild(pgn, MatchPgnRow);
                if (row == null)
                {
                    // Child rows get pgn.ID as their integer value, while new root rows get
                    // PGN_Number.
                    row = AddChildRow(parent, pgn, null, StringTable.Get(5598) + pgn.ID.ToString(StringTable.Get(5603)), pgn.ID, rowValues);
                }
                else
                {
                    row.DataReference_1 = pgn;
                    // PGN rows keep no second reference, unlike SPN rows, which store their PGN
                    // there.
                    row.DataReference_2 = null;
                    row.SetValues(rowValues);
                }
            }
            else
            {
                row = FindRootRow(pgn, MatchPgnRow);
                if (row == null)
                {
                    row = AddRootRow(pgn, null, StringTable.Get(5598) + pgn.ID.ToString(StringTable.Get(5603)), (int)pgn.PGN_Number, rowValues);
                }
                else
                {
                    row.DataReference_1 = pgn;
                    row.DataReference_2 = null;
                    row.SetValues(rowValues);
                }
            }

            // Track active-state change
            if (row.IsActive != pgn.IsActive)
            {
                activeChanged = true;
            }

            row.IsActive = pgn != null ? pgn.IsActive : false;

            if (activeChanged)
            {
                // Only the visible parent row is repainted, and only when the active flag actually
                // flipped.
                if (row.ParentRow.Visible)
                {
                    Grid.InvalidateRow(Grid.Rows.IndexOf(row.ParentRow));
                }
            }

            return row;
        }
    }
}
