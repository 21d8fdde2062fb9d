/*
 * A WinForms user control for editing sets of macros whose steps refer to ECUs, PGNs and SPNs of a
 * J1939 multi-controller. The static constructor takes the shared license and hooks assembly
 * resolution so a license assembly embedded as a resource can be loaded. Each instance then
 * validates that license and shows its main layout panel only while the status is Valid, checking
 * once more on the first idle. ECUs registered through AddECU are kept in step with the ECU combo
 * box. Setting SetOfMacrosData in design mode parses the XML into Macros, refills the macro list
 * grid, relinks every step to the registered ECUs and their SPN/PGN definitions, and highlights
 * the first step row.
 */
using LogicNP.CryptoLicensing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows.Forms;
using App.Grid;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;
using XmlDocument = System.Xml.XmlDocument;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    [LicenseProvider(typeof(CryptoLicenseProvider))]
    public partial class Zaltarix_MacroEditor : UserControl
    {
        #region Licensing

        /// <summary>
        /// Shared by every instance. The static constructor sets it from LicenseHolder, and
        /// licensing_Init may replace it for all instances when validation returns a wrapper.
        /// </summary>
        internal static CryptoLicense License;

        /// <summary>
        /// Runs once, before the first instance is built. This guarantees that License is set and
        /// the resolve handler is hooked before licensing_Init validates anything.
        /// </summary>
        static Zaltarix_MacroEditor()
        {
            /* Take the shared license */
            Zaltarix_MacroEditor.License = LicenseHolder.License;

            /* Subscribe to the AssemblyResolver event to load the license assembly */
            AppDomain.CurrentDomain.AssemblyResolve += AppDomain_AssemblyResolve;
        }

        private SetOfMacros _Macros = new SetOfMacros();
        /// <summary>
        /// The macro currently shown in the step grid. ToggleSelectedMacroEvent indexes its Items
        /// by dgv_macroItems row number, so the two must stay aligned.
        /// </summary>
        Macro tempMacro = new Macro();
        private string c_macroSetFile = StringTable.Get(37350);
        /// <summary>
        /// Kept parallel to cb_ECU_name.Items by AddEcuEntry: combo index i is ecus[i].
        /// </summary>
        internal List<Ecu> ecus = new List<Ecu>();
        /// <summary>
        /// Row of dgv_macroItems that is currently highlighted; -1 means no row has been
        /// highlighted yet.
        /// </summary>
        private int selectedRow_index = -1;
        private string global_name = "";

        /// <summary>
        /// Yellow marks the highlighted step, white marks ordinary steps and silver marks Comment
        /// steps. These three instances are shared by every cell they are assigned to.
        /// </summary>
        DataGridViewCellStyle eventCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle commandCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();

        private Ecu selectedEcu;
        private uint selectedNumber;

        public Zaltarix_MacroEditor()
        {
            // Must run before licensing_Init, which sets tableLayoutPanel1.Visible and needs the
            // panel to exist.
            InitializeComponent();
            licensing_Init();
            Application.Idle += Application_Idle;

            // Seeds the pattern grid with its single row, putting 255 in each of the eight byte
            // columns.
            int fromArray = dgvMessagePattern.Rows.Add(new Object[] { 255, 255, 255, 255, 255, 255, 255, 255 });

            eventCellStyle.BackColor = Color.Yellow;
            commandCellStyle.BackColor = Color.White;
            defaultCellStyle.BackColor = Color.Silver;

            // The empty starting macro becomes both the displayed macro and the first list entry,
            // so the collection grid shows one row after InitializeMacroCollection.
            Macros.MacroList.Add(tempMacro);
            InitializeMacroCollection();
        }

        [Category("Zaltarix")]
        public event EventHandler MacroSetWasLoaded;


        /// <summary>
        /// Gets/sets the set of macros.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SetOfMacros Macros
        {
            get { return _Macros; }
            // Replacing the set does not refresh either grid or relink items.
            set { _Macros = value; }
        }


        public Zaltarix_J1939_MultiController J1939_MultiController { get; set; }
        
        private string _setOfMacrosData;

        /// <summary>
        /// Gets/sets the set of macros data .
        /// </summary>
        [Category("Zaltarix data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SetOfMacrosData
        {
            get
            {
                return _setOfMacrosData;
            }

            // Outside design mode the XML is only stored. In design mode it is also parsed and
            // displayed at once.
            set
            {
                _setOfMacrosData = value;
                if (DesignMode)
                    Design_ShowBitrates(_setOfMacrosData);
            }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MacroSetFile
        {
            get
            {
                return c_macroSetFile;
            }

            set
            {
                c_macroSetFile = value;
            }
        }

        /// <summary>
        /// The license is registered explicitly with the provider, and then LicenseManager.Validate
        /// is asked for it. Only a CryptoLicenseWrapper result overwrites the static License.
        /// </summary>
        void licensing_Init()
        {
            /* Explicitly set the license as a backup to using the <LicenseProvider(typeof(CryptoLicenseProvider))> attribute above the UserControl definition. */
            CryptoLicenseProvider.SetLicense(typeof(Zaltarix_MacroEditor), License);

            /* Using LicenseManager.IsLicensed is the preferred way to check for a control's license at runtime. */
            LicenseManager.IsLicensed(typeof(Zaltarix_MacroEditor));

            /* Use the "as" keyword to check the return value and set the License static above. */
            CryptoLicenseWrapper clicenseWrapper = (LicenseManager.Validate(typeof(Zaltarix_MacroEditor), this)) as CryptoLicenseWrapper;

            if (clicenseWrapper != null)
            {
                Zaltarix_MacroEditor.License = clicenseWrapper.CryptoLicense;
            }

            // Any status other than Valid hides the whole editor layout.
            this.tableLayoutPanel1.Visible = (Zaltarix_MacroEditor.License.Status == LicenseStatus.Valid);
        }

        void Application_Idle(object sender, EventArgs e)
        {
            // Unsubscribes first so the recheck runs only on the first idle after construction.
            Application.Idle -= Application_Idle;

            this.tableLayoutPanel1.Visible = (Zaltarix_MacroEditor.License.Status == LicenseStatus.Valid);
        }

        // This event handler dynamically loads the license assembly when it's needed.
        static Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only names containing "LicenseAssembly" are served. Returning null for anything else
            // leaves normal resolution to the runtime.
            if (args.Name.Contains("LicenseAssembly"))
            {
                // The embedded assembly is read into a byte array and loaded from memory instead
                // of from a file.
                System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Zaltarix.SAE_J1939_Controls.DordeRel.LicenseAssembly.exe");
                byte[] data = new byte[stream.Length];
                int read = stream.Read(data, 0, data.Length);
                return Assembly.Load(data);
            }

            return null;
        }
        #endregion

        internal void AddEcuEntry (string name, Ecu ecu)
        {
            // Both lists are appended together, which keeps a combo index valid as an index into
            // ecus. Duplicate names or ECUs are accepted.
            ecus.Add(ecu);
            cb_ECU_name.Items.Add(name);
        }

        public void AddECU(string name, byte sa)
        {
            // J1939_MultiController must be assigned before this call. The cast requires the
            // returned transmitter to be an Ecu.
            Ecu _ecu = (Ecu)J1939_MultiController.Get_SPN_Transmitter(sa);
            AddEcuEntry(name, _ecu);
        }

        public void SelectECU(int ecu)
        {
            // Indexes at or past the combo's item count are ignored, and nothing changes.
            if (ecu < cb_ECU_name.Items.Count)
            {
                cb_ECU_name.SelectedIndex = ecu;

                // Called directly because setting SelectedIndex in code does not raise
                // SelectionChangeCommitted, which WinForms raises only for user changes.
                ECU_name_SelectionChangeCommitted();

                // Defaults the PGN and SPN selectors to their first entries when the ECU offers
                // any.
                if (cb_PGN_name_Out.Items.Count > 0)
                    cb_PGN_name_Out.SelectedIndex = 0;

                if (cb_SPN_name_Out.Items.Count > 0)
                    cb_SPN_name_Out.SelectedIndex = 0;
            }

        }
        /// <summary>
        /// Loads an xml representation of a macros collection to be displayed on the control.
        /// </summary>
        /// <param name="xmlMacrosString"></param>
        void Design_ShowBitrates(string xmlMacrosString)
        {
            // Null or empty XML leaves Macros and both grids as they were.
            if (string.IsNullOrEmpty(xmlMacrosString))
                return;

            Macros.FromXML(xmlMacrosString);

            // Ordering happens before the list grid is rebuilt, so grid row order follows the
            // ordered collection.
            Macros.OrderCollection();
            
            // An XML with no macros leaves the grids showing their previous content.
            if (Macros.MacroList.Count > 0)
            {
                InitializeMacroCollection();
                tempMacro = Macros.MacroList[0];
                // References are resolved before BuildMacroView, so the view is built from items
                // that already point at live ECU, SPN and PGN objects.
                UpdateDataGridViewItems();
                BuildMacroView(tempMacro);
                ToggleSelectedMacroEvent(0);
            }
           
        }

        private void SetMacroEventStyle(int rowIndex, DataGridViewCellStyle cellStyle)
        {
            // Assigns the same style object to every cell of the row, so a later change to that
            // style's colour shows in every row using it.
            for (int i = 0; i < dgv_macroItems.Rows[rowIndex].Cells.Count; i++)
                dgv_macroItems.Rows[rowIndex].Cells[i].Style = cellStyle;
        }

        /// <summary>
        /// The previously highlighted row gets its normal colour back: Comment steps use silver and
        /// all other steps use white. An index past the last row leaves the previous highlight
        /// removed and selectedRow_index unchanged.
        /// </summary>
        private void ToggleSelectedMacroEvent(int index)
        {
            if (selectedRow_index > -1)
            {
                // Guards against a grid that has shrunk since the row was highlighted. The
                // restored colour depends on the step kind in tempMacro.Items at that row.
                if (selectedRow_index < dgv_macroItems.RowCount)
                {
                    if (tempMacro.Items[selectedRow_index].MacroEvent == MacroEventKind.Comment)
                        SetMacroEventStyle(selectedRow_index, defaultCellStyle);
                    else
                        SetMacroEventStyle(selectedRow_index, commandCellStyle);
                }
               
               
                
            }
            // Example: with 3 rows and the highlight on row 1, index 3 restores row 1 to white or
            // silver. No row is then yellow, and selectedRow_index stays 1.
            if (index < dgv_macroItems.RowCount)
            {
                selectedRow_index = index;
                SetMacroEventStyle(selectedRow_index, eventCellStyle);
            }
        }

        /// <summary>
        /// Fills the macro list of the control from the collection of macros.
        /// </summary>
        private void InitializeMacroCollection()
        {
            // Rebuilt from scratch, so the grid rows always match MacroList order.
            dgv_macroCollection.Rows.Clear();
            for (int i=0; i<Macros.MacroList.Count;i++)
            {
                int index = dgv_macroCollection.Rows.Add(Macros.MacroList[i].Name);
                // The row carries its Macro object, so a selected row maps back to its macro
                // without relying on its position.
                dgv_macroCollection.Rows[index].Tag = Macros.MacroList[i];
            }
        }

        /// <summary>
        /// For each step, the first registered ECU whose source_address equals the step's ECU_SA is
        /// chosen, so with duplicates the earliest registration wins. Steps with no matching ECU
        /// are left untouched. SPN steps get their definition from that ECU's outgoing SPN
        /// collection and PGN steps from its outgoing PGN collection. Any other step gets only the
        /// ECU, and only for SelectItems_ECU or Transmit_ECU events.
        /// </summary>
        private void SetMacroItemsReferences(Macro addToCollection)
        {
            for (int i = 0; i < addToCollection.Items.Count; i++)
            {
                Ecu _source = ecus.FirstOrDefault(c => c.source_address
                    == addToCollection.Items[i].ECU_SA);

                if (_source != null)
                {
                    SpnMacroItem _spnItem = addToCollection.Items[i] as SpnMacroItem;

                    if (_spnItem != null)
                    {
                        // The lookup uses the step's stored SPN number, so the step shares the
                        // definition object held by the ECU.
                        SAE_Item_SPN_Full _Full_SPN = _source.SPN_Collection_Out.Find_SPN_Full(_spnItem.SPN_Number);
                        _spnItem.SPN_Full = _Full_SPN;
                        _spnItem.ECU = _source;
                    }
                    else
                    {
                        PgnMacroItem2 _pgnItem = addToCollection.Items[i] as PgnMacroItem2;

                        if (_pgnItem != null)
                        {
                            SAE_Item_PGN_Full _full_PGN = _source.PGN_Collection_Out.Find_PGN_Full(_pgnItem.PGN_Number);
                            _pgnItem.PGN_Full = _full_PGN;
                            _pgnItem.ECU = _source;
                        }
                        else if (addToCollection.Items[i].MacroEvent == MacroEventKind.SelectItems_ECU ||
                            addToCollection.Items[i].MacroEvent == MacroEventKind.Transmit_ECU)
                        {
                            addToCollection.Items[i].ECU = _source;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relinks every macro in the set against the ECUs registered so far. ECUs added later are
        /// not picked up until this runs again.
        /// </summary>
        private void UpdateDataGridViewItems()
        {
            for (int i = 0; i < Macros.MacroList.Count; i++)
                SetMacroItemsReferences(Macros.MacroList[i]);
        }

        #region Controls

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox textBox1;
        private TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Item order mirrors ecus, because both are filled only through AddEcuEntry.
        /// </summary>
        private ComboBox cb_ECU_name;
        private Label label1;
        private Label label2;
        private TableLayoutPanel tableLayoutPanel3;
        private Button button1;
        private Button button2;
        /// <summary>
        /// Rows correspond one to one with tempMacro.Items, and the highlighting logic depends on
        /// this.
        /// </summary>
        private DataGridView dgv_macroItems;
        private NumericUpDown numericUpDown1;
        private TableLayoutPanel tableLayoutPanel4;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button button6;
        private Button button7;
        private Button button8;
        private Button button9;
        private DataGridViewTextBoxColumn column1;
        private DataGridViewTextBoxColumn column2;
        private DataGridViewTextBoxColumn column3;
        private DataGridViewTextBoxColumn column4;
        private CheckBox checkBox1;
        private ComboBox cb_PGN_name_Out;
        private DataGridViewTextBoxColumn column5;
        private Panel panel1;
        private Label label3;
        private TextBox textBox2;
        private TextBox textBox3;
        private Label label4;
        private Label label5;
        private Button button10;
        private Button button11;
        private Button button12;
        private DataGridViewTextBoxColumn column6;
        private System.Windows.Forms.Timer timer1;
        private Button button13;
        private Label label6;
        private TableLayoutPanel tableLayoutPanel5;
        private Button button14;
        private Button button15;
        /// <summary>
        /// One row per macro, and each row's Tag holds the Macro object itself.
        /// </summary>
        private DataGridView dgv_macroCollection;
        private DataGridViewTextBoxColumn column7;
        private TableLayoutPanel tableLayoutPanel6;
        private Label label7;
        private TableLayoutPanel tableLayoutPanel7;
        private Button button16;
        private Button button17;
        private ComboBox cb_SPN_name_Out;
        private TableLayoutPanel tableLayoutPanel8;
        private DataGridViewTextBoxColumn column8;
        private TableLayoutPanel tableLayoutPanel9;
        private Label label8;
        private TextBox textBox4;
        private Button button18;
        private Label label9;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private TableLayoutPanel tableLayoutPanel10;
        private Button button19;
        private Button button20;
        private Button button21;
        private Button button22;
        private Button button23;
        private DataGridViewTextBoxColumn column9;
        private DataGridViewTextBoxColumn column10;
        private DataGridViewTextBoxColumn column11;
        private DataGridViewTextBoxColumn column12;
        private DataGridViewTextBoxColumn column13;
        private DataGridViewTextBoxColumn column14;
        private DataGridViewCheckBoxColumn checkBoxColumn1;
        private Label label10;
        private Label label11;
        private Button button24;
        private DataGridViewTextBoxColumn column15;
        private DataGridViewTextBoxColumn column16;
        private DataGridViewTextBoxColumn column17;
        private DataGridViewTextBoxColumn column18;
        private DataGridViewTextBoxColumn column19;
        private DataGridViewTextBoxColumn column20;
        private DataGridViewTextBoxColumn column21;
        private DataGridViewTextBoxColumn column22;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private TextBox textBox5;
        private Button button25;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        /// <summary>
        /// The eight byte columns receive the eight 255 values added in the constructor.
        /// </summary>
        private DataGridView dgvMessagePattern;
        private DataGridViewTextBoxColumn colPatternByte0;
        private DataGridViewTextBoxColumn colPatternByte1;
        private DataGridViewTextBoxColumn colPatternByte2;
        private DataGridViewTextBoxColumn colPatternByte3;
        private DataGridViewTextBoxColumn colPatternByte4;
        private DataGridViewTextBoxColumn colPatternByte5;
        private DataGridViewTextBoxColumn colPatternByte6;
        private DataGridViewTextBoxColumn colPatternByte7;
        private Button button26;
        private CheckBox checkBox2;
        private TableLayoutPanel tableLayoutPanel11;
        private Panel panel7;
        private Panel panel8;
        private Panel panel9;
        private Panel panel10;
        private Button button27;
        private Button button28;

        #endregion
    }
}
