// Stand-in for the Chart control of System.Windows.Forms.DataVisualization: Mono's Chart throws
// NotImplementedException as soon as a ChartArea is added. It holds only the members the
// MotorVelocityController example and its designer use, and draws line series with System.Drawing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Line is the only chart type here; the real SeriesChartType enum has many more.
    /// </summary>
    public enum SeriesChartType { Line }
    /// <summary>
    /// Only None and Bright exist here; the real ChartColorPalette has further palettes.
    /// </summary>
    public enum ChartColorPalette { None, Bright }
    public enum LegendItemOrder { Auto, SameAsSeriesOrder, ReversedSeriesOrder }

    /// <summary>Position of an element in percent of the chart's size.</summary>
    public class ElementPosition
    {
        public ElementPosition(float x, float y, float width, float height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>With user selection on, dragging the mouse over an area zooms its X axis to the selection, snapped to Interval.</summary>
    public class Cursor
    {
        public bool IsUserSelectionEnabled { get; set; }
        public double Interval { get; set; } = 1;
    }

    public class AxisScaleView
    {
        internal Axis axis;
        /// <summary>The smallest view size a zoom can make.</summary>
        public double SmallScrollMinSize { get; set; } = 1;
        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public bool IsZoomed { get { return !double.IsNaN(Position) && !double.IsNaN(Size); } }
        public double ViewMinimum { get { axis.Arrange(); return IsZoomed ? Position : axis.min; } }
        public double ViewMaximum { get { axis.Arrange(); return IsZoomed ? Position + Size : axis.max; } }

        public void Zoom(double viewStart, double viewEnd)
        {
            Position = viewStart;
            Size = Math.Max(viewEnd - viewStart, SmallScrollMinSize);
            axis.Changed();
        }

        public void ZoomReset()
        {
            Position = Size = double.NaN;
            axis.Changed();
        }
    }

    public class Axis
    {
        internal ChartArea area;
        internal bool vertical;
        internal double min = 0, max = 1;
        internal float pixelStart, pixelEnd;

        public Axis() { ScaleView = new AxisScaleView { axis = this }; }
        public Color LineColor { get; set; } = Color.Black;
        /// <summary>NaN means automatic: the axis then ends at the data.</summary>
        public double Maximum { get; set; } = double.NaN;
        public AxisScaleView ScaleView { get; private set; }

        public double PixelPositionToValue(double position)
        {
            Arrange();
            double v0 = ScaleView.ViewMinimum, v1 = ScaleView.ViewMaximum;
            return v0 + (position - pixelStart) / (pixelEnd - pixelStart) * (v1 - v0);
        }

        internal float ValueToPixel(double v)
        {
            double v0 = ScaleView.ViewMinimum, v1 = ScaleView.ViewMaximum;
            // Kept within 1e5 pixels: lines to points far outside a narrow view (1e11 pixels away) are not drawn at all.
            return (float)Math.Max(-1e5, Math.Min(1e5, pixelStart + (v - v0) / (v1 - v0) * (pixelEnd - pixelStart)));
        }

        internal void Arrange() { if (area != null && area.chart != null) area.chart.Arrange(); }
        internal void Changed() { if (area != null && area.chart != null) area.chart.Changed(); }

        /// <summary>Automatic range from the values, widened to round steps; Maximum wins where set.</summary>
        internal void SetRange(IEnumerable<double> values)
        {
            double lo = double.MaxValue, hi = double.MinValue;
            foreach (double v in values)
                if (!double.IsNaN(v)) { lo = Math.Min(lo, v); hi = Math.Max(hi, v); }
            if (lo > hi) { lo = 0; hi = 1; }
            bool positive = lo >= 0;
            // A flat series, or one too flat for six-digit labels to tell apart, is drawn inside a unit range.
            if (hi - lo <= Math.Abs(hi) * 1e-4) { lo -= 0.5; hi += 0.5; }
            if (!double.IsNaN(Maximum)) hi = Maximum;
            if (lo >= hi) lo = hi - 1;
            double step = Step(hi - lo);
            min = Math.Floor(lo / step) * step;
            max = double.IsNaN(Maximum) ? Math.Ceiling(hi / step) * step : Maximum;
            if (positive && min < 0) min = 0;
        }

        /// <summary>A step of 1, 2 or 5 times a power of ten giving about five divisions.</summary>
        internal static double Step(double range)
        {
            double raw = range / 5, p = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            return raw / p > 5 ? 10 * p : raw / p > 2 ? 5 * p : raw / p > 1 ? 2 * p : p;
        }
    }

    public class ChartArea
    {
        internal Chart chart;
        internal Rectangle bounds, plot;

        public ChartArea()
        {
            AxisX = new Axis { area = this };
            AxisY = new Axis { area = this, vertical = true };
            CursorX = new Cursor();
        }
        public string Name { get; set; } = "";
        /// <summary>Null lays the visible areas out one under the other.</summary>
        public ElementPosition Position { get; set; }
        public Cursor CursorX { get; private set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Color BorderColor { get; set; } = Color.Empty;
        public bool Visible { get; set; } = true;
    }

    public class Legend
    {
        public string Name { get; set; } = "";
        public string DockedToChartArea { get; set; } = "";
        public Font Font { get; set; }
        public bool IsDockedInsideChartArea { get; set; } = true;
        public bool IsTextAutoFit { get; set; } = true;
        public LegendItemOrder LegendItemOrder { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(double x, double y) { XValue = x; YValues = new[] { y }; }
        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        internal Series series;

        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }

        protected override void InsertItem(int index, DataPoint item) { base.InsertItem(index, item); series.Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); series.Changed(); }
        protected override void ClearItems() { base.ClearItems(); series.Changed(); }
    }

    public class Series
    {
        internal Chart chart;
        public Series() { Points = new DataPointCollection { series = this }; }
        public Series(string name) : this() { Name = name; }

        public string Name { get; set; } = "";
        /// <summary>Empty means the first chart area (and, for Legend, the first legend).</summary>
        public string ChartArea { get; set; } = "";
        public string Legend { get; set; } = "";
        public SeriesChartType ChartType { get; set; }
        public int BorderWidth { get; set; } = 1;
        /// <summary>Empty takes the chart palette's colour for the series' place in the chart.</summary>
        public Color Color { get; set; } = Color.Empty;
        private bool enabled = true;
        public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
        public DataPointCollection Points { get; private set; }

        internal void Changed() { if (chart != null) chart.Changed(); }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        internal Chart chart;
        protected override void InsertItem(int index, ChartArea item) { item.chart = chart; base.InsertItem(index, item); chart.Changed(); }
    }

    public class LegendCollection : Collection<Legend> { }

    public class SeriesCollection : Collection<Series>
    {
        internal Chart chart;
        private int suspended;

        public Series this[string name]
        {
            get
            {
                Series s = this.FirstOrDefault(x => x.Name == name);
                if (s == null) throw new ArgumentException("A chart element with the name '" + name + "' could not be found in the 'SeriesCollection'.");
                return s;
            }
        }

        public void SuspendUpdates() { suspended++; }

        public void ResumeUpdates()
        {
            if (suspended > 0) suspended--;
            chart.Changed();
        }

        internal bool Suspended { get { return suspended > 0; } }

        protected override void InsertItem(int index, Series item) { item.chart = chart; base.InsertItem(index, item); chart.Changed(); }
        protected override void RemoveItem(int index) { this[index].chart = null; base.RemoveItem(index); chart.Changed(); }
    }

    /// <summary>Raised by AxisViewChanged after a zoom the user makes.</summary>
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(Axis axis) { Axis = axis; }
        public Axis Axis { get; private set; }
    }

    public class Chart : Control, ISupportInitialize
    {
        static readonly Color[] bright = { Color.Green, Color.Blue, Color.Purple, Color.Lime, Color.Fuchsia, Color.Teal,
            Color.Yellow, Color.Gray, Color.Aqua, Color.Navy, Color.Maroon, Color.Red, Color.Olive, Color.Silver, Color.Tomato, Color.Moccasin };
        private bool initializing, arranged;
        private ChartArea selectArea;
        private int selectFrom = -1, selectTo;

        public Chart()
        {
            ChartAreas = new ChartAreaCollection { chart = this };
            Series = new SeriesCollection { chart = this };
            Legends = new LegendCollection();
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// Mono hands the mouse wheel to the control with the focus; Windows hands it to the one under
        /// the pointer. This filter gives the chart the wheel while the pointer is over it.
        /// </summary>
        private class WheelFilter : IMessageFilter
        {
            internal Chart chart;
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != 0x020A || chart.InvokeRequired || chart.Focused || !chart.Enabled || !chart.Visible)
                    return false;
                Point p = chart.PointToClient(MousePosition);
                if (!chart.ClientRectangle.Contains(p))
                    return false;
                chart.OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, (short)(m.WParam.ToInt64() >> 16)));
                return true;
            }
        }
        private WheelFilter wheel;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (wheel == null) Application.AddMessageFilter(wheel = new WheelFilter { chart = this });
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (wheel != null) Application.RemoveMessageFilter(wheel);
            wheel = null;
            base.OnHandleDestroyed(e);
        }

        public ChartAreaCollection ChartAreas { get; private set; }
        public LegendCollection Legends { get; private set; }
        public SeriesCollection Series { get; private set; }
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.Bright;
        /// <summary>Raised after a zoom the user makes, as the real chart does (not after ScaleView.Zoom in code).</summary>
        public event EventHandler<ViewEventArgs> AxisViewChanged;

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; Changed(); }

        /// <summary>Recomputes the automatic axis ranges from the current points.</summary>
        public void ResetAutoValues() { arranged = false; Invalidate(); }

        internal void Changed()
        {
            arranged = false;
            if (!initializing && !Series.Suspended) Invalidate();
        }

        internal IEnumerable<Series> SeriesOf(ChartArea area)
        {
            return Series.Where(s => s.Enabled && (s.ChartArea == area.Name || (s.ChartArea == "" && area == ChartAreas[0])));
        }

        protected override void OnResize(EventArgs e) { arranged = false; base.OnResize(e); }

        /// <summary>Lays out the areas for the current size and sets their axis ranges from the data.</summary>
        internal void Arrange()
        {
            if (arranged) return;
            arranged = true;
            var visible = ChartAreas.Where(a => a.Visible).ToList();
            for (int i = 0; i < visible.Count; i++)
            {
                ChartArea a = visible[i];
                ElementPosition p = a.Position ?? new ElementPosition(0, 100f * i / visible.Count, 100, 100f / visible.Count);
                a.bounds = Rectangle.Round(new RectangleF(p.X * Width / 100, p.Y * Height / 100, p.Width * Width / 100, p.Height * Height / 100));
                a.plot = Rectangle.FromLTRB(a.bounds.Left + 55, a.bounds.Top + 8, Math.Max(a.bounds.Left + 56, a.bounds.Right - 10), Math.Max(a.bounds.Top + 9, a.bounds.Bottom - 22));
                var points = SeriesOf(a).SelectMany(s => s.Points).ToList();
                a.AxisX.SetRange(points.Select(pt => pt.XValue));
                a.AxisX.pixelStart = a.plot.Left; a.AxisX.pixelEnd = a.plot.Right;
                double x0 = a.AxisX.ScaleView.ViewMinimum, x1 = a.AxisX.ScaleView.ViewMaximum;
                a.AxisY.SetRange(points.Where(pt => pt.XValue >= x0 && pt.XValue <= x1).Select(pt => pt.YValues[0]));
                a.AxisY.pixelStart = a.plot.Bottom; a.AxisY.pixelEnd = a.plot.Top;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            arranged = false;
            Arrange();
            Graphics g = e.Graphics;
            foreach (ChartArea a in ChartAreas.Where(x => x.Visible))
            {
                DrawAxis(g, a.AxisX, a);
                DrawAxis(g, a.AxisY, a);
                if (!a.BorderColor.IsEmpty)
                    using (Pen border = new Pen(a.BorderColor)) g.DrawRectangle(border, a.plot);
                g.SetClip(a.plot);
                foreach (Series s in SeriesOf(a))
                {
                    PointF[] line = s.Points.Select(pt => new PointF(a.AxisX.ValueToPixel(pt.XValue), a.AxisY.ValueToPixel(pt.YValues[0]))).ToArray();
                    if (line.Length > 1)
                        using (Pen pen = new Pen(ColorOf(s), s.BorderWidth)) g.DrawLines(pen, line);
                }
                if (a == selectArea && selectFrom >= 0)
                    using (Brush sel = new SolidBrush(Color.FromArgb(60, Color.Gray)))
                        g.FillRectangle(sel, Math.Min(selectFrom, selectTo), a.plot.Top, Math.Abs(selectTo - selectFrom), a.plot.Height);
                g.ResetClip();
            }
            foreach (Legend l in Legends)
                DrawLegend(g, l);
        }

        private Color ColorOf(Series s)
        {
            if (!s.Color.IsEmpty) return s.Color;
            return Palette == ChartColorPalette.None ? Color.Black : bright[Series.IndexOf(s) % bright.Length];
        }

        private void DrawAxis(Graphics g, Axis axis, ChartArea a)
        {
            double v0 = axis.ScaleView.ViewMinimum, v1 = axis.ScaleView.ViewMaximum, step = Axis.Step(v1 - v0), first = Math.Ceiling(v0 / step) * step;
            using (Pen grid = new Pen(Color.Gainsboro))
            using (Pen line = new Pen(axis.LineColor))
            {
                // Counted steps: a step below the values' precision (a range of 1e-14 at 300) would not move v += step.
                for (int i = 0; first + i * step <= v1 + step / 1000; i++)
                {
                    double v = first + i * step;
                    float p = axis.ValueToPixel(v);
                    string text = (Math.Round(v / step) * step).ToString("G6");
                    if (axis.vertical)
                    {
                        g.DrawLine(grid, a.plot.Left, p, a.plot.Right, p);
                        SizeF size = g.MeasureString(text, Font);
                        g.DrawString(text, Font, Brushes.Black, a.plot.Left - size.Width - 2, p - size.Height / 2);
                    }
                    else
                    {
                        g.DrawLine(grid, p, a.plot.Top, p, a.plot.Bottom);
                        g.DrawString(text, Font, Brushes.Black, p - g.MeasureString(text, Font).Width / 2, a.plot.Bottom + 3);
                    }
                }
                if (axis.vertical) g.DrawLine(line, a.plot.Left, a.plot.Top, a.plot.Left, a.plot.Bottom);
                else g.DrawLine(line, a.plot.Left, a.plot.Bottom, a.plot.Right, a.plot.Bottom);
            }
        }

        private void DrawLegend(Graphics g, Legend l)
        {
            ChartArea a = ChartAreas.FirstOrDefault(c => c.Name == l.DockedToChartArea) ?? ChartAreas.FirstOrDefault();
            if (a == null || !a.Visible) return;
            var items = Series.Where(s => s.Enabled && (s.Legend == l.Name || (s.Legend == "" && l == Legends[0]))).ToList();
            if (l.LegendItemOrder == LegendItemOrder.ReversedSeriesOrder) items.Reverse();
            Font font = l.Font ?? Font;
            float x = l.IsDockedInsideChartArea ? a.plot.Right - 150 : a.bounds.Right + 4, y = a.bounds.Top + 8;
            foreach (Series s in items)
            {
                using (Pen pen = new Pen(ColorOf(s), 3)) g.DrawLine(pen, x, y + font.Height / 2, x + 20, y + font.Height / 2);
                g.DrawString(s.Name, font, Brushes.Black, x + 24, y);
                y += font.Height + 2;
            }
        }

        private ChartArea AreaAt(int x, int y)
        {
            Arrange();
            return ChartAreas.FirstOrDefault(a => a.Visible && a.CursorX.IsUserSelectionEnabled && a.plot.Contains(x, y));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            selectArea = e.Button == MouseButtons.Left ? AreaAt(e.X, e.Y) : null;
            selectFrom = selectTo = selectArea != null ? e.X : -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (selectArea == null) return;
            selectTo = Math.Max(selectArea.plot.Left, Math.Min(selectArea.plot.Right, e.X));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ChartArea a = selectArea;
            selectArea = null;
            if (a == null) return;
            Axis axis = a.AxisX;
            double interval = a.CursorX.Interval > 0 ? a.CursorX.Interval : 1;
            double from = Math.Round(axis.PixelPositionToValue(Math.Min(selectFrom, selectTo)) / interval) * interval;
            double to = Math.Round(axis.PixelPositionToValue(Math.Max(selectFrom, selectTo)) / interval) * interval;
            selectFrom = -1;
            if (to > from)
            {
                axis.ScaleView.Zoom(from, to);
                if (AxisViewChanged != null) AxisViewChanged(this, new ViewEventArgs(axis));
            }
            Invalidate();
        }
    }
}
