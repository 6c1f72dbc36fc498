// Stand-in for DevExpress.XtraCharts (DevExpress WinForms), written from the callers: a chart bound
// to a data source draws each series' points (argument and value members) as bars or a line under
// its title, and reports the point under the mouse through ObjectHotTracked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public enum SortingMode { None, Ascending, Descending }
    public enum SeriesPointKey { Argument, Value_1, Value_2, Value_3, Value_4 }
    public enum ChartHitTest { None, Chart, Diagram, Axis, Legend, Series, SeriesLabel, SeriesPoint, ChartTitle }

    public class ChartTitle { public string Text { get; set; } = string.Empty; public bool Visible { get; set; } = true; public Font Font { get; set; } }
    public class ChartTitleCollection : System.Collections.ObjectModel.Collection<ChartTitle>
    {
        public void AddRange(ChartTitle[] titles) { foreach (var t in titles) Add(t); }
    }

    public class PointOptions
    {
        public string Pattern { get; set; } = string.Empty;
    }

    public class SeriesLabelBase
    {
        public PointOptions PointOptions { get; } = new PointOptions();
        public string TextPattern { get; set; } = string.Empty;
    }

    /// <summary>How a series is drawn.</summary>
    public class SeriesViewBase { public Color Color { get; set; } = Color.Empty; }
    public class SideBySideBarSeriesView : SeriesViewBase { }
    public class LineSeriesView : SeriesViewBase { }

    public class SeriesPoint
    {
        public SeriesPoint(object argument, params double[] values) { Argument = argument; Values = values; }
        public object Argument { get; }
        public double[] Values { get; }
    }

    public class Series : ISupportInitialize
    {
        public Series() { }
        public Series(string name, SeriesViewBase view) { Name = name; View = view; }
        public string Name { get; set; }
        public SeriesViewBase View { get; set; } = new SideBySideBarSeriesView();
        public string LegendText { get; set; }
        public string LegendTextPattern { get; set; }
        public string ArgumentDataMember { get; set; }
        public List<string> ValueDataMembers { get; } = new List<string>();
        public DefaultBoolean LabelsVisibility { get; set; }
        public SortingMode SeriesPointsSorting { get; set; }
        public SeriesPointKey SeriesPointsSortingKey { get; set; }
        public SeriesLabelBase Label { get; } = new SeriesLabelBase();
        public PointOptions LegendPointOptions { get; } = new PointOptions();
        public bool Visible { get; set; } = true;
        public List<SeriesPoint> Points { get; } = new List<SeriesPoint>();
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Reads the points from the rows of a list.</summary>
        internal void Bind(IList rows)
        {
            if (rows == null || string.IsNullOrEmpty(ArgumentDataMember) || ValueDataMembers.Count == 0) return;
            Points.Clear();
            foreach (var row in rows)
            {
                var props = TypeDescriptor.GetProperties(row);
                var arg = props.Find(ArgumentDataMember, true)?.GetValue(row);
                var values = ValueDataMembers.Select(m => { var v = props.Find(m, true)?.GetValue(row); try { return v == null || v is DBNull ? 0d : Convert.ToDouble(v); } catch { return 0d; } }).ToArray();
                Points.Add(new SeriesPoint(arg, values));
            }
            if (SeriesPointsSorting != SortingMode.None)
            {
                Func<SeriesPoint, object> key = p => SeriesPointsSortingKey == SeriesPointKey.Argument ? p.Argument : (object)p.Values[Math.Min(p.Values.Length - 1, (int)SeriesPointsSortingKey - 1)];
                var sorted = SeriesPointsSorting == SortingMode.Ascending ? Points.OrderBy(key, Comparer<object>.Default).ToList() : Points.OrderByDescending(key, Comparer<object>.Default).ToList();
                Points.Clear(); Points.AddRange(sorted);
            }
        }
    }
    public class SeriesCollection : System.Collections.ObjectModel.Collection<Series>
    {
        public void AddRange(Series[] series) { foreach (var s in series) Add(s); }
    }

    public class ChartHitInfo
    {
        public ChartHitTest HitTest { get; internal set; }
        public object Series { get; internal set; }
        public SeriesPoint SeriesPoint { get; internal set; }
    }
    public class HotTrackEventArgs : EventArgs
    {
        public HotTrackEventArgs(object obj, ChartHitInfo hitInfo) { Object = obj; HitInfo = hitInfo; }
        public object Object { get; }
        public ChartHitInfo HitInfo { get; }
        public bool Cancel { get; set; }
    }
    public delegate void HotTrackEventHandler(object sender, HotTrackEventArgs e);

    public class ChartControl : Control, ISupportInitialize
    {
        object dataSource;
        readonly List<KeyValuePair<Rectangle, KeyValuePair<Series, SeriesPoint>>> pointBounds = new List<KeyValuePair<Rectangle, KeyValuePair<Series, SeriesPoint>>>();
        static readonly Color[] palette = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.DarkOrange };

        public ChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        public ChartTitleCollection Titles { get; } = new ChartTitleCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public event HotTrackEventHandler ObjectHotTracked;
        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; RefreshData(); }
        }
        public void RefreshData()
        {
            var rows = dataSource as IList ?? (dataSource as IListSource)?.GetList();
            foreach (var s in Series) s.Bind(rows);
            Invalidate();
        }
        public void BeginInit() { }
        public void EndInit() { RefreshData(); }

        /// <summary>
        /// Paints only the titles, one value axis with its top value, the argument captions, and
        /// the first value of each point as bars or a line. No legend and no point labels are
        /// drawn, whatever LegendText or LabelsVisibility hold, unlike the suite's chart, which
        /// draws both.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            pointBounds.Clear();
            var g = e.Graphics;
            int top = 4;
            foreach (var t in Titles.Where(t => t.Visible && !string.IsNullOrEmpty(t.Text)))
            {
                var f = t.Font ?? new Font(Font.FontFamily, Font.Size + 2, FontStyle.Bold);
                var size = TextRenderer.MeasureText(t.Text, f);
                TextRenderer.DrawText(g, t.Text, f, new Rectangle(0, top, Width, size.Height), ForeColor, TextFormatFlags.HorizontalCenter);
                top += size.Height + 4;
            }
            var visible = Series.Where(s => s.Visible && s.Points.Count > 0).ToList();
            if (visible.Count == 0) return;
            var area = Rectangle.FromLTRB(40, top + 4, Width - 10, Height - Font.Height - 8);
            if (area.Width <= 0 || area.Height <= 0) return;
            double max = Math.Max(visible.Max(s => s.Points.Max(p => p.Values.Length > 0 ? p.Values[0] : 0)), 0);
            double min = Math.Min(visible.Min(s => s.Points.Min(p => p.Values.Length > 0 ? p.Values[0] : 0)), 0);
            if (max - min <= 0) max = min + 1;
            Func<double, int> y = v => area.Bottom - (int)((v - min) / (max - min) * area.Height);
            g.DrawLine(SystemPens.ControlDark, area.Left, area.Top, area.Left, area.Bottom);
            g.DrawLine(SystemPens.ControlDark, area.Left, y(0), area.Right, y(0));
            TextRenderer.DrawText(g, max.ToString("g4"), Font, new Point(0, area.Top), SystemColors.GrayText);
            var args = visible.SelectMany(s => s.Points.Select(p => p.Argument)).Distinct().ToList();
            float slot = area.Width / (float)Math.Max(1, args.Count);
            for (int i = 0; i < args.Count; i++)
                TextRenderer.DrawText(g, Convert.ToString(args[i]), Font, new Rectangle(area.Left + (int)(i * slot), area.Bottom + 2, (int)slot, Font.Height + 2), SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            for (int si = 0; si < visible.Count; si++)
            {
                var s = visible[si];
                var color = s.View.Color.IsEmpty ? palette[si % palette.Length] : s.View.Color;
                Point? prev = null;
                foreach (var p in s.Points)
                {
                    int i = args.IndexOf(p.Argument);
                    double v = p.Values.Length > 0 ? p.Values[0] : 0;
                    Rectangle r;
                    if (s.View is LineSeriesView)
                    {
                        var pt = new Point(area.Left + (int)((i + 0.5) * slot), y(v));
                        using (var pen = new Pen(color, 2)) if (prev.HasValue) g.DrawLine(pen, prev.Value, pt);
                        prev = pt;
                        r = new Rectangle(pt.X - 4, pt.Y - 4, 8, 8);
                        using (var b = new SolidBrush(color)) g.FillEllipse(b, r);
                    }
                    else
                    {
                        float w = slot * 0.8f / visible.Count;
                        int x = area.Left + (int)(i * slot + slot * 0.1f + si * w);
                        r = Rectangle.FromLTRB(x, Math.Min(y(v), y(0)), x + Math.Max(1, (int)w - 1), Math.Max(y(v), y(0)));
                        using (var b = new SolidBrush(color)) g.FillRectangle(b, r);
                    }
                    pointBounds.Add(new KeyValuePair<Rectangle, KeyValuePair<Series, SeriesPoint>>(r, new KeyValuePair<Series, SeriesPoint>(s, p)));
                }
            }
        }

        /// <summary>
        /// Only the point rectangles recorded by the last paint are tested, so HitTest is None,
        /// Chart or Series. It is never an axis, legend, title or label, which the suite's hit test
        /// also reports.
        /// </summary>
        public ChartHitInfo CalcHitInfo(Point p)
        {
            var info = new ChartHitInfo { HitTest = ClientRectangle.Contains(p) ? ChartHitTest.Chart : ChartHitTest.None };
            foreach (var kv in pointBounds)
                if (kv.Key.Contains(p)) { info.HitTest = ChartHitTest.Series; info.Series = kv.Value.Key; info.SeriesPoint = kv.Value.Value; break; }
            return info;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var info = CalcHitInfo(e.Location);
            // Cancel on the arguments is never read, and nothing is highlighted here, unlike the
            // suite, where setting Cancel stops the hot-tracking of that object.
            ObjectHotTracked?.Invoke(this, new HotTrackEventArgs((object)info.SeriesPoint ?? this, info));
        }
    }
}
