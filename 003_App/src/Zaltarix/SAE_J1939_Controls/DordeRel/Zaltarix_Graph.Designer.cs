using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Grid;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_Graph : UserControl
    {
        private IContainer components = null;
        private ListBox listBox_Series;
        private TextBox textBox_ScaleMax;
        private TextBox textBox_ScaleMin;
        private Zaltarix_FlexGraph zaltarix_FlexGraph1;

        /// <summary>
        /// Read by FormZaltarixGraph from a pool thread while it waits for the task to end.
        /// </summary>
        private volatile bool taskIsRunning;

        private static PgnFilter definitions;

        public Zaltarix_Graph()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancels the decoding task started by the last SetCollection.
        /// </summary>
        [Browsable(false)]
        public CancellationTokenSource CurrentToken { get; private set; }

        public bool TaskIsRunning
        {
            get { return taskIsRunning; }
            set { taskIsRunning = value; }
        }

        /// <summary>
        /// Set when the hosting form closes; a task that ends then leaves the chart as it is.
        /// </summary>
        [Browsable(false)]
        public bool IsClosing { get; set; }

        public Zaltarix_J1939_Controller J1939_Controller { get; set; }

        public string GroupRulesString { get; set; }

        public string SelectedGroupRule { get; set; }

        /// <summary>
        /// Black text on light backgrounds and white text on dark ones, by perceived brightness.
        /// </summary>
        public static Color GetReadableForeColor(Color backColor)
        {
            return 0.299 * backColor.R + 0.587 * backColor.G + 0.114 * backColor.B >= 128 ? Color.Black : Color.White;
        }

        /// <summary>
        /// Draws the SPN values of the records the player sends.
        /// </summary>
        public void SetCollection(Zaltarix_PGN_Player_Virtual player_Virtual)
        {
            StartDecoding(player_Virtual.TraceRecordItem_Collection_Out);
        }

        /// <summary>
        /// Draws the SPN values of the records the tracer shows.
        /// </summary>
        public void SetCollection(Zaltarix_PGN_Tracer_Virtual tracer_Virtual)
        {
            StartDecoding(tracer_Virtual.mergedRecords);
        }

        /// <summary>
        /// Cancels a running task and decodes a copy of the records on a new one. When it ends
        /// uncancelled, the series replace those of the chart and the list, in the same order.
        /// </summary>
        private void StartDecoding(SAE_TraceRecordItem_Collection records)
        {
            CurrentToken?.Cancel();
            CancellationTokenSource token = new CancellationTokenSource();
            CurrentToken = token;
            TaskIsRunning = true;
            List<SAE_Item_Base> copy = new List<SAE_Item_Base>(records.SAE_ItemList);
            Task.Run(() =>
            {
                try
                {
                    List<ChartSeries> series = DecodeRecords(copy, token.Token);
                    if (!token.IsCancellationRequested && !IsClosing)
                    {
                        if (InvokeRequired)
                            Invoke(new Action(() => ShowSeries(series)));
                        else
                            ShowSeries(series);
                    }
                }
                finally
                {
                    TaskIsRunning = false;
                }
            });
        }

        /// <summary>
        /// One series per SPN, PGN, source and destination address, with a point (time in s,
        /// value) for each record whose PGN definition holds the SPN and whose data hold its value.
        /// </summary>
        internal static List<ChartSeries> DecodeRecords(List<SAE_Item_Base> records, CancellationToken token)
        {
            List<ChartSeries> result = new List<ChartSeries>();
            foreach (SAE_TraceRecordItem record in records)
            {
                if (token.IsCancellationRequested)
                    break;
                PgnDefinition pgn = record.InternalPGN;
                if (pgn == null)
                {
                    if (definitions == null)
                        definitions = PgnFilter.LoadDefinitions();
                    pgn = definitions.GetPGN_DescriptionItem_Instance(record.PGN_Number, record.SourceAddress);
                }
                if (pgn == null)
                    continue;
                foreach (Spn spn in pgn.SPNs)
                {
                    double? value = ItemValueFormatter.ExtractValue(spn.Slot, spn.PropertiesSPN.StartPosBit, record.Data, spn.PropertiesSPN.StartPosByte);
                    if (value == null)
                        continue;
                    ChartSeries series = result.Find(s => s.SPN_Number == spn.SPN_Number && s.PGN_Number == record.PGN_Number
                        && s.SourceAddress == record.SourceAddress && s.DestinationAddress == record.DestinationAddress);
                    if (series == null)
                    {
                        series = new ChartSeries() { SPN_Number = spn.SPN_Number, PGN_Number = record.PGN_Number, SourceAddress = record.SourceAddress, DestinationAddress = record.DestinationAddress };
                        series.Properties.AxisDesc = spn.Description?.SPN_Name ?? spn.SPN_Number.ToString();
                        result.Add(series);
                    }
                    series.AddPoint(record.TimeStamp / 1000.0, value.Value);
                }
            }
            return result;
        }

        private void ShowSeries(List<ChartSeries> series)
        {
            zaltarix_FlexGraph1.GraphSeries = series;
            listBox_Series.Items.Clear();
            foreach (ChartSeries item in series)
            {
                listBox_Series.Items.Add(item.Properties.AxisDesc + " (SPN " + item.SPN_Number + ", PGN " + item.PGN_Number + ", SA " + item.SourceAddress + ")");
            }
            zaltarix_FlexGraph1.RefreshChart();
        }

        private void listBox_Series_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBox_Series.SelectedIndex < 0) return;
            ChartSeries selected = zaltarix_FlexGraph1.GraphSeries[listBox_Series.SelectedIndex];
            textBox_ScaleMax.Text = selected.ValueAxis.Max.ToString();
            textBox_ScaleMin.Text = selected.ValueAxis.Min.ToString();
        }

        private void textBox_Scale_Redraw(object sender, EventArgs e)
        {
            zaltarix_FlexGraph1.RefreshChart();
        }

        private void InitializeComponent()
        {
            TableLayoutPanel sidePanel = new TableLayoutPanel();
            Label labelMax = new Label();
            Label labelMin = new Label();
            listBox_Series = new ListBox();
            textBox_ScaleMax = new TextBox();
            textBox_ScaleMin = new TextBox();
            zaltarix_FlexGraph1 = new Zaltarix_FlexGraph();
            sidePanel.SuspendLayout();
            SuspendLayout();
            // 
            // sidePanel
            // 
            sidePanel.ColumnCount = 2;
            sidePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            sidePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            sidePanel.RowCount = 3;
            sidePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            sidePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            sidePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            sidePanel.Controls.Add(listBox_Series, 0, 0);
            sidePanel.SetColumnSpan(listBox_Series, 2);
            sidePanel.Controls.Add(labelMax, 0, 1);
            sidePanel.Controls.Add(textBox_ScaleMax, 1, 1);
            sidePanel.Controls.Add(labelMin, 0, 2);
            sidePanel.Controls.Add(textBox_ScaleMin, 1, 2);
            sidePanel.Dock = DockStyle.Left;
            sidePanel.Width = 240;
            // 
            // listBox_Series
            // 
            listBox_Series.Dock = DockStyle.Fill;
            listBox_Series.IntegralHeight = false;
            listBox_Series.SelectedIndexChanged += listBox_Series_SelectedIndexChanged;
            labelMax.Text = "Max";
            labelMax.Anchor = AnchorStyles.Left;
            labelMin.Text = "Min";
            labelMin.Anchor = AnchorStyles.Left;
            // 
            // textBox_ScaleMax, textBox_ScaleMin
            // 
            textBox_ScaleMax.Dock = DockStyle.Fill;
            textBox_ScaleMax.TextChanged += textBox_ScaleMax_TextChanged;
            textBox_ScaleMax.TextChanged += textBox_Scale_Redraw;
            textBox_ScaleMin.Dock = DockStyle.Fill;
            textBox_ScaleMin.TextChanged += textBox_ScaleMin_TextChanged;
            textBox_ScaleMin.TextChanged += textBox_Scale_Redraw;
            // 
            // zaltarix_FlexGraph1
            // 
            zaltarix_FlexGraph1.Dock = DockStyle.Fill;
            zaltarix_FlexGraph1.Name = "zaltarix_FlexGraph1";
            // 
            // Zaltarix_Graph
            // 
            Controls.Add(zaltarix_FlexGraph1);
            Controls.Add(sidePanel);
            Name = "Zaltarix_Graph";
            Size = new Size(979, 627);
            sidePanel.ResumeLayout(false);
            sidePanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
