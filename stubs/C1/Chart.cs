// Stand-in for ComponentOne charting (C1.Win.Chart, C1.Chart, C1.Win.FlexChart), outside code no
// registry serves. A plain renderer with only the members the tree calls: an axis with its range
// and tick step, data points, a series of points drawn against its own axis, the two marker shapes,
// and a chart control that draws its series as lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Chart
{
    /// <summary>
    /// Point marker shape. Dot comes first, so it is the default.
    /// </summary>
    public enum SymbolMarker { Dot, Box }
}

namespace C1.Win.Chart
{
    /// <summary>
    /// Value range of one axis and the step between its major ticks; all start at 0.
    /// </summary>
    public class Axis
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public double MajorUnit { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(double x, double y)
        {
            DataX = x;
            DataY = y;
        }

        public double DataX { get; }
        public double DataY { get; }
    }

    /// <summary>
    /// Points drawn as one line against AxisY, in LineColor with markers of MarkerWidth.
    /// </summary>
    public class Series
    {
        public IList<DataPoint> Points { get; set; } = new List<DataPoint>();
        public Axis AxisY { get; set; } = new Axis();
        public Color LineColor { get; set; } = Color.Black;
        public int LineWidth { get; set; } = 1;
        public int MarkerWidth { get; set; } = 2;
        public C1.Chart.SymbolMarker Marker { get; set; }
    }
}

namespace C1.Win.FlexChart
{
    /// <summary>
    /// Draws every series as a line: X spans the smallest to the largest X of all points, Y spans
    /// each series' own axis (Min at the bottom, Max at the top).
    /// </summary>
    public class FlexChart : Control
    {
        public FlexChart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        public List<C1.Win.Chart.Series> Series { get; } = new List<C1.Win.Chart.Series>();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            double minX = double.MaxValue, maxX = double.MinValue;
            foreach (C1.Win.Chart.Series series in Series)
            {
                foreach (C1.Win.Chart.DataPoint point in series.Points)
                {
                    minX = Math.Min(minX, point.DataX);
                    maxX = Math.Max(maxX, point.DataX);
                }
            }
            if (minX > maxX || Width < 2 || Height < 2)
            {
                return;
            }
            double spanX = maxX > minX ? maxX - minX : 1;
            foreach (C1.Win.Chart.Series series in Series)
            {
                double spanY = series.AxisY.Max > series.AxisY.Min ? series.AxisY.Max - series.AxisY.Min : 1;
                List<PointF> points = new List<PointF>();
                foreach (C1.Win.Chart.DataPoint point in series.Points)
                {
                    points.Add(new PointF((float)((point.DataX - minX) / spanX * (Width - 1)),
                        (float)((series.AxisY.Max - point.DataY) / spanY * (Height - 1))));
                }
                using (Pen pen = new Pen(series.LineColor, series.LineWidth))
                using (Brush brush = new SolidBrush(series.LineColor))
                {
                    if (points.Count > 1)
                    {
                        e.Graphics.DrawLines(pen, points.ToArray());
                    }
                    int size = series.MarkerWidth;
                    foreach (PointF p in points)
                    {
                        if (series.Marker == C1.Chart.SymbolMarker.Box)
                            e.Graphics.FillRectangle(brush, p.X - size, p.Y - size, 2 * size, 2 * size);
                        else
                            e.Graphics.FillEllipse(brush, p.X - size, p.Y - size, 2 * size, 2 * size);
                    }
                }
            }
        }
    }
}
