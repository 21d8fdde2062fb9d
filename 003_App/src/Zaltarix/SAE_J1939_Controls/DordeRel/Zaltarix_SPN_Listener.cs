/*
 * Shows the SPNs received by a controller's SPN listener and keeps the grid current as they
 * arrive. BindController moves the SPN_Receive and SPN_ActivityChange subscriptions to the
 * controller's listener and rebuilds the grid from SPN_Collection_In. Each later event redraws
 * only that SPN's row, given the SPN and its parent PGN. Selecting a row fills the PGN data and
 * description boxes from the PGN the row carries. The Request box asks a node for the PGN of a
 * chosen SPN. Without a listener, the collections fall back to placeholders and requests show a
 * message.
 */
using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The received SPNs of a controller's listener, one row per SPN, source and destination,
    /// grouped by the current rule. The additional boxes show the selected row's PGN bytes and
    /// description, and request the PGN of an SPN from a node.
    /// </summary>
    public partial class Zaltarix_SPN_Listener : ZaltarixGridControl
    {
        /// <summary>
        /// The column order is shared with Zaltarix_SPN_Transmitter, which treats index 5, Value,
        /// as its only editable column.
        /// </summary>
        internal static readonly string[] SpnColumns = { "SPN", "PGN", "Acronym", "SA", "DA", "Value", "Unit", "Priority", "Rate" };

        private readonly SpnRowBuilder builder = new SpnRowBuilder();
        /// <summary>
        /// The collection properties return these placeholders while no listener is bound, so
        /// callers never meet null.
        /// </summary>
        private readonly SAE_Items_PGN_Collection noPgns = new SAE_Items_PGN_Collection();
        private readonly SAE_Items_SPN_Collection noSpns = new SAE_Items_SPN_Collection();
        private readonly Label pgnDataLabel = Caption("");
        private readonly Label pgnDescriptionLabel = Caption("");
        private readonly NumericUpDown requestSpn = Number(524287);
        private readonly NumericUpDown requestAddress = Number(255, 255);
        private readonly GroupBox pgnDataBox;
        private readonly GroupBox pgnDescriptionBox;
        private readonly GroupBox addSpnBox;
        private I_SPN_Listener listener;

        public Zaltarix_SPN_Listener() : base(new DataGridHost(), SpnColumns)
        {
            this.UserSettings = new DordeRelettings_SPN(this);
            this.builder.Grid = this.grid;
            Button request = new Button { Text = "Request", AutoSize = true };
            request.Click += (s, e) => this.RequestSpn((uint)this.requestSpn.Value, (byte)this.requestAddress.Value);
            this.pgnDataBox = this.AddBox("PGN data", this.pgnDataLabel);
            this.pgnDescriptionBox = this.AddBox("PGN description", this.pgnDescriptionLabel);
            this.addSpnBox = this.AddBox("Add SPN", Caption("SPN"), this.requestSpn, Caption("DA"), this.requestAddress, request);
            // Every selection change refreshes the PGN boxes; a selection that carries no PGN
            // leaves them as they were.
            this.grid.SelectionChanged += (s, e) => this.ShowSelectedPgn();
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings_SPN UserSettings { get => (DordeRelettings_SPN)this.settings; set => this.settings = value; }

        /// <summary>
        /// The listener's received PGNs; empty while no controller is bound.
        /// </summary>
        [Browsable(false)]
        public SAE_Items_PGN_Collection PGN_Collection_In => this.listener?.PGN_Collection_In ?? this.noPgns;

        /// <summary>
        /// The listener's received SPNs, which the gauges read; empty while no controller is bound.
        /// </summary>
        [Browsable(false)]
        public SAE_Items_SPN_Collection SPN_Collection_In => this.listener?.SPN_Collection_In ?? this.noSpns;

        internal override RowBuilderBase Builder => this.builder;

        public override string GetControlType() => nameof(Zaltarix_SPN_Listener);

        public override string GetDataType() => SAE_Item_SPN_Full.ItemTypeName;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_SPN();

        internal override IList<Enum> EffectiveGroups() => WithoutNone(this.CurrentGroups(GroupEnum_SPN.NONE), GroupEnum_SPN.NONE);

        internal override void ApplyPanels(DordeRelettings settings)
        {
            // Only SPN settings carry the panel flags; any other settings leave the boxes as they
            // are.
            if (settings is DordeRelettings_SPN spn)
            {
                this.pgnDataBox.Visible = spn.PGN_DataPanelVisible;
                this.pgnDescriptionBox.Visible = spn.PGN_DescriptionPanelVisible;
                this.addSpnBox.Visible = spn.AddSPN_PanelVisible;
            }
        }

        internal override void BindController()
        {
            // The old listener's events are detached first. A rebind then neither delivers each
            // SPN twice nor keeps taking updates from a listener no longer shown.
            if (this.listener != null)
            {
                this.listener.SPN_Receive -= this.OnSpnReceived;
                this.listener.SPN_ActivityChange -= this.OnSpnReceived;
            }
            this.listener = this.J1939_Controller?.Get_SPN_Listener();
            if (this.listener != null)
            {
                // Receipt and activity changes go to the same handler, since both only need the
                // SPN's row redrawn.
                this.listener.SPN_Receive += this.OnSpnReceived;
                this.listener.SPN_ActivityChange += this.OnSpnReceived;
            }
            this.statusLabel.Text = this.listener == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            this.builder.Clear();
            this.builder.Groups = this.CurrentGroups(GroupEnum_SPN.NONE);
            foreach (SAE_Item_SPN_Full spn in this.SPN_Collection_In.SAE_ItemList.OfType<SAE_Item_SPN_Full>().ToList())
            {
                // The parent PGN goes with each SPN, and ShowSelectedPgn later reads it from the
                // row as DataReference_2.
                this.ShowItem(spn, spn.ParentPGN, true);
            }
        }

        /// <summary>
        /// The SPN leaves the listener through Delete_SPN_In; with no listener, the
        /// null-conditional call does nothing.
        /// </summary>
        internal override void DeleteItem(FilterContext row) => this.DeleteRowItem<SAE_Item_SPN_Full>(row, spn => this.listener?.Delete_SPN_In(spn));

        internal override void ClearItems() => this.ClearRowItems<SAE_Item_SPN_Full>(this.SPN_Collection_In.SAE_ItemList, spn => this.listener?.Delete_SPN_In(spn));

        private void OnSpnReceived(SAE_Item_EventArgs e)
        {
            // The row update is handed to RunOnUi; items that are not full SPNs are ignored.
            this.RunOnUi(() =>
            {
                if (e.Item is SAE_Item_SPN_Full spn)
                {
                    this.ShowItem(spn, spn.ParentPGN, true);
                }
            });
        }

        /// <summary>
        /// Asks the node at the address for the PGN that carries the SPN.
        /// </summary>
        internal void RequestSpn(uint spnNumber, byte destinationAddress)
        {
            // Only the first PGN that carries the SPN is requested. A missing controller, an
            // unknown SPN, an SPN without a parent PGN or a missing listener all end in the same
            // message.
            PgnDefinition pgn = this.J1939_Controller?.GetSpnEntry(spnNumber, destinationAddress)?.ParentPGNs.FirstOrDefault();
            if (pgn == null || this.listener == null)
            {
                this.ShowMessage(DordeRelettings.SpnNotFoundMessage);
                return;
            }
            this.listener.PGN_Request(pgn.PGN_Number, destinationAddress);
        }

        private void ShowSelectedPgn()
        {
            SAE_Item_PGN_Full pgn = this.SelectedContext()?.DataReference_2 as SAE_Item_PGN_Full;
            if (pgn == null)
            {
                return;
            }
            // Example: data {0x12, 0xAB, 0x00} shows as "12 AB 00"; null data shows an empty
            // label.
            this.pgnDataLabel.Text = pgn.Data == null ? "" : BitConverter.ToString(pgn.Data).Replace("-", " ");
            PGN_DescriptionEventArgs description = new PGN_DescriptionEventArgs { PGN_Number = pgn.PGN_Number };
            // The controller fills PGN_Label in the event args; without a controller, the label
            // takes whatever the args hold unfilled.
            this.J1939_Controller?.Get_PGN_Description(description);
            this.pgnDescriptionLabel.Text = description.PGN_Label;
        }
    }
}
