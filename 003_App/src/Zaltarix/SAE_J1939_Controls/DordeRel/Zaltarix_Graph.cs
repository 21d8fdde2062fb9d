/*
 * Lets the user set the value axis limits of the series selected in the list box, applying each
 * edit to the graph as the text changes.
 */
using System;
using System.Windows.Forms;

using App.Grid;
using Zaltarix.SAE_J1939_Controls.DordeRel;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_Graph : UserControl
    {
        private void textBox_ScaleMax_TextChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and the list box position is used
            // directly as the GraphSeries index.
            if (this.listBox_Series.SelectedIndex < 0) return;

            ChartSeries selected_series = this.zaltarix_FlexGraph1.GraphSeries[this.listBox_Series.SelectedIndex];

            double max;
            // Text that does not parse, such as a lone "-" while typing, leaves the current
            // maximum unchanged.
            if (double.TryParse(this.textBox_ScaleMax.Text, out max))
            {
                selected_series.ValueAxis.Max = max;
            }

        }

        private void textBox_ScaleMin_TextChanged(object sender, EventArgs e)
        {
            if (this.listBox_Series.SelectedIndex < 0) return;

            ChartSeries selected_series = this.zaltarix_FlexGraph1.GraphSeries[this.listBox_Series.SelectedIndex];

            double min;
            if (double.TryParse(this.textBox_ScaleMin.Text, out min))
            {
                selected_series.ValueAxis.Min = min;
            }

        }
        protected override void Dispose(bool disposing)
        {
            // components stays null when the designer created none.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
