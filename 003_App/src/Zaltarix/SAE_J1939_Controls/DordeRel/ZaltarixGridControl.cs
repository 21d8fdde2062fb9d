using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The common part of the J1939 grid controls: a top strip of buttons with the group-rule
    /// combo box, the grid with its context menu (delete, clear, expand, collapse), a panel for
    /// the control's additional boxes and a status strip; the group rules, the settings
    /// (applied through AssignUserSettings), hexadecimal display and the expanded group rows.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class ZaltarixGridControl : UserControl, I_CommonZaltarixControl, ISupportInitialize
    {
        internal readonly FlowLayoutPanel topPanel = new FlowLayoutPanel();
        internal readonly ComboBox groupsCombo = new ComboBox();
        internal readonly DataGridHost grid;
        internal readonly FlowLayoutPanel extraPanel = new FlowLayoutPanel();
        internal readonly StatusStrip statusStrip = new StatusStrip();
        internal readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        internal readonly ContextMenuStrip gridMenu = new ContextMenuStrip();

        private GroupRulesCollections groupRules = new GroupRulesCollections();
        private readonly int uiThread = Thread.CurrentThread.ManagedThreadId;
        private Zaltarix_J1939_Controller controller;
        private bool hexaMode;

        /// <summary>
        /// The control's settings object, of the type its UserSettings property names.
        /// </summary>
        internal DordeRelettings settings;

        internal ZaltarixGridControl(DataGridHost grid, params string[] columns)
        {
            this.grid = grid;
            this.SetDefaultGroupRules(this.groupRules);

            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.AutoSize = true;
            this.topPanel.BackColor = System.Drawing.Color.PaleTurquoise;
            this.groupsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.groupsCombo.Width = 140;
            this.groupsCombo.SelectedIndexChanged += (s, e) => this.OnGroupSelected();
            this.topPanel.Controls.Add(this.groupsCombo);

            this.grid.Dock = DockStyle.Fill;
            this.grid.ReadOnly = true;
            foreach (string column in columns)
            {
                this.grid.Columns.Add(column, column);
            }
            this.gridMenu.Items.Add("Delete", null, (s, e) => this.DeleteSelected());
            this.gridMenu.Items.Add("Clear", null, (s, e) => this.ClearAll());
            this.gridMenu.Items.Add("Expand all", null, (s, e) => this.ExpandAll());
            this.gridMenu.Items.Add("Collapse all", null, (s, e) => this.CollapseAll());
            this.grid.ContextMenuStrip = this.gridMenu;

            this.extraPanel.Dock = DockStyle.Bottom;
            this.extraPanel.AutoSize = true;
            this.statusStrip.Items.Add(this.statusLabel);

            this.Controls.Add(this.grid);
            this.Controls.Add(this.extraPanel);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.topPanel);
            this.FillGroupsCombo();
        }

        #region what each control supplies
        internal DordeRelettings Settings => this.settings;

        internal abstract void SetDefaultGroupRules(GroupRulesCollections rules);

        /// <summary>
        /// Fetches the control's role from its controller and subscribes to its events.
        /// </summary>
        internal abstract void BindController();

        /// <summary>
        /// Clears the grid and fills it again from the role's items.
        /// </summary>
        internal abstract void RebuildGrid();

        /// <summary>
        /// The group levels of the current rule, NONE levels left out.
        /// </summary>
        internal virtual IList<Enum> EffectiveGroups() => new List<Enum>();

        internal virtual RowBuilderBase Builder => null;

        /// <summary>
        /// Shows or hides the control's additional boxes.
        /// </summary>
        internal virtual void ApplyPanels(DordeRelettings settings)
        {
        }

        internal virtual void DeleteItem(FilterContext row)
        {
        }

        internal virtual void ClearItems()
        {
        }

        /// <summary>
        /// Shows the rows again in the current number base, through the builder's RefreshHeader.
        /// </summary>
        internal virtual void RefreshHex()
        {
            if (this.Builder == null)
            {
                return;
            }
            this.Builder.ShowHex = this.hexaMode;
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                FilterContext context = DataGridHost.ContextOf(row);
                if (context != null)
                {
                    this.Builder.RefreshHeader(context);
                }
            }
        }

        public abstract string GetControlType();

        public abstract string GetDataType();
        #endregion

        #region I_CommonZaltarixControl
        [Category("Zaltarix")]
        public virtual Zaltarix_J1939_Controller J1939_Controller
        {
            get => this.controller;
            set
            {
                this.controller = value;
                this.BindController();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupRulesCollections GroupRules
        {
            get => this.groupRules;
            set
            {
                if (value != null)
                {
                    this.groupRules = value;
                    this.GroupsChanged();
                }
            }
        }

        /// <summary>
        /// "Current/Name;l1;l2;l3/..." as GroupRulesCollections writes it. Empty text, and XML
        /// text (starting with '<'), change nothing; text that gives no rule brings back the
        /// default rules.
        /// </summary>
        [Category("Zaltarix")]
        public string GroupRulesString
        {
            get => this.groupRules.SerializeToString();
            set
            {
                if (ParseGroupRules(this.groupRules, value, this.SetDefaultGroupRules))
                {
                    this.GroupsChanged();
                }
            }
        }

        /// <summary>
        /// The current rule; an unknown name keeps the current rule.
        /// </summary>
        [Category("Zaltarix")]
        public string SelectedGroupRule
        {
            get => this.groupRules.CurrentItem;
            set
            {
                if (SelectRule(this.groupRules, value))
                {
                    this.GroupsChanged();
                }
            }
        }

        public I_DordeRelettings GetUserSettings()
        {
            return this.Settings;
        }

        public void AssignUserSettings(I_DordeRelettings userSettings)
        {
            DordeRelettings settings = userSettings as DordeRelettings;
            if (settings == null)
            {
                return;
            }
            if (settings.GetType() == this.settings.GetType())
            {
                this.settings = settings;
            }
            ApplyFrame(this, settings, this.topPanel, this.groupsCombo, this.statusStrip, this.grid, this.gridMenu);
            this.ApplyPanels(settings);
            if (this.hexaMode != settings.DisplayHexa)
            {
                this.HexaMode = settings.DisplayHexa;
            }
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                this.StyleRow(DataGridHost.ContextOf(row));
            }
        }

        public void ExpandAll()
        {
            this.grid.SetAllExpanded(true);
        }

        public void CollapseAll()
        {
            this.grid.SetAllExpanded(false);
        }

        [Browsable(false)]
        public bool Modified { get; set; }

        /// <summary>
        /// Mirrors UserSettings.DisplayHexa and the builder's ShowHex.
        /// </summary>
        [Category("Zaltarix")]
        public bool HexaMode
        {
            get => this.hexaMode;
            set
            {
                this.hexaMode = value;
                this.Settings.DisplayHexa = value;
                this.RefreshHex();
            }
        }

        public void BeginInit()
        {
            this.Settings.Init = true;
        }

        public void EndInit()
        {
            this.Settings.Init = false;
            this.AssignUserSettings(this.Settings);
        }
        #endregion

        #region groups
        /// <summary>
        /// The levels of the current rule as the control's group enum; a level outside the enum
        /// counts as none.
        /// </summary>
        internal List<T> CurrentGroups<T>(T none) where T : struct, Enum
        {
            return GroupsOf(this.groupRules, none);
        }

        internal static List<T> GroupsOf<T>(GroupRulesCollections rules, T none) where T : struct, Enum
        {
            GroupRule rule = rules[rules.CurrentItem ?? ""];
            List<T> groups = new List<T>();
            if (rule != null)
            {
                foreach (int level in new[] { rule.Level_1, rule.Level_2, rule.Level_3 })
                {
                    groups.Add(Enum.IsDefined(typeof(T), level) ? (T)Enum.ToObject(typeof(T), level) : none);
                }
            }
            return groups;
        }

        /// <summary>
        /// Reads a GroupRulesString; false (nothing read) for empty text and for XML text.
        /// </summary>
        internal static bool ParseGroupRules(GroupRulesCollections rules, string value, Action<GroupRulesCollections> setDefaults)
        {
            if (string.IsNullOrEmpty(value) || value.StartsWith("<"))
            {
                return false;
            }
            rules.DeserializeFromString(value);
            if (rules.GroupItemList.Count == 0)
            {
                setDefaults(rules);
            }
            else if (rules[rules.CurrentItem] == null)
            {
                rules.CurrentItem = rules.GroupItemList[0].Name;
            }
            return true;
        }

        /// <summary>
        /// Makes the named rule current; false (no change) for an unknown name or the current one.
        /// </summary>
        internal static bool SelectRule(GroupRulesCollections rules, string name)
        {
            if (string.IsNullOrEmpty(name) || rules[name] == null || name == rules.CurrentItem)
            {
                return false;
            }
            rules.CurrentItem = name;
            return true;
        }

        internal static IList<Enum> WithoutNone<T>(List<T> groups, T none) where T : struct, Enum
        {
            return groups.Where(g => !g.Equals(none)).Cast<Enum>().ToList();
        }

        private void GroupsChanged()
        {
            this.FillGroupsCombo();
            this.RebuildGrid();
        }

        private void FillGroupsCombo()
        {
            FillGroups(this.groupsCombo, this.groupRules);
        }

        private void OnGroupSelected()
        {
            if (GroupSelected(this, this.groupsCombo))
            {
                this.GroupsChanged();
            }
        }

        /// <summary>
        /// Lists the rules in the combo box with the current one selected.
        /// </summary>
        internal static void FillGroups(ComboBox combo, GroupRulesCollections rules)
        {
            combo.Items.Clear();
            foreach (GroupRule rule in rules.GroupItemList)
            {
                combo.Items.Add(rule.Name);
            }
            combo.SelectedItem = rules.CurrentItem;
        }

        /// <summary>
        /// Makes the rule picked in the combo box current and keeps it in the settings; false when
        /// the pick is no change (as while the box is filled).
        /// </summary>
        internal static bool GroupSelected(I_CommonZaltarixControl control, ComboBox combo)
        {
            string name = combo.SelectedItem as string;
            if (name == null || name == control.GroupRules.CurrentItem)
            {
                return false;
            }
            control.GroupRules.CurrentItem = name;
            DordeRelettings settings = (DordeRelettings)control.GetUserSettings();
            settings.SelectedGroupRules = name;
            settings.GroupRules = control.GroupRulesString;
            control.Modified = true;
            return true;
        }

        /// <summary>
        /// Applies the settings every control shares: top strip colour and visibility, groups box,
        /// status strip, context menu, button colour, and group rules when given.
        /// </summary>
        internal static void ApplyFrame(I_CommonZaltarixControl control, DordeRelettings settings, Control top, Control groups, Control status, DataGridView grid, ContextMenuStrip menu)
        {
            top.BackColor = settings.TopMenuBackColor;
            top.Visible = settings.TopMenuPanelVisible;
            groups.Visible = settings.GroupsPanelVisible;
            status.Visible = settings.StatusBarVisible;
            grid.ContextMenuStrip = settings.ActionsMenuAvailable ? menu : null;
            foreach (Control child in top.Controls)
            {
                if (child is ButtonBase button)
                {
                    button.FlatAppearance.MouseOverBackColor = settings.MouseOverColor;
                }
            }
            if (!string.IsNullOrEmpty(settings.GroupRules) && settings.GroupRules != control.GroupRulesString)
            {
                control.GroupRulesString = settings.GroupRules;
            }
            control.SelectedGroupRule = settings.SelectedGroupRules;
        }
        #endregion

        #region expanded group rows
        /// <summary>
        /// The keys of the expanded group rows joined by ';'. A key joins the group references
        /// from the top row down by '/', e.g. "PGN:61444/SA:0", written the same in either
        /// number base.
        /// </summary>
        public string GetExpandedNodes()
        {
            IList<Enum> groups = this.EffectiveGroups();
            List<string> keys = new List<string>();
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                FilterContext context = DataGridHost.ContextOf(row);
                if (context != null && context.IsGroupRow && context.IsExpanded)
                {
                    keys.Add(KeyOf(context, groups));
                }
            }
            return string.Join(";", keys);
        }

        /// <summary>
        /// Expands the group rows named by GetExpandedNodes' text and collapses the others;
        /// unknown keys are ignored.
        /// </summary>
        public void SetExpandedNodes(string nodes)
        {
            IList<Enum> groups = this.EffectiveGroups();
            HashSet<string> keys = new HashSet<string>((nodes ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                FilterContext context = DataGridHost.ContextOf(row);
                if (context != null && context.IsGroupRow)
                {
                    context.IsExpanded = keys.Contains(KeyOf(context, groups));
                }
            }
            this.grid.UpdateRowVisibility();
        }

        private static string KeyOf(GridTreeNode node, IList<Enum> groups)
        {
            string key = "";
            for (GridTreeNode n = node; n != null; n = n.ParentNode)
            {
                string name = n.NodeLevel < groups.Count ? groups[n.NodeLevel].ToString() : n.NodeLevel.ToString();
                key = name + ":" + ReferenceText(n.DataReference1) + (key.Length > 0 ? "/" + key : "");
            }
            return key;
        }

        private static string ReferenceText(object reference)
        {
            switch (reference)
            {
                case null: return "-";
                case SAE_Item_Data_Base data: return data.PGN_Number.ToString();
                case SAE_Item_SPN_Base spn: return spn.ParentPGN?.PGN_Number.ToString() ?? "-";
                case SAE_Item_DM_Base dm: return dm.DM_Type.ToString();
                default: return reference.ToString();
            }
        }
        #endregion

        #region helpers for the controls
        internal Button AddButton(string text, EventHandler click)
        {
            return AddButton(this.topPanel, text, click);
        }

        /// <summary>
        /// A flat button of the top strip.
        /// </summary>
        internal static Button AddButton(Control top, string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true, FlatStyle = FlatStyle.Flat };
            button.Click += click;
            top.Controls.Add(button);
            return button;
        }

        internal CheckBox AddCheckBox(string text, EventHandler changed)
        {
            CheckBox box = new CheckBox { Text = text, AutoSize = true, Appearance = Appearance.Button, FlatStyle = FlatStyle.Flat };
            box.CheckedChanged += changed;
            this.topPanel.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// A box of the additional panel holding the given controls in a row.
        /// </summary>
        internal GroupBox AddBox(string text, params Control[] controls)
        {
            FlowLayoutPanel flow = new FlowLayoutPanel { Location = new System.Drawing.Point(3, 16), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
            flow.Controls.AddRange(controls);
            GroupBox box = new GroupBox { Text = text, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            box.Controls.Add(flow);
            this.extraPanel.Controls.Add(box);
            return box;
        }

        internal static NumericUpDown Number(decimal maximum, decimal value = 0)
        {
            return new NumericUpDown { Maximum = maximum, Value = value, Width = 80 };
        }

        internal static Label Caption(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
        }

        /// <summary>
        /// Runs the action on the control's thread: at once when called there, posted when the
        /// control has a window, dropped otherwise (engine events come from other threads).
        /// </summary>
        internal void RunOnUi(Action action)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (Thread.CurrentThread.ManagedThreadId == this.uiThread)
            {
                action();
            }
            else if (this.IsHandleCreated)
            {
                this.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Shows the text in the status strip, and in a message box while the control is on screen.
        /// </summary>
        internal void ShowMessage(string text)
        {
            this.statusLabel.Text = text;
            if (this.Visible)
            {
                MessageBox.Show(this, text);
            }
        }

        /// <summary>
        /// Asks the question while the control is on screen; off screen the answer is yes.
        /// </summary>
        internal bool Confirm(string question)
        {
            return !this.Visible || MessageBox.Show(this, question, this.Name, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        /// <summary>
        /// Colours and font of a row after its item's activity, from the grid settings.
        /// </summary>
        internal void StyleRow(FilterContext context)
        {
            if (context == null || context.IsGroupRow)
            {
                return;
            }
            ZaltarixGridUserSettings settings = this.Settings.GridSettings;
            DataGridViewCellStyle style = context.ParentRow.DefaultCellStyle;
            style.BackColor = context.IsActive ? settings.BackColorActive : settings.BackColorNotActive;
            style.ForeColor = context.IsActive ? settings.ForeColorActive : settings.ForeColorNotActive;
            style.Font = context.IsActive ? settings.GridFontActive : settings.GridFontNotActive;
        }

        /// <summary>
        /// Adds or updates the row of the items through the builder and styles it.
        /// </summary>
        internal FilterContext ShowItem(params object[] args)
        {
            FilterContext row = this.Builder?.CreateRow(args);
            this.StyleRow(row);
            return row;
        }

        /// <summary>
        /// Shows every item row again from its items, e.g. after their activity changed.
        /// </summary>
        internal void RefreshItemRows()
        {
            List<FilterContext> rows = new List<FilterContext>();
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                FilterContext context = DataGridHost.ContextOf(row);
                if (context != null && !context.IsGroupRow)
                {
                    rows.Add(context);
                }
            }
            foreach (FilterContext context in rows)
            {
                this.ShowItem(context.DataReference_1, context.DataReference_2, true);
            }
        }

        internal FilterContext SelectedContext()
        {
            return this.grid.SelectedRows.Count > 0 ? DataGridHost.ContextOf(this.grid.SelectedRows[0]) : DataGridHost.ContextOf(this.grid.CurrentRow);
        }

        /// <summary>
        /// Deletes the row's item through the role when it is a T, and removes its row.
        /// </summary>
        internal void DeleteRowItem<T>(FilterContext row, Action<T> delete) where T : class
        {
            if (row.DataReference_1 is T item)
            {
                delete(item);
                this.Builder.RemoveRow(row);
            }
        }

        /// <summary>
        /// Deletes each T of the items through the role and clears the rows.
        /// </summary>
        internal void ClearRowItems<T>(List<SAE_Item_Base> items, Action<T> delete)
        {
            foreach (T item in items.OfType<T>().ToList())
            {
                delete(item);
            }
            this.Builder.Clear();
        }

        internal virtual void DeleteSelected()
        {
            FilterContext row = this.SelectedContext();
            if (row != null && !row.IsGroupRow && this.Confirm(DordeRelettings.DeleteSelectedItemsPrompt))
            {
                this.DeleteItem(row);
                this.Modified = true;
            }
        }

        private void ClearAll()
        {
            if (this.Confirm(DordeRelettings.ClearGridItemsPrompt))
            {
                this.ClearItems();
                this.Modified = true;
            }
        }
        #endregion
    }
}
