/*
 * Edits and shows the DTCs one simulated ECU sends. These belong to the multi-controller's ECU at
 * the bound address, or else to the controller's own DM transmitter. The DM flags are read from
 * and written to the bound transmitter, but while none is bound they are kept in pending fields,
 * and BindController applies them when it binds. ShowRequests sets the checkboxes with showing set
 * to true, so their change handlers do not write the values back. Only the lamp columns of the
 * grid can be edited, and only on rows that hold a DTC. An edit there, adding a DTC or changing
 * the selection sets Modified.
 */
using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The outgoing DTCs of one simulated ECU (multi-controller ECU at the assigned source
    /// address, or the controller's own DM transmitter), with their lamps edited in the MIL, AWL,
    /// RSL and PL cells, and the DM2/DM3 support flags.
    /// </summary>
    public partial class Zaltarix_DM_Transmitter : ZaltarixEcuControl
    {
        /// <summary>
        /// Shared with the listener control. The lamp columns come after these, starting at index
        /// 6.
        /// </summary>
        internal static readonly string[] DtcColumns = { "DM", "SPN", "Name", "FMI", "OC", "SA" };
        internal static readonly string[] LampColumns = { "MIL", "AWL", "RSL", "PL" };

        private readonly DtcRowBuilder builder = new DtcRowBuilder();
        private readonly SAE_Items_DM_Collection noDtcs = new SAE_Items_DM_Collection();
        private readonly ComboBox newType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
        private readonly NumericUpDown newSpn = Number(524287);
        private readonly NumericUpDown newFmi = Number(31);
        private readonly NumericUpDown newOccurence = Number(126);
        private readonly CheckBox dm2Box = new CheckBox { Text = "DM2", AutoSize = true };
        private readonly CheckBox dm3Box = new CheckBox { Text = "DM3", AutoSize = true };
        private readonly CheckBox mptBox = new CheckBox { Text = "DM2 RTS/CTS", AutoSize = true };
        private readonly CheckBox zeroBox = new CheckBox { Text = "Zero DM1", AutoSize = true };
        private readonly GroupBox addDtcBox;
        private readonly GroupBox requestsBox;
        private readonly CheckBox enableBox;
        private I_DM_Transmitter transmitter;
        /// <summary>
        /// Null means the flag was never set while unbound. BindController applies the set ones and
        /// then clears them.
        /// </summary>
        private bool? pendingEnable, pendingMptCm, pendingDm2, pendingDm3, pendingZero;
        /// <summary>
        /// True only while ShowRequests writes the checkboxes, so their handlers skip the
        /// write-back.
        /// </summary>
        private bool showing;

        public Zaltarix_DM_Transmitter() : base(new AddressGrid(), DtcColumns)
        {
            this.UserSettings = new DordeRelettings_DM(this);
            this.builder.Grid = this.grid;
            foreach (string lamp in LampColumns)
            {
                // Lamp columns use LampStatusCell, and the cell edits go straight into the grid.
                this.grid.Columns.Add(new DataGridViewColumn(new LampStatusCell()) { Name = lamp, HeaderText = lamp });
            }
            this.grid.ReadOnly = false;
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                // The grid as a whole is editable, but every column except the four lamp columns
                // is read-only.
                column.ReadOnly = !LampColumns.Contains(column.HeaderText);
            }
            // Editing is cancelled on any row whose context holds no SAE_Item_DTC.
            this.grid.CellBeginEdit += (s, e) => e.Cancel = DataGridHost.ContextOf(this.grid.Rows[e.RowIndex])?.DataReference_1 is not SAE_Item_DTC;
            this.grid.CellEndEdit += (s, e) =>
            {
                // Only lamp columns, at indexes from DtcColumns.Length on, mark the control
                // modified.
                if (e.ColumnIndex >= DtcColumns.Length)
                {
                    this.Modified = true;
                }
            };
            this.enableBox = this.AddCheckBox("Transmit", (s, e) =>
            {
                if (!this.showing)
                {
                    // Skipped while ShowRequests sets the box, so refreshing the display never
                    // toggles transmission.
                    this.SetTransmitMode(this.enableBox.Checked);
                }
            });
            this.AddButton("Select all", (s, e) => this.All_DTC_Selection(true));
            this.AddButton("Select none", (s, e) => this.All_DTC_Selection(false));

            // Only DM1 and DM2 are offered, which are the two types AddDtc accepts.
            this.newType.Items.AddRange(new object[] { J1939_DM_MessageTypeEnum.DM1, J1939_DM_MessageTypeEnum.DM2 });
            this.newType.SelectedIndex = 0;
            Button add = new Button { Text = "Add", AutoSize = true };
            add.Click += (s, e) => this.AddDtc((J1939_DM_MessageTypeEnum)this.newType.SelectedItem, (uint)this.newSpn.Value, (byte)this.newFmi.Value, (uint)this.newOccurence.Value);
            this.addDtcBox = this.AddBox("Add DTC", this.newType, Caption("SPN"), this.newSpn, Caption("FMI"), this.newFmi, Caption("OC"), this.newOccurence, add);
            this.requestsBox = this.AddBox("Requests", this.dm2Box, this.dm3Box, this.mptBox, this.zeroBox);
            // Each box writes through its property, and the property's call to ShowRequests then
            // brings every box back in line with the real flags.
            this.dm2Box.CheckedChanged += (s, e) => { if (!this.showing) this.DM2_Support = this.dm2Box.Checked; };
            this.dm3Box.CheckedChanged += (s, e) => { if (!this.showing) this.DM3_Support = this.dm3Box.Checked; };
            this.mptBox.CheckedChanged += (s, e) => { if (!this.showing) this.DM2_MPT_CM = this.mptBox.Checked; };
            this.zeroBox.CheckedChanged += (s, e) => { if (!this.showing) this.SendZeroActiveFaultsDM1 = this.zeroBox.Checked; };
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings_DM UserSettings { get => (DordeRelettings_DM)this.settings; set => this.settings = value; }

        #region flags of the transmitter, kept here until one is bound
        [Category("Zaltarix")]
        public bool DM_TransmitEnable
        {
            // Reads the bound transmitter first, then the pending value, then false. Every flag
            // property follows this pattern.
            get => this.transmitter?.DM_TransmitEnable ?? this.pendingEnable ?? false;
            set
            {
                // Without a transmitter, the value waits in pendingEnable for BindController.
                if (this.transmitter != null) this.transmitter.DM_TransmitEnable = value; else this.pendingEnable = value;
                this.ShowRequests();
            }
        }

        [Category("Zaltarix")]
        public bool DM2_MPT_CM
        {
            get => this.transmitter?.DM2_MPT_CM ?? this.pendingMptCm ?? false;
            set
            {
                if (this.transmitter != null) this.transmitter.DM2_MPT_CM = value; else this.pendingMptCm = value;
                this.ShowRequests();
            }
        }

        [Category("Zaltarix")]
        public bool DM2_Support
        {
            get => this.transmitter?.DM2_Support ?? this.pendingDm2 ?? false;
            set
            {
                if (this.transmitter != null) this.transmitter.DM2_Support = value; else this.pendingDm2 = value;
                this.ShowRequests();
            }
        }

        [Category("Zaltarix")]
        public bool DM3_Support
        {
            get => this.transmitter?.DM3_Support ?? this.pendingDm3 ?? false;
            set
            {
                if (this.transmitter != null) this.transmitter.DM3_Support = value; else this.pendingDm3 = value;
                this.ShowRequests();
            }
        }

        [Category("Zaltarix")]
        public bool SendZeroActiveFaultsDM1
        {
            get => this.transmitter?.SendZeroActiveFaultsDM1 ?? this.pendingZero ?? false;
            set
            {
                if (this.transmitter != null) this.transmitter.SendZeroActiveFaultsDM1 = value; else this.pendingZero = value;
                this.ShowRequests();
            }
        }
        #endregion

        /// <summary>
        /// The transmitted DTCs as the XML text of their collection; setting text loads them.
        /// </summary>
        [Category("Zaltarix")]
        public string DM_TransmitterData
        {
            // Serialized with false passed to ToXML_string. Unbound, this is the text of the empty
            // collection.
            get => this.DTC_Collection_Out.ToXML_string(false);
            set => this.TransmittedItemsFromString_XML(value);
        }

        [Browsable(false)]
        public SAE_Items_DM_Collection DTC_Collection_Out => this.transmitter?.DTC_Collection_Out ?? this.noDtcs;

        internal override RowBuilderBase Builder => this.builder;

        public override string GetControlType() => Zaltarix_J1939_MultiController.DM_ControlType;

        public override string GetDataType() => Zaltarix_J1939_MultiController.DM_DataType;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_DM();

        internal override IList<Enum> EffectiveGroups() => WithoutNone(this.CurrentGroups(GroupEnum_DM.NONE), GroupEnum_DM.NONE);

        internal override void ApplyPanels(DordeRelettings settings)
        {
            if (settings is DordeRelettings_DM dm)
            {
                this.addDtcBox.Visible = dm.AdditionalPanelVisible;
                this.requestsBox.Visible = dm.AdditionalPanelVisible;
            }
        }

        internal override void BindController()
        {
            if (this.transmitter != null)
            {
                this.transmitter.DM_TransmittModeChanged -= this.OnTransmitModeChanged;
                this.transmitter.OnDM2 -= this.OnDm2;
                this.transmitter.OnDM3 -= this.OnDm3;
                this.transmitter.OnClearAll_DTC -= this.OnClearAll;
            }
            // A multi-controller is preferred and picks the transmitter at boundAddress. Otherwise
            // the single controller's own transmitter is used.
            this.transmitter = this.MultiController != null ? this.MultiController.Get_DM_Transmitter(this.boundAddress) : this.J1939_Controller?.Get_DM_Transmitter();
            if (this.transmitter != null)
            {
                this.transmitter.DM_TransmittModeChanged += this.OnTransmitModeChanged;
                this.transmitter.OnDM2 += this.OnDm2;
                this.transmitter.OnDM3 += this.OnDm3;
                this.transmitter.OnClearAll_DTC += this.OnClearAll;
                // Pending values are applied only when they were set, so unset flags keep the
                // transmitter's own values.
                if (this.pendingEnable.HasValue) this.transmitter.DM_TransmitEnable = this.pendingEnable.Value;
                if (this.pendingMptCm.HasValue) this.transmitter.DM2_MPT_CM = this.pendingMptCm.Value;
                if (this.pendingDm2.HasValue) this.transmitter.DM2_Support = this.pendingDm2.Value;
                if (this.pendingDm3.HasValue) this.transmitter.DM3_Support = this.pendingDm3.Value;
                if (this.pendingZero.HasValue) this.transmitter.SendZeroActiveFaultsDM1 = this.pendingZero.Value;
                // Cleared after use so a later rebind does not apply old values again.
                this.pendingEnable = this.pendingMptCm = this.pendingDm2 = this.pendingDm3 = this.pendingZero = null;
            }
            this.statusLabel.Text = this.transmitter == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            // The boxes are refreshed before the grid is refilled from the newly bound collection.
            this.ShowRequests();
            this.RebuildGrid();
        }

        /// <summary>
        /// Fills the grid again from the transmitted DTCs.
        /// </summary>
        public void Assign_DTC_Collection()
        {
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            this.builder.Clear();
            this.builder.Groups = this.CurrentGroups(GroupEnum_DM.NONE);
            foreach (SAE_Item_DTC dtc in this.DTC_Collection_Out.SAE_ItemList.OfType<SAE_Item_DTC>().ToList())
            {
                this.ShowItem(dtc);
            }
        }

        public void SetTransmitMode(bool enable)
        {
            // The bound transmitter switches through SetTransmitMode. Unbound, the value is kept
            // like the DM_TransmitEnable property keeps it.
            if (this.transmitter != null) this.transmitter.SetTransmitMode(enable); else this.pendingEnable = enable;
            this.ShowRequests();
        }

        /// <summary>
        /// Marks every transmitted DTC active or not; only active DTCs are sent.
        /// </summary>
        public void All_DTC_Selection(bool selected)
        {
            // Every item in the list changes, including any that is not a DTC.
            foreach (SAE_Item_Base dtc in this.DTC_Collection_Out.SAE_ItemList)
            {
                dtc.IsActive = selected;
            }
            this.RefreshItemRows();
            this.Modified = true;
        }

        /// <summary>
        /// Shows the transmit mode and the request flags of the bound transmitter.
        /// </summary>
        public void ShowRequests()
        {
            // The flag wraps the writes, so the CheckedChanged and transmit handlers ignore these
            // changes.
            this.showing = true;
            this.enableBox.Checked = this.DM_TransmitEnable;
            this.dm2Box.Checked = this.DM2_Support;
            this.dm3Box.Checked = this.DM3_Support;
            this.mptBox.Checked = this.DM2_MPT_CM;
            this.zeroBox.Checked = this.SendZeroActiveFaultsDM1;
            this.showing = false;
        }

        internal override void LoadEcuItems(Zaltarix_J1939_MultiController multi, string xml)
        {
            // The items go through the multi-controller for this control's address, not through
            // the bound transmitter.
            multi.TransmittedItemsFromString_XML_DM(this.boundAddress, xml);
        }

        internal override void ReplaceItems(XmlNode node)
        {
            // Ignored while unbound, so the text does not replace the items.
            if (this.transmitter == null)
            {
                return;
            }
            // The items are parsed into a new collection before the transmitter's list is cleared
            // and refilled.
            SAE_Items_DM_Collection items = new SAE_Items_DM_Collection();
            items.FromXML(this.GetControlType(), this.GetDataType(), node, false);
            this.transmitter.Clear_DTCs_Out();
            foreach (SAE_Item_DTC dtc in items.SAE_ItemList.OfType<SAE_Item_DTC>())
            {
                this.transmitter.Add_DTC_Out(dtc);
            }
        }

        /// <summary>
        /// A new active DTC with its lamps off; SPN 0 or another type than DM1/DM2 is refused, and
        /// so is a DTC of the same type, SPN and FMI.
        /// </summary>
        internal void AddDtc(J1939_DM_MessageTypeEnum type, uint spn, byte fmi, uint occurence)
        {
            // SPN 0, a type other than DM1 or DM2, or having no bound transmitter all get the same
            // invalid message. For example, DM3 with SPN 100 is refused.
            if (spn == 0 || (type != J1939_DM_MessageTypeEnum.DM1 && type != J1939_DM_MessageTypeEnum.DM2) || this.transmitter == null)
            {
                this.ShowMessage(DordeRelettings.InvalidNewDtcMessage);
                return;
            }
            // This candidate is built only for the IsDuplicateOf test against existing items. The
            // transmitter creates the DTC that is actually added.
            SAE_Item_DTC candidate = new SAE_Item_DTC { SourceAddress = this.ControlSourceAddress, DM_Type = type, SPN_Number = spn, FMI = fmi };
            if (this.DTC_Collection_Out.SAE_ItemList.Any(item => item.IsDuplicateOf(candidate)))
            {
                this.ShowMessage(DordeRelettings.DtcAlreadyExistsMessage);
                return;
            }
            SAE_Item_DTC dtc = this.transmitter.Add_DTC_Out(type, spn, fmi, occurence, new J1939_DM_WholeMessageStatus_Full(0x00, 0xFF));
            // Only the new row is added, so the rest of the grid is not rebuilt.
            this.ShowItem(dtc);
            this.Modified = true;
        }

        internal override void DeleteItem(FilterContext row) => this.DeleteRowItem<SAE_Item_DTC>(row, dtc => this.transmitter?.Delete_DTC_Out(dtc));

        internal override void ClearItems()
        {
            // The transmitter's list and the grid rows are both cleared.
            this.transmitter?.Clear_DTCs_Out();
            this.builder.Clear();
        }

        private void OnTransmitModeChanged(TransmittModeChangesEventArgs e)
        {
            // A change of transmit mode only refreshes the checkboxes.
            this.RunOnUi(this.ShowRequests);
        }

        private void OnDm2(object sender, EventArgs e)
        {
            this.RunOnUi(() => this.statusLabel.Text = "DM2");
        }

        private void OnDm3(object sender, EventArgs e)
        {
            // After DM3, the grid is rebuilt from the transmitter's current list and the status
            // shows DM3.
            this.RunOnUi(() => { this.RebuildGrid(); this.statusLabel.Text = "DM3"; });
        }

        private void OnClearAll(object sender, EventArgs e)
        {
            // When all DTCs are cleared, the grid is rebuilt from the now-current collection.
            this.RunOnUi(this.RebuildGrid);
        }
    }
}
