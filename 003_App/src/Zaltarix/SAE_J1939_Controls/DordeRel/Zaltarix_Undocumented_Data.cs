/*
 * Keeps a PgnFilter of user-defined PGN and SPN definitions, shows it in a grid and lets the user
 * add, delete, clear, load and export them. LoadData replaces the set from a workspace XML
 * section. AddSpn, ClearItems and DeleteSelected edit it, set Modified and rebuild the grid from
 * data, so grid rows are never the source of truth. The Apply button calls SetChanges, which
 * serializes the set through GetUndocumentedNode into the controller's UndocumentedXmlData when a
 * controller is bound, and then raises DataChanged.
 */
using App.Grid;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// Definitions of SPNs the shipped set lacks, for every sender: one row per SPN (or per PGN
    /// without SPNs). Apply hands them to the controller, whose decoding then knows them.
    /// </summary>
    public partial class Zaltarix_Undocumented_Data : ZaltarixGridControl
    {
        private readonly NumericUpDown newPgn = Number(262143);
        private readonly NumericUpDown newSpn = Number(524287);
        private readonly TextBox newName = new TextBox { Width = 120 };
        private readonly TextBox newUnit = new TextBox { Width = 50 };
        private readonly NumericUpDown newByte = Number(1784);
        private readonly NumericUpDown newBit = Number(7);
        private readonly NumericUpDown newLength = Number(64, 8);
        private readonly TextBox newScaling = new TextBox { Width = 60, Text = "1" };
        private readonly TextBox newOffset = new TextBox { Width = 60, Text = "0" };
        /// <summary>
        /// The working set. LoadData and ClearItems replace this instance rather than emptying it.
        /// </summary>
        private PgnFilter data = new PgnFilter();

        public Zaltarix_Undocumented_Data() : base(new DataGridHost(), "PGN", "Acronym", "Label", "SPN", "Name", "Unit", "Byte", "Bit", "Bits", "Scaling", "Offset")
        {
            this.UserSettings = new DordeRelettings(this);
            this.groupsCombo.Visible = false;
            // SetChanges runs before DataChanged, so listeners see the controller already updated
            // when one is bound.
            this.AddButton("Apply", (s, e) =>
            {
                this.SetChanges();
                this.DataChanged?.Invoke(this, EventArgs.Empty);
            });
            Button add = new Button { Text = "Add", AutoSize = true };
            add.Click += (s, e) => this.AddSpn();
            GroupBox box = this.AddBox("Add SPN", Caption("PGN"), this.newPgn, Caption("SPN"), this.newSpn, Caption("Name"), this.newName, Caption("Unit"), this.newUnit,
                Caption("Byte"), this.newByte, Caption("Bit"), this.newBit, Caption("Bits"), this.newLength, Caption("Scaling"), this.newScaling, Caption("Offset"), this.newOffset, add);
            // The cast throws InvalidCastException unless AddBox puts a FlowLayoutPanel first. The
            // break after the unit box splits the fields into two rows: PGN to Unit, then Byte to
            // the Add button.
            FlowLayoutPanel flow = (FlowLayoutPanel)box.Controls[0];
            flow.WrapContents = true;
            flow.SetFlowBreak(this.newUnit, true);
        }

        /// <summary>
        /// Raised by the Apply button after the definitions went to the controller.
        /// </summary>
        public event EventHandler DataChanged;

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings UserSettings { get => this.settings; set => this.settings = value; }

        public override string GetControlType() => nameof(Zaltarix_Undocumented_Data);

        public override string GetDataType() => StringTable.GetString(4930);

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_PGN();

        internal override void BindController()
        {
        }

        /// <summary>
        /// Takes the definitions of the workspace section; null gives none. Clears Modified.
        /// </summary>
        public void LoadData(XmlNode node)
        {
            // A null section yields an empty set. Modified is cleared because the loaded content
            // now matches the workspace.
            this.data = node == null ? new PgnFilter() : PgnFilter.FromXmlNode(node);
            this.Modified = false;
            this.RebuildGrid();
        }

        /// <summary>
        /// The workspace section (an element named by StringTable id 4930) holding the
        /// definitions in the layout the controller reads.
        /// </summary>
        public XmlNode GetUndocumentedNode()
        {
            XmlDocument doc = new XmlDocument();
            // The element is owned by the new document but not appended to it. A caller inserting
            // it into another XmlDocument must import it first.
            XmlNode section = doc.CreateNode(XmlNodeType.Element, StringTable.GetString(4930), null);
            this.data.AppendChildrenXml(section, doc);
            return section;
        }

        /// <summary>
        /// Hands the definitions to the controller and clears Modified.
        /// </summary>
        public void SetChanges()
        {
            // Without a controller, Modified is still cleared, so the edits stay only in this
            // control.
            if (this.J1939_Controller != null)
            {
                this.J1939_Controller.UndocumentedXmlData = this.GetUndocumentedNode();
            }
            this.Modified = false;
        }

        internal override void RebuildGrid()
        {
            this.grid.Rows.Clear();
            // OrderBy sorts copies for display and leaves the stored list order unchanged. A PGN
            // with no SPNs still gets one row with only its PGN columns filled, so it stays
            // visible and deletable.
            foreach (PgnDefinition pgn in this.data.ListOf_Standard_PGN.OrderBy(p => p.PGN_Number))
            {
                if (pgn.SPNs.Count == 0)
                {
                    this.AddRow(pgn, null);
                }
                foreach (Spn spn in pgn.SPNs.OrderBy(s => s.SPN_Number))
                {
                    this.AddRow(pgn, spn);
                }
            }
        }

        private void AddRow(PgnDefinition pgn, Spn spn)
        {
            int index = spn == null
                ? this.grid.Rows.Add(pgn.PGN_Number, pgn.Description?.PGN_Acronym, pgn.Description?.PGN_Label)
                : this.grid.Rows.Add(pgn.PGN_Number, pgn.Description?.PGN_Acronym, pgn.Description?.PGN_Label, spn.SPN_Number, spn.Description?.SPN_Name, spn.Description?.SPN_Unit,
                    spn.PropertiesSPN.StartPosByte, spn.PropertiesSPN.StartPosBit, spn.PropertiesSPN.Length, spn.Slot?.Scaling, spn.Slot?.Offset);
            // Tag is the Spn for SPN rows and the PgnDefinition otherwise. DeleteSelected uses
            // this to tell the two apart. The object cast lets both operands of ?? share a type.
            this.grid.Rows[index].Tag = (object)spn ?? pgn;
        }

        /// <summary>
        /// Adds the SPN of the add box to its PGN (made when new); text that is no number counts
        /// as scaling 1 and offset 0.
        /// </summary>
        internal void AddSpn()
        {
            // Text that does not parse gives a scaling of 1.
            if (!SAE_Item_Base.ParseDouble(this.newScaling.Text, out double scaling))
            {
                scaling = 1;
            }
            SAE_Item_Base.ParseDouble(this.newOffset.Text, out double offset);
            // An existing PGN with the same number is reused, so a second SPN joins it instead of
            // creating a duplicate PGN.
            PgnDefinition pgn = this.data.ListOf_Standard_PGN.FirstOrDefault(p => p.PGN_Number == (uint)this.newPgn.Value)
                ?? SpnDefinitions.AddPgn(this.data, (uint)this.newPgn.Value, "", 6, 8, 0);
            int length = (int)this.newLength.Value;
            // The last two values cover raw 0 up to the all-ones raw value for the bit count. For
            // example, 8 bits, scaling 0.5 and offset -10 give -10 and -10 + 0.5 × 255 = 117.5.
            SpnDefinitions.AddSpn(this.data, pgn, (uint)this.newSpn.Value, this.newName.Text, this.newUnit.Text, (int)this.newByte.Value, (int)this.newBit.Value, length,
                scaling, offset, offset, offset + scaling * (Math.Pow(2, length) - 1));
            this.Modified = true;
            this.RebuildGrid();
        }

        internal override void ClearItems()
        {
            this.data = new PgnFilter();
            // Modified is set because the now empty set differs from what the controller last
            // received.
            this.Modified = true;
            this.RebuildGrid();
        }

        /// <summary>
        /// The grid menu's delete: the selected SPN, or the selected PGN without SPNs.
        /// </summary>
        internal override void DeleteSelected()
        {
            // With no current row or no Tag, there is no prompt. The final else then returns
            // without touching Modified. Declining the prompt also leaves everything unchanged.
            object selected = this.grid.CurrentRow?.Tag;
            if (selected != null && !this.Confirm(DordeRelettings.DeleteSelectedItemsPrompt))
            {
                return;
            }
            if (selected is Spn spn)
            {
                SpnDefinitions.RemoveSpn(this.data, spn);
            }
            else if (selected is PgnDefinition pgn)
            {
                // A PGN Tag exists only on rows of PGNs that had no SPNs at the last rebuild, so
                // removing it drops no SPN definitions.
                this.data.ListOf_Standard_PGN.Remove(pgn);
            }
            else
            {
                return;
            }
            this.Modified = true;
            this.RebuildGrid();
        }
    }
}
