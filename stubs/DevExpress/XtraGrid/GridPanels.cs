// Stand-in for the band headers and the auto filter row of DevExpress.XtraGrid (DevExpress
// WinForms), written from the callers: two strips above the grid's display, laid over its columns.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.XtraGrid
{
    /// <summary>Band captions, one strip per band level, each band over its columns.</summary>
    internal class BandHeaderPanel : Control
    {
        const int LevelHeight = 20;
        readonly GridControl grid;
        BandedGridView view;

        public BandHeaderPanel(GridControl grid) { this.grid = grid; DoubleBuffered = true; }

        public void Rebuild(BandedGridView v)
        {
            view = v;
            int levels = v == null ? 0 : Depth(v.Bands);
            Visible = levels > 0;
            Height = Math.Max(1, levels * LevelHeight);
            Invalidate();
        }

        static int Depth(GridBandCollection bands)
        {
            int d = 0;
            foreach (GridBand b in bands) if (b.Visible) d = Math.Max(d, 1 + Depth(b.Children));
            return d;
        }

        /// <summary>Every shown band with its rectangle in this strip.</summary>
        internal List<KeyValuePair<GridBand, Rectangle>> LayoutBands()
        {
            var result = new List<KeyValuePair<GridBand, Rectangle>>();
            if (view == null) return result;
            int levels = Depth(view.Bands);
            Place(view.Bands, 0, levels, result);
            return result;
        }

        void Place(GridBandCollection bands, int level, int levels, List<KeyValuePair<GridBand, Rectangle>> result)
        {
            var display = grid.Display;
            foreach (GridBand band in bands)
            {
                if (!band.Visible) continue;
                int left = int.MaxValue, right = int.MinValue;
                foreach (var col in band.AllColumns())
                {
                    int i = display.IndexOfColumn(col);
                    if (i < 0) continue;
                    int x = display.ColumnLeft(i);
                    left = Math.Min(left, x);
                    right = Math.Max(right, x + display.Columns[i].Width);
                }
                if (left == int.MaxValue) continue;
                int height = band.Children.Count > 0 ? LevelHeight : (levels - level) * LevelHeight;
                result.Add(new KeyValuePair<GridBand, Rectangle>(band, new Rectangle(left, level * LevelHeight, right - left, height)));
                Place(band.Children, level + 1, levels, result);
            }
        }

        public GridBand BandAt(Point p)
        {
            GridBand found = null;
            foreach (var pair in LayoutBands()) if (pair.Value.Contains(p)) found = pair.Key;
            return found;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(SystemColors.Control);
            foreach (var pair in LayoutBands())
            {
                var r = pair.Value;
                var app = pair.Key.AppearanceHeader;
                using (var sf = app.TextOptions.GetStringFormat())
                using (var brush = new SolidBrush(app.Options.UseForeColor && !app.ForeColor.IsEmpty ? app.ForeColor : SystemColors.ControlText))
                {
                    if (app.TextOptions.HAlignment == DevExpress.Utils.HorzAlignment.Default) sf.Alignment = StringAlignment.Center;
                    if (app.Options.UseBackColor && !app.BackColor.IsEmpty) using (var b = new SolidBrush(app.BackColor)) e.Graphics.FillRectangle(b, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    e.Graphics.DrawString(pair.Key.Caption, app.Options.UseFont ? app.Font : Font, brush, r, sf);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); view?.RaiseMouseDown(grid.ToGrid(this, e)); }
        protected override void OnMouseClick(MouseEventArgs e) { base.OnMouseClick(e); view?.RaiseClick(grid.ToGrid(this, e)); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); grid.RaisePartMouseMove(this, e); }
    }

    /// <summary>One text box per shown column; typing filters the rows through the view's filter row value.</summary>
    internal class AutoFilterPanel : Control
    {
        readonly GridControl grid;
        readonly List<TextBox> boxes = new List<TextBox>();
        ColumnView view;
        bool updating;

        public AutoFilterPanel(GridControl grid) { this.grid = grid; Height = 22; }

        public void Rebuild(ColumnView v)
        {
            view = v;
            Visible = v.ShowAutoFilterRowCore;
            if (!Visible) return;
            var cols = Enumerable.Range(0, grid.Display.Columns.Count).Select(grid.Display.ColumnAt).ToList();
            if (boxes.Count != cols.Count || boxes.Where((b, i) => b.Tag != cols[i]).Any())
            {
                foreach (var b in boxes) { Controls.Remove(b); b.Dispose(); }
                boxes.Clear();
                foreach (var c in cols)
                {
                    var box = new TextBox { Tag = c, Enabled = c.OptionsFilter.AllowFilter, BorderStyle = BorderStyle.FixedSingle };
                    box.TextChanged += Box_TextChanged;
                    boxes.Add(box);
                    Controls.Add(box);
                }
            }
            updating = true;
            foreach (var b in boxes) { string t = v.GetAutoFilterText((GridColumn)b.Tag); if (b.Text != t && !b.Focused) b.Text = t; }
            updating = false;
            Arrange();
        }

        void Box_TextChanged(object sender, EventArgs e)
        {
            if (updating || view == null) return;
            var box = (TextBox)sender;
            view.SetFilterRowValueInternal((GridColumn)box.Tag, box.Text.Length == 0 ? null : box.Text);
        }

        public void Arrange()
        {
            if (!Visible) return;
            for (int i = 0; i < boxes.Count && i < grid.Display.Columns.Count; i++)
                boxes[i].SetBounds(grid.Display.ColumnLeft(i), 0, grid.Display.Columns[i].Width, Height);
        }
    }
}
