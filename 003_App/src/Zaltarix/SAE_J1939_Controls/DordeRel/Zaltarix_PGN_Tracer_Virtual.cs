/*
 * A WinForms control that lists J1939 trace records in a virtual grid: the grid stores no values
 * and asks rowCounter for each cell by row index. Live records come from the bound controller's
 * tracer through OnTraceItemReceived, which is moved onto the UI thread, appends to mergedRecords
 * and adds a node to rowSource. Loading or merging a file reads it into a new collection, updates
 * internalRecords, then calls MergeRecords, ReloadTrace and UpdateHeaders. InitializeGroups
 * rebuilds rowSource from mergedRecords whenever rules or contents change. Load, merge, export and
 * regrouping run through RunWorker, so every UI touch they make goes through Invoke.
 */
using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel;

/// <summary>
/// The trace of a controller in tracer mode: every frame it receives while active, shown in a
/// virtual grid (flat or grouped by the current rule), merged with traces loaded from files,
/// saved, and exported as text. Long steps run on a worker and report through the progress bar.
/// </summary>
public partial class Zaltarix_PGN_Tracer_Virtual
{
    /// <summary>
    /// Root element name that SaveTrace writes; ReadTrace passes the document element to FromXML
    /// without checking this name.
    /// </summary>
    private const string XML_TRACE = "TRACE_RECORDS";

    private IContainer components;
    internal DataGridHost traceGrid;
    /// <summary>
    /// Rows of the current rowSource, read by the CellValueNeeded handler on each paint; it must be
    /// reassigned whenever rowSource is replaced, or the grid keeps showing the old filter's rows.
    /// </summary>
    internal GridRowCollection rowCounter;
    internal ProgressBar progressBar;
    internal Label statusLabel;
    private FlowLayoutPanel topPanel;
    private Panel statusPanel;
    private ComboBox groupsCombo;
    private CheckBox activeBox;
    private ListBox spnList;
    private ContextMenuStrip gridMenu;

    /// <summary>
    /// Records that InitializeGroups builds rows from and SaveTrace writes; live records are
    /// appended here too.
    /// </summary>
    internal SAE_TraceRecordItem_Collection mergedRecords = new SAE_TraceRecordItem_Collection();
    /// <summary>
    /// Records that came from files: LoadTrace replaces this collection and MergeTrace adds to it.
    /// </summary>
    internal SAE_TraceRecordItem_Collection internalRecords = new SAE_TraceRecordItem_Collection();
    /// <summary>
    /// Holds live records only while no tracer is bound; TraceRecordItem_Collection_In falls back
    /// to it then.
    /// </summary>
    private readonly SAE_TraceRecordItem_Collection ownRecords = new SAE_TraceRecordItem_Collection();
    internal TraceRecordFilter rowSource = new TraceRecordFilter(4);

    /// <summary>
    /// The PGN database of the bound controller's core, for the records' definitions.
    /// </summary>
    internal object m_CommonItems;

    private GroupRulesCollections groupRules = new GroupRulesCollections();
    private Zaltarix_J1939_Controller controller;
    private I_PGN_Tracer tracer;
    private bool active;
    private bool hexaMode;
    /// <summary>
    /// True while the Active setter changes activeBox, so the CheckedChanged handler does not set
    /// Active a second time.
    /// </summary>
    private bool showing;

    public Zaltarix_PGN_Tracer_Virtual()
    {
        // Rules, settings and controls are created before FillGroupsCombo, which does nothing
        // while groupsCombo is still null.
        this.groupRules.SetDefaultCollection_SPN();
        this.UserSettings = new DordeRelettings_Trace(this);
        this.InitializeComponent();
        this.rowCounter = this.rowSource.Rows;
        this.FillGroupsCombo();
    }

    [Category("Zaltarix")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public DordeRelettings_Trace UserSettings { get; set; }

    /// <summary>
    /// Asks the program to open a graph of the trace.
    /// </summary>
    public event EventHandler ShowGraph;

    /// <summary>
    /// Raised for each record after its row was added.
    /// </summary>
    public event SAE_Item_EventHandler TraceItem_Receive;

    #region I_PGN_Tracer
    /// <summary>
    /// The tracer records only while active. Read on the adapter's thread, so it touches no
    /// control.
    /// </summary>
    [Category("Zaltarix")]
    public bool Active
    {
        // A bound tracer's flag wins; the field only answers while none is bound.
        get => this.tracer?.Active ?? this.active;
        set
        {
            // Kept locally as well, so a tracer bound later starts in this state.
            this.active = value;
            if (this.tracer != null)
            {
                this.tracer.Active = value;
            }
            if (this.activeBox != null && this.activeBox.Checked != value)
            {
                this.showing = true;
                this.activeBox.Checked = value;
                this.showing = false;
            }
        }
    }

    [Browsable(false)]
    public SAE_TraceRecordItem_Collection TraceRecordItem_Collection_In => this.tracer?.TraceRecordItem_Collection_In ?? this.ownRecords;

    /// <summary>
    /// Empties the recorded, loaded and shown records.
    /// </summary>
    public void Clear_TraceRecords()
    {
        this.tracer?.Clear_TraceRecords();
        this.ownRecords.ClearItems();
        this.internalRecords.ClearItems();
        this.mergedRecords.ClearItems();
        this.InitializeGroups();
    }
    #endregion

    #region I_CommonZaltarixControl
    [Category("Zaltarix")]
    public Zaltarix_J1939_Controller J1939_Controller
    {
        get => this.controller;
        set
        {
            if (this.tracer != null)
            {
                // Unsubscribes from the previous tracer so it stops feeding this control.
                this.tracer.TraceItem_Receive -= this.OnTraceItemReceived;
            }
            this.controller = value;
            this.tracer = value?.Get_PGN_Tracer();
            this.m_CommonItems = value?._j1939_Controller?.PgnDatabase;
            if (this.tracer != null)
            {
                this.tracer.TraceItem_Receive += this.OnTraceItemReceived;
                // Pushes the stored flag onto the new tracer, so the Active state survives
                // rebinding.
                this.tracer.Active = this.active;
            }
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GroupRulesCollections GroupRules
    {
        get => this.groupRules;
        set
        {
            // Null is ignored and the current rules stay.
            if (value != null)
            {
                this.groupRules = value;
                this.GroupsChanged();
            }
        }
    }

    [Category("Zaltarix")]
    public string GroupRulesString
    {
        get => this.groupRules.SerializeToString();
        set
        {
            // The view is regrouped only when ParseGroupRules reports success; its callback resets
            // the rules to the default SPN collection.
            if (ZaltarixGridControl.ParseGroupRules(this.groupRules, value, rules => rules.SetDefaultCollection_SPN()))
            {
                this.GroupsChanged();
            }
        }
    }

    [Category("Zaltarix")]
    public string SelectedGroupRule
    {
        get => this.groupRules.CurrentItem;
        set
        {
            if (ZaltarixGridControl.SelectRule(this.groupRules, value))
            {
                this.GroupsChanged();
            }
        }
    }

    public I_DordeRelettings GetUserSettings()
    {
        return this.UserSettings;
    }

    public void AssignUserSettings(I_DordeRelettings userSettings)
    {
        DordeRelettings_Trace settings = userSettings as DordeRelettings_Trace;
        // Settings of any other type are ignored, leaving the current ones in place.
        if (settings == null)
        {
            return;
        }
        this.UserSettings = settings;
        ZaltarixGridControl.ApplyFrame(this, settings, this.topPanel, this.groupsCombo, this.statusPanel, this.traceGrid, this.gridMenu);
        this.spnList.Visible = settings.SPN_DataPanelVisible;
        // Compared first because the HexaMode setter rewrites the text of every header and group
        // node.
        if (this.hexaMode != settings.DisplayHexa)
        {
            this.HexaMode = settings.DisplayHexa;
        }
        this.traceGrid.Invalidate();
    }

    public void ExpandAll()
    {
        this.SetAllExpanded(true);
    }

    public void CollapseAll()
    {
        this.SetAllExpanded(false);
    }

    [Browsable(false)]
    public bool Modified { get; set; }

    public string GetControlType() => nameof(Zaltarix_PGN_Tracer_Virtual);

    public string GetDataType() => SAE_TraceRecordItem.TraceRecordItemTypeName;

    public void BeginInit()
    {
        this.UserSettings.Init = true;
    }

    public void EndInit()
    {
        // Settings set while Init was true are applied only here, in one pass.
        this.UserSettings.Init = false;
        this.AssignUserSettings(this.UserSettings);
    }
    #endregion

    /// <summary>
    /// Shows addresses, identifiers and PGN numbers in hexadecimal.
    /// </summary>
    [Category("Zaltarix")]
    public bool HexaMode
    {
        get => this.hexaMode;
        set
        {
            this.hexaMode = value;
            this.UserSettings.DisplayHexa = value;
            this.rowSource.UseHexFormat = value;
            // Header nodes and every group node with children are rewritten, so already built rows
            // switch format without rebuilding the tree.
            foreach (GridTreeNode node in this.rowSource.GridHeaderNodes.Concat(this.AllGroupNodes(this.rowSource.GroupRoots)))
            {
                this.rowSource.UpdateHeaderText(node);
            }
            this.traceGrid.Invalidate();
        }
    }

    #region trace work
    /// <summary>
    /// Makes the nodes of the shown records again and groups them by the current rule (flat when
    /// it has no levels), then refreshes the grid.
    /// </summary>
    internal void InitializeGroups()
    {
        // A fresh filter replaces the old one; rowCounter is updated right after so the grid reads
        // the new rows.
        this.rowSource = new TraceRecordFilter(4) { UseHexFormat = this.HexaMode };
        this.rowCounter = this.rowSource.Rows;
        foreach (SAE_TraceRecordItem record in this.mergedRecords.SAE_ItemList.OfType<SAE_TraceRecordItem>().ToList())
        {
            this.rowSource.CreateItem(record, record.TimeStamp, record.IsMarked);
        }
        // Grouped only when some level is not NONE; a rule whose levels are all NONE shows the
        // flat list.
        List<GroupEnum_SPN> groups = ZaltarixGridControl.GroupsOf(this.groupRules, GroupEnum_SPN.NONE);
        if (groups.Any(group => group != GroupEnum_SPN.NONE))
        {
            new GroupedViewSetup { Owner = this, Groups = groups }.ApplyGroupedView();
        }
        else
        {
            this.rowSource.RefreshView();
            this.RefreshGrid();
        }
    }

    private void PrepareProgressBar(ProgressBar bar)
    {
        // Invoke blocks the calling worker until the bar is reset on the UI thread.
        bar.Invoke(new Action(() =>
        {
            bar.Value = 0;
            bar.Visible = true;
        }));
    }

    /// <summary>
    /// Shows the rows rowSource lists; called from workers too.
    /// </summary>
    internal void RefreshGrid()
    {
        if (this.traceGrid.InvokeRequired)
        {
            // Invoke is synchronous, so a worker calling this waits until the grid is updated.
            this.traceGrid.Invoke(new Action(this.RefreshGrid));
            return;
        }
        // Row count is synced before the repaint, so the grid asks for cells of exactly the rows
        // rowCounter lists.
        this.SyncRowCount();
        this.traceGrid.Invalidate();
    }

    private void RowSource_ProgressChanged(ProgressEventArgs e)
    {
        // Each report is copied to the bar on the UI thread; the worker waits for it.
        this.progressBar.Invoke(new Action(new ProgressValueSync { Owner = this, ValueSource = e }.SyncProgressValue));
    }

    /// <summary>
    /// Writes the shown records as the text the exporter writes.
    /// </summary>
    internal void ExportTrace(string path)
    {
        // Exports rowSource, so only what the filter holds is written, in its current grouping.
        new TraceFileExporter { Owner = this, TraceSource = this.rowSource, FilePath = path }.ExportTraceToFile();
    }

    internal void SaveTrace(string path)
    {
        XmlDocument doc = new XmlDocument();
        XmlNode root = doc.AppendChild(doc.CreateNode(XmlNodeType.Element, XML_TRACE, null));
        this.mergedRecords.SaveToXML(this.GetControlType(), this.GetDataType(), root, false);
        doc.Save(path);
        // SaveTrace is called directly from the Save button on the UI thread, so the label is set
        // without Invoke.
        this.statusLabel.Text = DordeRelettings.FileSavedMessage;
    }

    private SAE_TraceRecordItem_Collection ReadTrace(string path)
    {
        XmlDocument doc = new XmlDocument();
        // A missing or malformed file throws here; under RunWorker the exception text ends up in
        // the status label.
        doc.Load(path);
        SAE_TraceRecordItem_Collection records = new SAE_TraceRecordItem_Collection();
        if (records.FromXML(this.GetControlType(), this.GetDataType(), doc.DocumentElement, false) != LoadResultEnum.OK)
        {
            // This runs on a worker, so the message is marshalled; null tells the caller to stop.
            this.Invoke(new Action(() => this.statusLabel.Text = DordeRelettings.WrongControlDataMessage));
            return null;
        }
        return records;
    }

    /// <summary>
    /// Shows the recorded records with those of the file, with the PGN headers of the database.
    /// </summary>
    internal void LoadTrace(string path)
    {
        SAE_TraceRecordItem_Collection records = this.ReadTrace(path);
        if (records == null)
        {
            return;
        }
        // Runs only after a valid read, so a rejected file leaves the shown trace as it was.
        this.InitializeHeaderProgress();
        this.internalRecords = records;
        this.MergeRecords();
        this.ReloadTrace();
        this.UpdateHeaders();
    }

    /// <summary>
    /// Adds the recorded records and those of the file to the loaded ones (the recorded list is
    /// emptied, so they are not shown twice) and shows them all.
    /// </summary>
    internal void MergeTrace(string path)
    {
        SAE_TraceRecordItem_Collection records = this.ReadTrace(path);
        if (records == null)
        {
            return;
        }
        // File records are added to internalRecords; the live lists are then emptied so those
        // records are not shown twice.
        new TraceRecordMerger { Owner = this, TargetCollection = this.internalRecords, SourceCollection = records }.MergeRecordsIntoCollection();
        this.tracer?.Clear_TraceRecords();
        this.ownRecords.ClearItems();
        this.MergeRecords();
        this.ReloadTrace();
        this.UpdateHeaders();
    }

    private void UpdateHeaders()
    {
        new PgnHeaderUpdater { Owner = this, HeaderSource = this.rowSource }.UpdateHeaderTexts();
        this.RefreshGrid();
    }

    private void OnTraceItemReceived(SAE_Item_EventArgs e)
    {
        // Tracer events arrive on the adapter's thread; BeginInvoke queues the work without making
        // that thread wait.
        if (this.InvokeRequired)
        {
            // Before the control has a window the event is dropped: the record is not added and
            // TraceItem_Receive is not raised.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new Action(() => this.OnTraceItemReceived(e)));
            }
            return;
        }
        if (e.Item is SAE_TraceRecordItem record)
        {
            // With a tracer bound, the record already sits in the tracer's own collection.
            if (this.tracer == null)
            {
                this.ownRecords.AddItem(record);
            }
            this.mergedRecords.AddItem(record);
            GridTreeNode node = this.rowSource.CreateItem(record, record.TimeStamp, record.IsMarked);
            // In grouped mode the node goes into its groups and the visible list is recomputed;
            // the flat list just gets one appended row.
            if (this.rowSource.GroupedMode)
            {
                this.rowSource.AddToGroups(node);
                this.rowSource.RefreshView();
            }
            else
            {
                this.rowCounter.AddRow(new GridRow2 { HeaderCellTag = node });
            }
            this.RefreshGrid();
        }
        // Raised for every item received, including items that are not trace records.
        this.TraceItem_Receive?.Invoke(e);
    }

    private void RunWorker(Action work)
    {
        Task.Run(() =>
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                this.BeginInvoke(new Action(() => this.statusLabel.Text = ex.Message));
            }
        });
    }

    private string AskPath(FileDialog dialog)
    {
        // The dialog is disposed after use; cancel yields null and the callers then do nothing.
        using (dialog)
        {
            return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
        }
    }
    #endregion

    #region view
    /// <summary>
    /// Shows the rules, and the trace grouped by the current one once the control has a window.
    /// </summary>
    private void GroupsChanged()
    {
        this.FillGroupsCombo();
        // Without a window only the combo is filled; the trace is grouped once a later change
        // arrives after the handle exists.
        if (this.IsHandleCreated)
        {
            this.InitializeGroups();
        }
    }

    private void FillGroupsCombo()
    {
        if (this.groupsCombo != null)
        {
            ZaltarixGridControl.FillGroups(this.groupsCombo, this.groupRules);
        }
    }

    private void OnGroupSelected()
    {
        if (ZaltarixGridControl.GroupSelected(this, this.groupsCombo))
        {
            // Regrouping runs on a worker; InitializeGroups reaches the grid through RefreshGrid's
            // Invoke.
            this.RunWorker(this.InitializeGroups);
        }
    }

    private void SetAllExpanded(bool expanded)
    {
        foreach (GridTreeNode node in this.AllGroupNodes(this.rowSource.GroupRoots))
        {
            node.IsExpanded = expanded;
        }
        this.rowSource.RefreshView();
        this.RefreshGrid();
    }

    private IEnumerable<GridTreeNode> AllGroupNodes(List<GridTreeNode> nodes)
    {
        // Depth-first, parent before children, group nodes only: a root A holding group B holding
        // records yields A then B.
        foreach (GridTreeNode node in nodes.Where(n => n.HasChildren))
        {
            yield return node;
            foreach (GridTreeNode child in this.AllGroupNodes(node.ChildNodes))
            {
                yield return child;
            }
        }
    }

    private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // Only group rows toggle; NodeAt may return null, and record rows are left alone.
        GridTreeNode node = TraceGridView.NodeAt(this.rowCounter, e.RowIndex);
        if (node != null && node.HasChildren)
        {
            node.IsExpanded = !node.IsExpanded;
            this.rowSource.RefreshView();
            this.RefreshGrid();
        }
    }

    private void ShowSpns()
    {
        // The list is cleared first, so a group row or no selection leaves it empty.
        SAE_TraceRecordItem record = TraceGridView.NodeAt(this.rowCounter, this.traceGrid.CurrentCellAddress.Y)?.DataReference1 as SAE_TraceRecordItem;
        this.spnList.Items.Clear();
        if (record != null)
        {
            this.spnList.Items.AddRange(TraceGridView.DecodeSpns(record, this.m_CommonItems).ToArray<object>());
        }
    }

    private Button AddButton(string text, EventHandler click)
    {
        return ZaltarixGridControl.AddButton(this.topPanel, text, click);
    }

    /// <summary>
    /// Controls docked to edges are laid out in reverse order of adding, so the grid, added first
    /// with Fill, takes the space left by topPanel, statusPanel and spnList. Save runs on the UI
    /// thread; Load, Merge and Export run on workers.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.traceGrid = new DataGridHost();
        this.progressBar = new ProgressBar { Dock = DockStyle.Right, Width = 200 };
        this.statusLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        this.statusPanel = new Panel { Dock = DockStyle.Bottom, Height = 22 };
        this.topPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, BackColor = System.Drawing.Color.PaleTurquoise };
        this.groupsCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 140 };
        this.activeBox = new CheckBox { Text = "Trace", AutoSize = true, Appearance = Appearance.Button, FlatStyle = FlatStyle.Flat };
        this.spnList = new ListBox { Dock = DockStyle.Right, Width = 260 };
        this.gridMenu = new ContextMenuStrip(this.components);

        this.traceGrid.Dock = DockStyle.Fill;
        foreach (string column in TraceGridView.Columns)
        {
            this.traceGrid.Columns.Add(column, column);
        }
        TraceGridView.Setup(this.traceGrid);
        this.traceGrid.CellValueNeeded += (s, e) => e.Value = TraceGridView.CellValue(this.rowCounter, e.ColumnIndex, e.RowIndex);
        this.traceGrid.CellDoubleClick += this.OnCellDoubleClick;
        this.traceGrid.SelectionChanged += (s, e) => this.ShowSpns();
        this.gridMenu.Items.Add("Clear", null, (s, e) => this.Clear_TraceRecords());
        this.gridMenu.Items.Add("Expand all", null, (s, e) => this.ExpandAll());
        this.gridMenu.Items.Add("Collapse all", null, (s, e) => this.CollapseAll());
        this.traceGrid.ContextMenuStrip = this.gridMenu;

        this.groupsCombo.SelectedIndexChanged += (s, e) => this.OnGroupSelected();
        this.activeBox.CheckedChanged += (s, e) =>
        {
            if (!this.showing)
            {
                this.Active = this.activeBox.Checked;
            }
        };
        this.topPanel.Controls.Add(this.groupsCombo);
        this.topPanel.Controls.Add(this.activeBox);
        this.AddButton("Clear", (s, e) => this.Clear_TraceRecords());
        this.AddButton("Save", (s, e) =>
        {
            string path = this.AskPath(new SaveFileDialog());
            if (path != null) this.SaveTrace(path);
        });
        this.AddButton("Load", (s, e) =>
        {
            string path = this.AskPath(new OpenFileDialog());
            if (path != null) this.RunWorker(() => this.LoadTrace(path));
        });
        this.AddButton("Merge", (s, e) =>
        {
            string path = this.AskPath(new OpenFileDialog());
            if (path != null) this.RunWorker(() => this.MergeTrace(path));
        });
        this.AddButton("Export", (s, e) =>
        {
            string path = this.AskPath(new SaveFileDialog { DefaultExt = "txt" });
            if (path != null) this.RunWorker(() => this.ExportTrace(path));
        });
        this.AddButton("Graph", (s, e) => this.ShowGraph?.Invoke(this, EventArgs.Empty));

        this.statusPanel.Controls.Add(this.statusLabel);
        this.statusPanel.Controls.Add(this.progressBar);
        this.Controls.Add(this.traceGrid);
        this.Controls.Add(this.spnList);
        this.Controls.Add(this.statusPanel);
        this.Controls.Add(this.topPanel);
        this.Name = nameof(Zaltarix_PGN_Tracer_Virtual);
        this.Size = new System.Drawing.Size(600, 400);
    }

    protected override void Dispose(bool disposing)
    {
        // components owns gridMenu, which is disposed with it.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
}
