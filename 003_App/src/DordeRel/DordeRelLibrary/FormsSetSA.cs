/*
 * Modal dialog that lists source addresses in hexadecimal and returns the chosen one as an index.
 * Setting SA_List rebuilds the list box in the same order, so SelectedAddress indexes SA_List
 * directly. OK, or Enter through AcceptButton, goes through Choose; Cancel, or Escape, closes with
 * DialogResult.Cancel.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Zaltarix.SAE_J1939_Controls;

namespace DordeRel.DordeRelLibrary
{
    /// <summary>
    /// Picks one of the listed source addresses (shown in hexadecimal). SelectedAddress is the
    /// index of the chosen address in SA_List, or -1 when none was chosen.
    /// </summary>
    public class FormsSetSA : Form
    {
        private readonly ListBox listAddresses = new ListBox { Dock = DockStyle.Fill };
        private readonly Button buttonOK = new Button { Text = "OK", Dock = DockStyle.Right };
        private readonly Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
        private List<byte> saList = new List<byte>();

        public FormsSetSA()
        {
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(this.buttonOK);
            buttons.Controls.Add(this.buttonCancel);
            // OK has no DialogResult of its own and Choose sets it; with nothing selected,
            // SelectedIndex is -1, so OK can return -1.
            this.buttonOK.Click += (s, e) => this.Choose(this.listAddresses.SelectedIndex);
            // The list box is added before the bottom panel, so its Fill dock takes the space the
            // panel leaves.
            this.Controls.Add(this.listAddresses);
            this.Controls.Add(buttons);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(220, 260);
            this.Text = "SA";
        }

        public List<byte> SA_List
        {
            get => this.saList;
            set
            {
                // A null list becomes an empty one, and the list box items are rebuilt to match it
                // index for index.
                this.saList = value ?? new List<byte>();
                this.listAddresses.Items.Clear();
                foreach (byte sa in this.saList)
                {
                    this.listAddresses.Items.Add(CommonItems.FormatHexaByte(sa));
                }
            }
        }

        public int SelectedAddress { get; private set; } = -1;

        /// <summary>
        /// Closes with OK and the index picked (-1 for none).
        /// </summary>
        internal void Choose(int index)
        {
            this.SelectedAddress = index;
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.OK;
        }
    }
}
