using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using SAE_Declaration = Zaltarix.SAE_J1939.SAE_Declaration;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The gauges of a workspace: each shows an SPN value read from the SPN listener, or the first
    /// of its states whose conditions are met, in its own window. A state's macro runs when the
    /// state becomes met.
    /// </summary>
    public class Zaltarix_GaugesEditor : UserControl
    {
        internal GaugeCollection gauges = new GaugeCollection();
        internal List<GaugeWindow> windows = new List<GaugeWindow>();
        private Zaltarix_SPN_Listener ecuListener;
        private Timer refreshTimer;
        private ListBox listGauges;

        public Zaltarix_GaugesEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The listener whose received SPNs and PGNs the gauges read; every gauge is given it.
        /// </summary>
        [Browsable(false)]
        public Zaltarix_SPN_Listener ECU_Listener
        {
            get { return ecuListener; }
            set
            {
                ecuListener = value;
                foreach (DisplayItem gauge in gauges.Gauges)
                    gauge.ECU_Listener = value;
            }
        }

        /// <summary>
        /// While true, the refresh timer updates the gauge windows.
        /// </summary>
        public bool EnableUpdate { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SetOfMacros Macros { get; set; }

        /// <summary>
        /// Forwarded from the gauge editor dialog, which asks for SPN names and units.
        /// </summary>
        public event SAE_Declaration.SPN_DescriptionEventHandler RequestFor_SPN_Description;

        public event SAE_Declaration.PGN_DescriptionEventHandler RequestFor_PGN_Description;

        public void AssignGauges()
        {
            foreach (DisplayItem gauge in gauges.Gauges)
                gauge.ECU_Listener = ECU_Listener;
            gauges.ExecuteAll();
        }

        /// <summary>
        /// Replaces the gauges with those of node (a null node keeps them), resolving state macros
        /// in macros, and opens the windows saved as visible.
        /// </summary>
        public void LoadGauges(XmlNode node, SetOfMacros macros)
        {
            Macros = macros;
            if (node != null)
            {
                CloseGaugesWindows();
                gauges.ReadGauges(node, macros);
            }
            foreach (DisplayItem gauge in gauges.Gauges)
            {
                gauge.ECU_Listener = ECU_Listener;
                if (node != null && gauge.FormVisible)
                    ShowWindow(gauge);
            }
            RefreshList();
        }

        public void Start()
        {
            EnableUpdate = true;
            refreshTimer.Start();
        }

        public void Stop()
        {
            EnableUpdate = false;
            refreshTimer.Stop();
        }

        /// <summary>
        /// Binds links still missing, then shows each window's current state.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if (!EnableUpdate)
                return;
            gauges.ExecuteAll();
            foreach (GaugeWindow window in windows)
                window.ShowState(window.Gauge.GetCurrentState());
        }

        public void CloseGaugesWindows()
        {
            foreach (GaugeWindow window in windows)
                window.CloseWindow();
            windows.Clear();
        }

        public void AllWindowsTopMost()
        {
            foreach (GaugeWindow window in windows)
                window.TopMost = true;
        }

        public void AllWindowsNormal()
        {
            foreach (GaugeWindow window in windows)
                window.TopMost = false;
        }

        public void HideAllWindows()
        {
            foreach (GaugeWindow window in windows)
                window.Hide();
        }

        public void ShowAllWindows()
        {
            foreach (DisplayItem gauge in gauges.Gauges)
                ShowWindow(gauge);
        }

        /// <summary>
        /// The gauges root, created by doc and not appended, with each window's visibility and
        /// bounds stored in its gauge.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument doc)
        {
            foreach (GaugeWindow window in windows)
            {
                window.Gauge.FormVisible = window.Visible;
                window.Gauge.Form_L = window.Left;
                window.Gauge.Form_T = window.Top;
                window.Gauge.Form_W = window.Width;
                window.Gauge.Form_H = window.Height;
            }
            return gauges.CreateGaugesNode(doc);
        }

        internal void ShowWindow(DisplayItem gauge)
        {
            GaugeWindow window = windows.Find(w => w.Gauge == gauge);
            if (window == null)
            {
                window = new GaugeWindow(gauge);
                window.EditRequested += (e) => EditGauge(gauges.Gauges.IndexOf(e.Gauge));
                windows.Add(window);
            }
            window.Show();
            window.ShowState(gauge.GetCurrentState());
        }

        /// <summary>
        /// The gauge dialog for a gauge's XML, with the macros filled in first and its description
        /// requests forwarded.
        /// </summary>
        internal MacroEditorForm CreateEditorForm(string gaugeXml)
        {
            MacroEditorForm form = new MacroEditorForm();
            form.SpnDescriptionRequested += (e) => RequestFor_SPN_Description?.Invoke(e);
            form.PgnDescriptionRequested += (e) => RequestFor_PGN_Description?.Invoke(e);
            form.Macros = Macros;
            form.GaugeXml = gaugeXml;
            return form;
        }

        /// <summary>
        /// Replaces the gauge at index (appends when index is -1) with the gauge of xml, keeping
        /// the old window and bounds.
        /// </summary>
        internal void ReplaceGauge(int index, string xml)
        {
            DisplayItem gauge = DisplayItem.FromXmlString(xml, Macros);
            gauge.ECU_Listener = ECU_Listener;
            if (index < 0)
            {
                gauges.Gauges.Add(gauge);
            }
            else
            {
                DisplayItem old = gauges.Gauges[index];
                gauge.FormVisible = old.FormVisible;
                gauge.Form_L = old.Form_L;
                gauge.Form_T = old.Form_T;
                gauge.Form_W = old.Form_W;
                gauge.Form_H = old.Form_H;
                gauges.Gauges[index] = gauge;
                GaugeWindow window = windows.Find(w => w.Gauge == old);
                if (window != null)
                    window.Gauge = gauge;
            }
            RefreshList();
        }

        private void EditGauge(int index)
        {
            string xml = index < 0 ? new DisplayItem().ToXmlString() : gauges.Gauges[index].ToXmlString();
            using (MacroEditorForm form = CreateEditorForm(xml))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    ReplaceGauge(index, form.GaugeXml);
            }
        }

        private void DeleteGauge(int index)
        {
            DisplayItem gauge = gauges.Gauges[index];
            GaugeWindow window = windows.Find(w => w.Gauge == gauge);
            if (window != null)
            {
                window.CloseWindow();
                windows.Remove(window);
            }
            gauges.Gauges.RemoveAt(index);
            RefreshList();
        }

        private void RefreshList()
        {
            listGauges.Items.Clear();
            foreach (DisplayItem gauge in gauges.Gauges)
                listGauges.Items.Add(gauge.Name);
        }

        private void OnSelected(Action<int> action)
        {
            if (listGauges.SelectedIndex >= 0)
                action(listGauges.SelectedIndex);
        }

        private void InitializeComponent()
        {
            listGauges = new ListBox() { Dock = DockStyle.Fill, IntegralHeight = false };
            refreshTimer = new Timer() { Interval = 250 };
            refreshTimer.Tick += refreshTimer_Tick;
            FlowLayoutPanel commands = new FlowLayoutPanel() { Dock = DockStyle.Right, Width = 130, FlowDirection = FlowDirection.TopDown };
            string[] texts = { "New", "Edit", "Delete", "Show window", "Start", "Stop" };
            EventHandler[] handlers =
            {
                (s, e) => EditGauge(-1),
                (s, e) => OnSelected(EditGauge),
                (s, e) => OnSelected(DeleteGauge),
                (s, e) => OnSelected(i => ShowWindow(gauges.Gauges[i])),
                (s, e) => Start(),
                (s, e) => Stop()
            };
            for (int i = 0; i < texts.Length; i++)
            {
                Button button = new Button() { Text = texts[i], Width = 120 };
                button.Click += handlers[i];
                commands.Controls.Add(button);
            }
            listGauges.DoubleClick += (s, e) => OnSelected(EditGauge);
            Controls.Add(listGauges);
            Controls.Add(commands);
            Name = "Zaltarix_GaugesEditor";
            Size = new Size(788, 507);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                refreshTimer.Dispose();
                CloseGaugesWindows();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Window of one gauge: a header with the gauge's name above the current state. A hidden
    /// gauge shows its header only while the window is active; a double-click asks to edit it.
    /// </summary>
    internal class GaugeWindow : FloatingWindow
    {
        private readonly Label header = new Label() { Dock = DockStyle.Top, Height = 18 };
        internal readonly Label body = new Label() { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private DisplayItem gauge;

        public GaugeWindow(DisplayItem gauge)
        {
            Controls.Add(body);
            Controls.Add(header);
            body.DoubleClick += (s, e) => EditRequested?.Invoke(new GaugeEventArgs() { Gauge = Gauge });
            Gauge = gauge;
            ApplyBounds(gauge.Form_L, gauge.Form_T, gauge.Form_W, gauge.Form_H);
        }

        public event PropertiesEventHandler EditRequested;

        public DisplayItem Gauge
        {
            get { return gauge; }
            set
            {
                gauge = value;
                Text = value.Name;
                header.Text = value.Name;
                header.ForeColor = value.HeaderForeColor;
                header.BackColor = value.HeaderBackColor;
                header.Visible = !value.Hide;
            }
        }

        public void ShowState(StateCondition state)
        {
            body.Text = state.StateText;
            body.ForeColor = state.ForeColor;
            body.BackColor = state.BackColor;
            if (body.Font.Size != state.FontSize && state.FontSize > 0)
                body.Font = new Font(body.Font.Name, state.FontSize);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            header.Visible = true;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            header.Visible = !gauge.Hide;
        }
    }
}
