/*
 * Keeps a set of macro buttons, draws each one on a scrolling panel at the place given by its row
 * and column, and lists them in a side list box for editing. Pressing a button, on the panel or in
 * its floating window, finds the macro with the same name in Macros and starts it. MacroButtonForm
 * edits one button in a modal dialog, and MacroButtonWindow shows one button in a window of its
 * own. The windows list holds at most one window per button. ToXmlNode copies each window's
 * visibility and bounds back into its button before the set is written. LoadButtonsSet closes
 * every window before it replaces the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;

namespace DordeRel.DordeRelLibrary
{
    /// <summary>
    /// Buttons that each start a macro of the set by name, laid out by row and column, and each
    /// shown in its own window on demand.
    /// </summary>
    public class Zaltarix_MacroButtonsEditor : UserControl
    {
        /// <summary>
        /// The button model. Its order is the order of listButtons, so a list index is also an
        /// index into Buttons for editing and deleting.
        /// </summary>
        internal MacroButtonCollection buttons = new MacroButtonCollection();
        /// <summary>
        /// Holds at most one window per button, because ShowWindow looks for an existing window
        /// before it creates one.
        /// </summary>
        internal List<MacroButtonWindow> windows = new List<MacroButtonWindow>();
        private Panel buttonPanel;
        private ListBox listButtons;

        public Zaltarix_MacroButtonsEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden from the designer. While it is null, pressing a button does nothing and the
        /// dialog's macro list is empty.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SetOfMacros Macros { get; set; }

        /// <summary>
        /// Asks the host to show the macro builder.
        /// </summary>
        public event EventHandler BuildMacroSet;

        /// <summary>
        /// Asks the host to open the selected button's macro in the macro builder.
        /// </summary>
        public event EditMacroEventHandler EditMacro;

        /// <summary>
        /// Replaces the buttons with those of the buttons element; null keeps them.
        /// </summary>
        public void LoadButtonsSet(XmlNode node)
        {
            if (node == null)
                return;
            // The windows are closed before loading, so no window stays tied to a button of the
            // replaced set.
            CloseButtonWindows();
            buttons.LoadFromNode(node);
            RefreshButtons();
        }

        /// <summary>
        /// Opens the windows of the buttons saved as visible.
        /// </summary>
        public void AssignButtonWindows()
        {
            // Meant for use after LoadButtonsSet. ShowWindow reuses existing windows, so a second
            // call opens no duplicates.
            foreach (MacroButton button in buttons.Buttons)
            {
                if (button.FormVisible)
                    ShowWindow(button);
            }
        }

        public void CloseButtonWindows()
        {
            foreach (MacroButtonWindow window in windows)
                window.CloseWindow();
            // Emptying the list makes ShowWindow build new windows later instead of finding closed
            // ones.
            windows.Clear();
        }

        public void AllWindowsTopMost()
        {
            // Only windows that already exist are changed. A window created later keeps its own
            // setting.
            foreach (MacroButtonWindow window in windows)
                window.TopMost = true;
        }

        public void AllWindowsNormal()
        {
            foreach (MacroButtonWindow window in windows)
                window.TopMost = false;
        }

        public void HideAllWindows()
        {
            // Hidden windows stay in the list, so ShowWindow shows them again where they were.
            foreach (MacroButtonWindow window in windows)
                window.Hide();
        }

        public void ShowAllWindows()
        {
            // Opens a window for every button and creates any window that is missing, not only the
            // hidden ones.
            foreach (MacroButton button in buttons.Buttons)
                ShowWindow(button);
        }

        /// <summary>
        /// The buttons element, created by doc and not appended, with each window's visibility and
        /// bounds stored in its button.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument doc)
        {
            // Only buttons that have a window get fresh bounds. The others keep the values they
            // were loaded with, and a hidden window stores FormVisible false.
            foreach (MacroButtonWindow window in windows)
            {
                window.Button.FormVisible = window.Visible;
                window.Button.Form_L = window.Left;
                window.Button.Form_T = window.Top;
                window.Button.Form_W = window.Width;
                window.Button.Form_H = window.Height;
            }
            return buttons.ToXmlElement(doc);
        }

        /// <summary>
        /// Starts the macro named by the button, looked up when pressed, so a reloaded set is used.
        /// </summary>
        internal void PressButton(MacroButtonEventArgs e)
        {
            // The name is matched when the button is pressed. If several macros share the name,
            // the first one starts; with no match or no Macros, nothing happens.
            Macros?.MacroList.FirstOrDefault(m => m.Name == e.MacroButton.MacroName)?.Start();
        }

        internal void ShowWindow(MacroButton button)
        {
            // The existing window is found by its button, so each button gets at most one window.
            MacroButtonWindow window = windows.Find(w => w.Button == button);
            if (window == null)
            {
                window = new MacroButtonWindow(button);
                // Pressed is wired once, when the window is created, so showing the window again
                // never adds a second handler.
                window.Pressed += PressButton;
                windows.Add(window);
            }
            window.Show();
        }

        /// <summary>
        /// Lays the buttons out on the panel by row and column and lists them.
        /// </summary>
        private void RefreshButtons()
        {
            // Both views are rebuilt from scratch in Buttons order, which keeps list index and
            // button index equal.
            buttonPanel.Controls.Clear();
            listButtons.Items.Clear();
            foreach (MacroButton macroButton in buttons.Buttons)
            {
                // The lambda below captures this variable, so each panel button starts its own
                // macro.
                MacroButton pressed = macroButton;
                // Cells are 125 by 45 pixels with a 5-pixel margin, and each button is 120 by 40.
                // For example, row 2 and column 1 put the button at x 130, y 95.
                Button button = new Button()
                {
                    Text = macroButton.Text,
                    ForeColor = macroButton.ForeColor,
                    BackColor = macroButton.BackColor,
                    Bounds = new Rectangle(macroButton.Col * 125 + 5, macroButton.Row * 45 + 5, 120, 40)
                };
                button.Click += (s, e) => PressButton(new MacroButtonEventArgs() { MacroButton = pressed });
                buttonPanel.Controls.Add(button);
                // The list entry reads as the text, a dash, and the macro name.
                listButtons.Items.Add(macroButton.Text + " - " + macroButton.MacroName);
            }
        }

        private void EditButton(int index)
        {
            // Index -1 means a new, empty button. It joins the set only after the dialog returns
            // OK.
            MacroButton button = index < 0 ? new MacroButton() : buttons.Buttons[index];
            using (MacroButtonForm form = new MacroButtonForm(button, Macros))
            {
                // Cancel leaves an existing button unchanged and throws a new one away.
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                form.ApplyTo(button);
            }
            if (index < 0)
                buttons.Buttons.Add(button);
            // An open window takes the new text and colours. Its bounds stay as they are.
            windows.Find(w => w.Button == button)?.ShowButton();
            RefreshButtons();
        }

        private void DeleteButton(int index)
        {
            // The button's window is closed and removed before the button, so no window is left
            // for a button that is gone.
            MacroButton button = buttons.Buttons[index];
            MacroButtonWindow window = windows.Find(w => w.Button == button);
            if (window != null)
            {
                window.CloseWindow();
                windows.Remove(window);
            }
            buttons.Buttons.RemoveAt(index);
            RefreshButtons();
        }

        private void OnSelected(Action<int> action)
        {
            // With nothing selected, the command does nothing.
            if (listButtons.SelectedIndex >= 0)
                action(listButtons.SelectedIndex);
        }

        /// <summary>
        /// The texts and handlers arrays pair by index, so they must keep the same length and
        /// order. The fill panel is added first, and WinForms docks the last-added controls first,
        /// so the panel fills the space left by the two right-docked columns.
        /// </summary>
        private void InitializeComponent()
        {
            buttonPanel = new Panel() { Dock = DockStyle.Fill, AutoScroll = true };
            listButtons = new ListBox() { Dock = DockStyle.Right, Width = 200, IntegralHeight = false };
            FlowLayoutPanel commands = new FlowLayoutPanel() { Dock = DockStyle.Right, Width = 130, FlowDirection = FlowDirection.TopDown };
            string[] texts = { "New", "Edit", "Delete", "Show window", "Build macros", "Edit macro" };
            EventHandler[] handlers =
            {
                (s, e) => EditButton(-1),
                (s, e) => OnSelected(EditButton),
                (s, e) => OnSelected(DeleteButton),
                (s, e) => OnSelected(i => ShowWindow(buttons.Buttons[i])),
                (s, e) => BuildMacroSet?.Invoke(this, EventArgs.Empty),
                (s, e) => OnSelected(i => EditMacro?.Invoke(new EditMacro_EventArgs() { MacroName = buttons.Buttons[i].MacroName }))
            };
            for (int i = 0; i < texts.Length; i++)
            {
                Button button = new Button() { Text = texts[i], Width = 120 };
                button.Click += handlers[i];
                commands.Controls.Add(button);
            }
            listButtons.DoubleClick += (s, e) => OnSelected(EditButton);
            Controls.Add(buttonPanel);
            Controls.Add(listButtons);
            Controls.Add(commands);
            Name = "Zaltarix_MacroButtonsEditor";
            Size = new Size(820, 507);
        }

        protected override void Dispose(bool disposing)
        {
            // The floating windows are separate forms, not children of this control, so they are
            // closed here.
            if (disposing)
                CloseButtonWindows();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Window of one macro button; pressing it raises Pressed.
    /// </summary>
    internal class MacroButtonWindow : FloatingWindow
    {
        /// <summary>
        /// The inner button fills the whole window.
        /// </summary>
        internal readonly Button button = new Button() { Dock = DockStyle.Fill };

        public MacroButtonWindow(MacroButton macroButton)
        {
            // Button is set first because ShowButton and the click handler both read it.
            Button = macroButton;
            Controls.Add(button);
            button.Click += (s, e) => Pressed?.Invoke(new MacroButtonEventArgs() { MacroButton = Button });
            ShowButton();
            // The window opens at the bounds stored in the button, which ToXmlNode keeps up to
            // date.
            ApplyBounds(macroButton.Form_L, macroButton.Form_T, macroButton.Form_W, macroButton.Form_H);
        }

        public event RecordEventHandler Pressed;

        public MacroButton Button { get; }

        public void ShowButton()
        {
            // Copies the button's text to the window caption and its text and colours to the inner
            // button. The editor calls it again after each edit.
            Text = Button.Text;
            button.Text = Button.Text;
            button.ForeColor = Button.ForeColor;
            button.BackColor = Button.BackColor;
        }
    }

    /// <summary>
    /// Edits a button's text, colours, macro and place.
    /// </summary>
    internal class MacroButtonForm : Form
    {
        private readonly TextBox text = new TextBox() { Width = 160 };
        private readonly Button foreColor = new Button() { Text = "Text colour", Width = 160 };
        private readonly Button backColor = new Button() { Text = "Back colour", Width = 160 };
        private readonly ComboBox macro = new ComboBox() { Width = 160 };
        /// <summary>
        /// Row and column are limited to 0 through 100.
        /// </summary>
        private readonly NumericUpDown row = new NumericUpDown() { Maximum = 100, Width = 160 };
        private readonly NumericUpDown col = new NumericUpDown() { Maximum = 100, Width = 160 };

        public MacroButtonForm(MacroButton button, SetOfMacros macros)
        {
            text.Text = button.Text;
            // Each colour button shows its colour as its own BackColor, which PickColor changes
            // and ApplyTo reads back.
            foreColor.BackColor = button.ForeColor;
            backColor.BackColor = button.BackColor;
            if (macros != null)
                macro.Items.AddRange(macros.MacroList.Select(m => (object)m.Name).ToArray());
            // The text is set even when the name is not in the list, and ApplyTo stores whatever
            // text the box holds.
            macro.Text = button.MacroName;
            // The value is clamped because NumericUpDown throws when given a value outside its
            // range. For example, row 150 becomes 100 and row -3 becomes 0.
            row.Value = Math.Max(0, Math.Min(100, button.Row));
            col.Value = Math.Max(0, Math.Min(100, button.Col));
            foreColor.Click += PickColor;
            backColor.Click += PickColor;

            TableLayoutPanel layout = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            // The two colour rows have blank labels because the buttons carry their own captions.
            string[] labels = { "Text", "", "", "Macro", "Row", "Column" };
            Control[] inputs = { text, foreColor, backColor, macro, row, col };
            for (int i = 0; i < inputs.Length; i++)
            {
                layout.Controls.Add(new Label() { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                layout.Controls.Add(inputs[i], 1, i);
            }
            // Each button's DialogResult closes the form with that result, which EditButton
            // checks.
            Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
            layout.Controls.Add(ok, 0, inputs.Length);
            layout.Controls.Add(cancel, 1, inputs.Length);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(260, 230);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Macro button";
        }

        /// <summary>
        /// Both colour buttons share this handler, and sender decides which colour changes. Cancel
        /// leaves the colour as it was.
        /// </summary>
        private void PickColor(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog() { Color = ((Control)sender).BackColor })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ((Control)sender).BackColor = dialog.Color;
            }
        }

        /// <summary>
        /// Called only after OK. It copies every field, including a macro name that matches no
        /// macro.
        /// </summary>
        public void ApplyTo(MacroButton button)
        {
            button.Text = text.Text;
            button.ForeColor = foreColor.BackColor;
            button.BackColor = backColor.BackColor;
            button.MacroName = macro.Text;
            button.Row = (int)row.Value;
            button.Col = (int)col.Value;
        }
    }
}
