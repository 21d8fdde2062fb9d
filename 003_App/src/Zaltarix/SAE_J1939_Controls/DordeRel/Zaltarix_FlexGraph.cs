using System.Collections.Generic;
using System.Windows.Forms;
using App.Grid;
using C1.Win.FlexChart;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The chart of Zaltarix_Graph: the series of one GraphDocument, each drawn against its own
    /// value axis.
    /// </summary>
    internal class Zaltarix_FlexGraph : UserControl
    {
        private readonly FlexChart flexChart;
        private readonly GraphDocument document = new GraphDocument();

        public Zaltarix_FlexGraph()
        {
            flexChart = new FlexChart() { Dock = DockStyle.Fill };
            Controls.Add(flexChart);
        }

        public List<ChartSeries> GraphSeries
        {
            get { return document.GraphSeries; }
            set { document.GraphSeries = value; }
        }

        /// <summary>
        /// Hands every series to the chart with its points, axis and line style, and redraws.
        /// </summary>
        public void RefreshChart()
        {
            flexChart.Series.Clear();
            foreach (ChartSeries series in GraphSeries)
            {
                series.HodnotyGrafu = new C1.Win.Chart.Series()
                {
                    Points = series.SerieData,
                    AxisY = series.ValueAxis,
                    LineColor = series.Properties.LineColor,
                    LineWidth = series.Properties.LineWidth,
                    MarkerWidth = series.Properties.MarkerWidth,
                    Marker = series.Properties.MarkerShape
                };
                flexChart.Series.Add(series.HodnotyGrafu);
            }
            flexChart.Invalidate();
        }
    }
}
