/*
 * Edits the SPNs that one simulated ECU transmits and switches their transmission on and off.
 * BindController picks the transmitter, moves the mode-change subscription to it and hands over
 * any pending enable, then redraws the checkbox and the grid. Only the Value cell of SPN rows can
 * be edited: SetValue writes the text into the SPN, and a double click opens the bytes of the
 * row's PGN. The enable state lives in the transmitter once one is bound, and in pendingEnable
 * before that. ShowMode always reads the state back into the checkbox, while showingMode keeps the
 * box's handler from echoing it.
 */
using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The outgoing SPNs of one simulated ECU: the transmitter of the multi-controller's ECU at
    /// the assigned source address, or the controller's own transmitter without a
    /// multi-controller. Values are edited in the grid; a double click on an SPN row edits the
    /// bytes of its PGN.
    /// </summary>
    public partial class Zaltarix_SPN_Transmitter : ZaltarixEcuControl
    {
        /// <summary>
        /// Index of the Value column in the shared SPN columns (SPN 0, PGN 1, Acronym 2, SA 3, DA
        /// 4, Value 5), the one cell the user may edit.
        /// </summary>
        private const int ValueColumn = 5;

        private readonly SpnRowBuilder builder = new SpnRowBuilder();
        private readonly SAE_Items_SPN_Collection noSpns = new SAE_Items_SPN_Collection();
        private readonly NumericUpDown newSpn = Number(524287);
        private readonly NumericUpDown newAddress = Number(255, 255);
        private readonly GroupBox addSpnBox;
        private readonly CheckBox enableBox;
        private I_SPN_Transmitter transmitter;
        /// <summary>
        /// Holds an enable value while no transmitter is bound; BindController applies it and
        /// clears it.
        /// </summary>
        private bool? pendingEnable;
        /// <summary>
        /// True while ShowMode sets the checkbox, so the user handler does not call SetTransmitMode
        /// with the value just shown.
        /// </summary>
        private bool showingMode;

        public Zaltarix_SPN_Transmitter() : base(new DataGridHost(), Zaltarix_SPN_Listener.SpnColumns)
        {
            this.UserSettings = new DordeRelettings_SPN(this);
            this.builder.Grid = this.grid;
            // The grid is made writable, and then every column except Value is locked again.
            this.grid.ReadOnly = false;
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                column.ReadOnly = column.Index != ValueColumn;
            }
            // Edits start only on rows that hold an SPN; group rows and any other rows are
            // refused.
            this.grid.CellBeginEdit += (s, e) => e.Cancel = DataGridHost.ContextOf(this.grid.Rows[e.RowIndex])?.DataReference_1 is not SAE_Item_SPN_Full;
            // A cell value that is not a string arrives here as null text.
            this.grid.CellEndEdit += (s, e) => this.SetValue(DataGridHost.ContextOf(this.grid.Rows[e.RowIndex]), this.grid[e.ColumnIndex, e.RowIndex].Value as string);
            this.grid.CellDoubleClick += (s, e) => this.EditPgn(e.RowIndex);
            this.enableBox = this.AddCheckBox("Transmit", (s, e) =>
            {
                if (!this.showingMode)
                {
                    // The checkbox uses SetTransmitMode, while the SPN_TransmitEnable property
                    // sets the transmitter's flag directly.
                    this.SetTransmitMode(this.enableBox.Checked);
                }
            });
            this.AddButton("Select all", (s, e) => this.All_SPN_Selection(true));
            this.AddButton("Select none", (s, e) => this.All_SPN_Selection(false));
            Button add = new Button { Text = "Add", AutoSize = true };
            add.Click += (s, e) => this.AddSpn((uint)this.newSpn.Value, (byte)this.newAddress.Value);
            this.addSpnBox = this.AddBox("Add SPN", Caption("SPN"), this.newSpn, Caption("DA"), this.newAddress, add);
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings_SPN UserSettings { get => (DordeRelettings_SPN)this.settings; set => this.settings = value; }

        /// <summary>
        /// The transmitter's enable flag; kept here until a transmitter is bound.
        /// </summary>
        [Category("Zaltarix")]
        public bool SPN_TransmitEnable
        {
            // Reads through to the transmitter; when unbound, it returns the pending value, or
            // false if none was set.
            get => this.transmitter?.SPN_TransmitEnable ?? this.pendingEnable ?? false;
            set
            {
                if (this.transmitter != null)
                {
                    this.transmitter.SPN_TransmitEnable = value;
                }
                else
                {
                    this.pendingEnable = value;
                }
                // The checkbox is redrawn from the getter, so it shows the value actually stored.
                this.ShowMode();
            }
        }

        /// <summary>
        /// The transmitted items as the XML text of their collection; setting text loads them.
        /// </summary>
        [Category("Zaltarix")]
        public string SPN_TransmitterData
        {
            get => this.SPN_Collection_Out.ToXML_string(false);
            set => this.TransmittedItemsFromString_XML(value);
        }

        [Browsable(false)]
        public SAE_Items_SPN_Collection SPN_Collection_Out => this.transmitter?.SPN_Collection_Out ?? this.noSpns;

        internal override RowBuilderBase Builder => this.builder;

        public override string GetControlType() => Zaltarix_J1939_MultiController.SPN_ControlType;

        public override string GetDataType() => Zaltarix_J1939_MultiController.SPN_DataType;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_SPN();

        internal override IList<Enum> EffectiveGroups() => WithoutNone(this.CurrentGroups(GroupEnum_SPN.NONE), GroupEnum_SPN.NONE);

        internal override void ApplyPanels(DordeRelettings settings)
        {
            if (settings is DordeRelettings_SPN spn)
            {
                this.addSpnBox.Visible = spn.AddSPN_PanelVisible;
            }
        }

        internal override void BindController()
        {
            if (this.transmitter != null)
            {
                // The old transmitter's mode event is detached first, so that transmitter no
                // longer redraws this checkbox.
                this.transmitter.SPN_TransmittModeChanged -= this.OnTransmitModeChanged;
            }
            // With a multi-controller, the transmitter of the ECU at boundAddress is used;
            // otherwise the single controller's transmitter is used. Either way the result may be
            // null.
            this.transmitter = this.MultiController != null ? this.MultiController.Get_SPN_Transmitter(this.boundAddress) : this.J1939_Controller?.Get_SPN_Transmitter();
            if (this.transmitter != null)
            {
                this.transmitter.SPN_TransmittModeChanged += this.OnTransmitModeChanged;
                // A pending enable set before binding is applied through the flag and then
                // cleared.
                if (this.pendingEnable.HasValue)
                {
                    this.transmitter.SPN_TransmitEnable = this.pendingEnable.Value;
                    this.pendingEnable = null;
                }
            }
            this.statusLabel.Text = this.transmitter == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            // Mode and rows are redrawn even when no transmitter was found, showing the pending
            // state and the placeholder collection.
            this.ShowMode();
            this.RebuildGrid();
        }

        /// <summary>
        /// Fills the grid again from the transmitted items.
        /// </summary>
        public void AssignItemCollection()
        {
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            this.builder.Clear();
            this.builder.Groups = this.CurrentGroups(GroupEnum_SPN.NONE);
            // A ToList snapshot keeps the row adding from disturbing the enumeration.
            foreach (SAE_Item_SPN_Full spn in this.SPN_Collection_Out.SAE_ItemList.OfType<SAE_Item_SPN_Full>().ToList())
            {
                this.ShowItem(spn, spn.ParentPGN, true);
            }
        }

        /// <summary>
        /// Switches transmission on or off; the transmitter raises its mode event on a change.
        /// </summary>
        public void SetTransmitMode(bool enable)
        {
            if (this.transmitter != null)
            {
                // When bound, the transmitter switches itself, and its mode event then reaches
                // OnTransmitModeChanged as well.
                this.transmitter.SetTransmitMode(enable);
            }
            else
            {
                this.pendingEnable = enable;
            }
            // ShowMode reads the effective state back, so the checkbox shows what is actually
            // held.
            this.ShowMode();
        }

        /// <summary>
        /// Marks every SPN and PGN active or not; the transmitter sends only active items.
        /// </summary>
        public void All_SPN_Selection(bool selected)
        {
            // Example: false marks every SPN inactive, and with a transmitter bound every PGN too,
            // so nothing is sent; true marks all of them for sending.
            foreach (SAE_Item_Base item in this.SPN_Collection_Out.SAE_ItemList)
            {
                item.IsActive = selected;
            }
            if (this.transmitter != null)
            {
                foreach (SAE_Item_Base item in this.transmitter.PGN_Collection_Out.SAE_ItemList)
                {
                    item.IsActive = selected;
                }
            }
            // Existing rows are redrawn in place rather than rebuilt, since only their active
            // state changed.
            this.RefreshItemRows();
            this.Modified = true;
        }

        internal override void LoadEcuItems(Zaltarix_J1939_MultiController multi, string xml)
        {
            // The multi-controller loads the XML for the ECU at this control's bound address.
            multi.TransmittedItemsFromString_XML_SPN(this.boundAddress, xml);
        }

        internal override void ReplaceItems(XmlNode node)
        {
            // Without a transmitter, the node is ignored.
            if (this.transmitter == null)
            {
                return;
            }
            SAE_Items_SPN_Collection items = new SAE_Items_SPN_Collection();
            // The outgoing SPNs are cleared first, and then every full SPN item read from the node
            // is added in their place.
            items.FromXML(this.GetControlType(), this.GetDataType(), node, false);
            this.transmitter.Clear_SPNs_Out();
            foreach (SAE_Item_SPN_Full spn in items.SAE_ItemList.OfType<SAE_Item_SPN_Full>())
            {
                this.transmitter.Add_SPN_Out(spn);
            }
        }

        internal void AddSpn(uint spnNumber, byte destinationAddress)
        {
            // A null result, whether from a missing transmitter or from Add_SPN_Out, shows the
            // error message and adds no row.
            SAE_Item_SPN_Full spn = this.transmitter?.Add_SPN_Out(spnNumber, destinationAddress);
            if (spn == null)
            {
                this.ShowMessage(DordeRelettings.TransmitterErrorMessage);
                return;
            }
            this.ShowItem(spn, spn.ParentPGN, true);
            this.Modified = true;
        }

        internal override void DeleteItem(FilterContext row) => this.DeleteRowItem<SAE_Item_SPN_Full>(row, spn => this.transmitter?.Delete_SPN_Out(spn));

        internal override void ClearItems()
        {
            this.transmitter?.Clear_SPNs_Out();
            this.builder.Clear();
        }

        /// <summary>
        /// Takes an edited value cell into the SPN: text for a text slot, else a number; text
        /// that is not a number leaves the value.
        /// </summary>
        private void SetValue(FilterContext row, string text)
        {
            if (!(row?.DataReference_1 is SAE_Item_SPN_Full spn))
            {
                return;
            }
            // Example: a text slot stores "ABC" as it stands, and null as empty. Otherwise "12.5"
            // sets Value to 12.5, and "abc" keeps the old value. In every case the row is redrawn
            // and the control marked modified.
            if (spn.Slot != null && SlotChecker.IsTextSlot(spn.Slot))
            {
                spn.Value_String = text ?? "";
            }
            else if (SAE_Item_Base.ParseDouble(text, out double value))
            {
                spn.Value = value;
            }
            this.ShowItem(spn, spn.ParentPGN, true);
            this.Modified = true;
        }

        private void EditPgn(int rowIndex)
        {
            FilterContext row = rowIndex >= 0 ? DataGridHost.ContextOf(this.grid.Rows[rowIndex]) : null;
            // SPN rows carry their parent PGN as DataReference_2. Rows without one, group rows and
            // header clicks (-1) are skipped.
            if (row == null || row.IsGroupRow || !(row.DataReference_2 is SAE_Item_PGN_Full pgn))
            {
                return;
            }
            using (FormEditPGN form = new FormEditPGN { ECU_SPN = this, PGN = pgn })
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // All rows are refreshed, since several SPN rows can belong to the edited PGN.
                    this.RefreshItemRows();
                    this.Modified = true;
                }
            }
        }

        private void OnTransmitModeChanged(TransmittModeChangesEventArgs e)
        {
            // The transmitter's event is handed to RunOnUi before the checkbox is touched.
            this.RunOnUi(this.ShowMode);
        }

        private void ShowMode()
        {
            this.showingMode = true;
            this.enableBox.Checked = this.SPN_TransmitEnable;
            this.showingMode = false;
        }
    }
}
