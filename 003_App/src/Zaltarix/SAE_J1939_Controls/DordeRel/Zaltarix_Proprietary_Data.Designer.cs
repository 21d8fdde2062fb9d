using System.Windows.Forms;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// Shows the last values received in three proprietary PGNs (65305, 65475, 65218).
    /// </summary>
    public partial class Zaltarix_Proprietary_Data
    {
        private Label labelPGN65305;
        private Label labelPGN65475;
        private Label labelPGN65218;

        public Zaltarix_Proprietary_Data()
        {
            this.labelPGN65305 = new Label { AutoSize = true };
            this.labelPGN65475 = new Label { AutoSize = true };
            this.labelPGN65218 = new Label { AutoSize = true };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { this.labelPGN65305, this.labelPGN65475, this.labelPGN65218 });
            this.Controls.Add(panel);
            this.Name = nameof(Zaltarix_Proprietary_Data);
        }

        private void Receive_PGN65305_Data(byte data)
        {
            this.labelPGN65305.Text = "PGN 65305: " + data.ToString();
        }

        private void Receive_PGN65475_Data(uint data)
        {
            this.labelPGN65475.Text = "PGN 65475: " + data.ToString();
        }

        private void Receive_PGN65218_Data(uint data)
        {
            this.labelPGN65218.Text = "PGN 65218: " + data.ToString();
        }
    }
}
