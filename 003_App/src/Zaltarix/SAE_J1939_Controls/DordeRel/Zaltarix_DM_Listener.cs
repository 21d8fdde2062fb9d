/*
 * Shows the DTCs that a controller's DM listener has received, one grid row per DTC with its lamp
 * columns, and puts zero-active-fault messages and DM2 or DM3 negative acknowledgements in the
 * status strip. BindController moves the event subscriptions to the listener of the current
 * controller and refills the grid from that listener's collection. Every listener event hands its
 * work to RunOnUi instead of touching the controls directly. The Requests box sends DM2 or DM3
 * requests to the address typed in, and only while a listener is bound.
 */
using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The received DTCs of a controller's DM listener with their lamps; zero-fault messages and
    /// negative acknowledgements go to the status strip. The additional box requests DM2 and DM3.
    /// </summary>
    public partial class Zaltarix_DM_Listener : ZaltarixGridControl
    {
        private readonly DtcRowBuilder builder = new DtcRowBuilder();
        /// <summary>
        /// Returned by DM_Collection_In while no listener is bound, so rebuilding and clearing see
        /// an empty list rather than null.
        /// </summary>
        private readonly SAE_Items_DM_Collection noDtcs = new SAE_Items_DM_Collection();
        private readonly NumericUpDown requestAddress = Number(255, 255);
        private readonly GroupBox requestsBox;
        private I_DM_Listener listener;

        /// <summary>
        /// The grid columns are the transmitter's DTC columns followed by its lamp columns, so both
        /// controls show the same layout.
        /// </summary>
        public Zaltarix_DM_Listener() : base(new AddressGrid(), Zaltarix_DM_Transmitter.DtcColumns.Concat(Zaltarix_DM_Transmitter.LampColumns).ToArray())
        {
            this.UserSettings = new DordeRelettings_DM(this);
            this.builder.Grid = this.grid;
            Button dm2 = new Button { Text = "DM2 request", AutoSize = true };
            // The address box value is cast to byte. With no listener bound, the click does
            // nothing.
            dm2.Click += (s, e) => this.listener?.DM2_Request((byte)this.requestAddress.Value);
            Button dm3 = new Button { Text = "DM3 request", AutoSize = true };
            dm3.Click += (s, e) => this.listener?.DM3_Request((byte)this.requestAddress.Value);
            this.requestsBox = this.AddBox("Requests", Caption("DA"), this.requestAddress, dm2, dm3);
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings_DM UserSettings { get => (DordeRelettings_DM)this.settings; set => this.settings = value; }

        [Browsable(false)]
        public SAE_Items_DM_Collection DM_Collection_In => this.listener?.DM_Collection_In ?? this.noDtcs;

        internal override RowBuilderBase Builder => this.builder;

        public override string GetControlType() => nameof(Zaltarix_DM_Listener);

        public override string GetDataType() => SAE_Item_DTC.DtcItemKindName;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_DM();

        internal override IList<Enum> EffectiveGroups() => WithoutNone(this.CurrentGroups(GroupEnum_DM.NONE), GroupEnum_DM.NONE);

        internal override void ApplyPanels(DordeRelettings settings)
        {
            // Only DM settings carry the AdditionalPanelVisible flag. Other settings leave the box
            // as it is.
            if (settings is DordeRelettings_DM dm)
            {
                this.requestsBox.Visible = dm.AdditionalPanelVisible;
            }
        }

        internal override void BindController()
        {
            // The old listener's handlers are removed first. Otherwise a replaced listener would
            // keep updating this grid, and binding the same listener again would deliver each
            // event twice.
            if (this.listener != null)
            {
                this.listener.DM_NewDTC_In -= this.OnDtc;
                this.listener.DM_UpdateDTC_In -= this.OnDtc;
                this.listener.DM_ActivityChange_DTC_In -= this.OnActivityChange;
                this.listener.DM_ZeroActiveFaultsMessage -= this.OnZeroActiveFaults;
                this.listener.DM2_NACK_Response -= this.OnNack;
                this.listener.DM3_NACK_Response -= this.OnNack;
            }
            this.listener = this.J1939_Controller?.Get_DM_Listener();
            if (this.listener != null)
            {
                this.listener.DM_NewDTC_In += this.OnDtc;
                this.listener.DM_UpdateDTC_In += this.OnDtc;
                this.listener.DM_ActivityChange_DTC_In += this.OnActivityChange;
                this.listener.DM_ZeroActiveFaultsMessage += this.OnZeroActiveFaults;
                this.listener.DM2_NACK_Response += this.OnNack;
                this.listener.DM3_NACK_Response += this.OnNack;
            }
            this.statusLabel.Text = this.listener == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            // The grid is refilled from the new listener's collection, or emptied when none is
            // bound.
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            this.builder.Clear();
            this.builder.Groups = this.CurrentGroups(GroupEnum_DM.NONE);
            // ToList copies the items first, so the loop runs over a snapshot of the collection.
            foreach (SAE_Item_DTC dtc in this.DM_Collection_In.SAE_ItemList.OfType<SAE_Item_DTC>().ToList())
            {
                this.ShowItem(dtc);
            }
        }

        internal override void DeleteItem(FilterContext row) => this.DeleteRowItem<SAE_Item_DTC>(row, dtc => this.listener?.Delete_DTC_In(dtc));

        /// <summary>
        /// Removes the rows and asks the listener to delete each DTC. With no listener, only the
        /// empty collection is used.
        /// </summary>
        internal override void ClearItems() => this.ClearRowItems<SAE_Item_DTC>(this.DM_Collection_In.SAE_ItemList, dtc => this.listener?.Delete_DTC_In(dtc));

        private void OnDtc(J1939_DTC_ItemEventArgs e)
        {
            // New and updated DTCs share this handler, and ShowItem adds or refreshes the DTC's
            // row.
            this.RunOnUi(() => this.ShowItem(e.dtcItem));
        }

        private void OnActivityChange(SAE_Item_EventArgs e)
        {
            this.RunOnUi(() => this.ShowItem(e.Item));
        }

        private void OnZeroActiveFaults(J1939_DM_Empty_EventArgs e)
        {
            // For source address 3 and type DM1, the text reads "SA 3: DM1 0". A null DM_Item
            // leaves both parts empty.
            this.RunOnUi(() => this.statusLabel.Text = "SA " + e.DM_Item?.SourceAddress + ": " + e.DM_Item?.DM_Type + " 0");
        }

        private void OnNack(J1939_AcknowledgeReceivedEventArgs e)
        {
            // DM2 and DM3 negative acknowledgements share this handler. The text gives the source,
            // the acknowledgement type and the requested PGN.
            this.RunOnUi(() => this.statusLabel.Text = "SA " + e.SourceAddress + ": " + e.AckType + " " + e.RequestedPGN);
        }
    }
}
