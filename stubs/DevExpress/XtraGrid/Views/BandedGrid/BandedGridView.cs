// Stand-in for DevExpress.XtraGrid.Views.BandedGrid (DevExpress WinForms), written from the
// callers: a grid view whose columns sit under bands; bands are shown as header strips over their
// columns and give the order of the columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class OptionsBand
    {
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowHotTrack { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ShowCaption { get; set; } = true;
    }

    public class GridBand : Component
    {
        string caption = string.Empty;
        bool visible = true;
        BandedGridView view;

        public GridBand()
        {
            Children = new GridBandCollection(this, null);
            Columns = new GridBandColumnCollection(this);
        }

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }
        public string Caption { get => caption; set { caption = value ?? string.Empty; Changed(); } }
        public bool Visible { get => visible; set { visible = value; Changed(); } }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public string ToolTip { get; set; }
        public OptionsBand OptionsBand { get; } = new OptionsBand();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public GridBandCollection Children { get; }
        public GridBandColumnCollection Columns { get; }
        public GridBand ParentBand { get; internal set; }
        public GridBand RootBand => ParentBand == null ? this : ParentBand.RootBand;
        public int BandLevel => ParentBand == null ? 0 : ParentBand.BandLevel + 1;
        public int Index => (ParentBand?.Children ?? view?.Bands)?.IndexOf(this) ?? -1;

        public BandedGridView View
        {
            get => ParentBand?.View ?? view;
            internal set { view = value; }
        }

        /// <summary>The columns under this band and its children, in their order.</summary>
        internal IEnumerable<BandedGridColumn> AllColumns()
        {
            foreach (BandedGridColumn c in Columns) yield return c;
            foreach (GridBand b in Children) foreach (var c in b.AllColumns()) yield return c;
        }

        internal void Changed() => View?.OnColumnChanged(null, false);

        public override string ToString() => Caption;
    }

    public class GridBandCollection : CollectionBase, IEnumerable<GridBand>
    {
        readonly GridBand owner;
        readonly BandedGridView view;
        internal GridBandCollection(GridBand owner, BandedGridView view) { this.owner = owner; this.view = view; }

        public GridBand this[int index] => (GridBand)List[index];
        public GridBand this[string name] { get { foreach (GridBand b in List) if (b.Name == name) return b; return null; } }
        public GridBand Add() { var b = new GridBand(); Add(b); return b; }
        public GridBand Add(GridBand band) { if (band != null && !List.Contains(band)) List.Add(band); return band; }
        public void AddRange(GridBand[] bands) { foreach (var b in bands) Add(b); }
        public int IndexOf(GridBand band) => List.IndexOf(band);
        public void Remove(GridBand band) { if (List.Contains(band)) List.Remove(band); }
        public bool Contains(GridBand band) => List.Contains(band);

        protected override void OnInsertComplete(int index, object value)
        {
            var b = (GridBand)value;
            b.ParentBand = owner;
            if (owner == null) b.View = view;
            b.Changed();
        }
        protected override void OnRemoveComplete(int index, object value) { ((GridBand)value).ParentBand = null; ((GridBand)value).View = null; Changed(); }
        protected override void OnClearComplete() => Changed();
        void Changed() => (owner?.View ?? view)?.OnColumnChanged(null, false);

        IEnumerator<GridBand> IEnumerable<GridBand>.GetEnumerator() { foreach (GridBand b in List) yield return b; }
    }

    /// <summary>The columns placed under one band.</summary>
    public class GridBandColumnCollection : CollectionBase, IEnumerable<BandedGridColumn>
    {
        readonly GridBand band;
        internal GridBandColumnCollection(GridBand band) { this.band = band; }
        public BandedGridColumn this[int index] => (BandedGridColumn)List[index];
        public void Add(BandedGridColumn column)
        {
            if (column == null || List.Contains(column)) return;
            if (column.OwnerBand != null && column.OwnerBand != band) column.OwnerBand.Columns.Remove(column);
            List.Add(column);
            column.SetOwnerBand(band);
            band.Changed();
        }
        public void Insert(int index, BandedGridColumn column) { Add(column); List.Remove(column); List.Insert(Math.Min(index, List.Count), column); }
        public void Remove(BandedGridColumn column) { if (List.Contains(column)) { List.Remove(column); column.SetOwnerBand(null); band.Changed(); } }
        public int IndexOf(BandedGridColumn column) => List.IndexOf(column);
        IEnumerator<BandedGridColumn> IEnumerable<BandedGridColumn>.GetEnumerator() { foreach (BandedGridColumn c in List) yield return c; }
    }

    public class BandedGridColumn : GridColumn
    {
        GridBand ownerBand;
        public GridBand OwnerBand
        {
            get => ownerBand;
            set { if (value == ownerBand) return; if (value != null) value.Columns.Add(this); else ownerBand?.Columns.Remove(this); }
        }
        internal void SetOwnerBand(GridBand band) { ownerBand = band; }
        public new BandedGridView View => (BandedGridView)base.View;
    }

    public class BandedGridColumnCollection : GridColumnCollection
    {
        internal BandedGridColumnCollection(ColumnView view) : base(view) { }
        public new BandedGridColumn this[int index] => (BandedGridColumn)base[index];
        public new BandedGridColumn this[string fieldName] => (BandedGridColumn)base[fieldName];
        public new BandedGridColumn Add() => (BandedGridColumn)base.Add();
        public new BandedGridColumn ColumnByFieldName(string fieldName) => (BandedGridColumn)base.ColumnByFieldName(fieldName);
    }

    public class BandedGridView : GridView
    {
        public BandedGridView() : this(null) { }
        public BandedGridView(GridControl grid) : base(grid) { Bands = new GridBandCollection(null, this); }

        protected override string ViewName => "BandedGridView";
        protected override GridColumnCollection CreateColumnCollection() => new BandedGridColumnCollection(this);
        protected internal override GridColumn CreateColumnCore() => new BandedGridColumn();

        public GridBandCollection Bands { get; }
        public new BandedGridColumnCollection Columns => (BandedGridColumnCollection)base.Columns;

        /// <summary>The shown columns: those of the shown bands, band by band.</summary>
        internal override List<GridColumn> GetVisibleColumnsCore()
        {
            if (Bands == null || Bands.Count == 0) return base.GetVisibleColumnsCore();
            var result = new List<GridColumn>();
            void Walk(GridBandCollection bands)
            {
                foreach (GridBand b in bands)
                {
                    if (!b.Visible) continue;
                    foreach (BandedGridColumn c in b.Columns) if (c.Visible && base.Columns.Contains(c)) result.Add(c);
                    Walk(b.Children);
                }
            }
            Walk(Bands);
            return result;
        }

        protected override BaseViewInfo CreateViewInfo() => new BandedGridViewInfo(this);
        protected new BandedGridViewInfo ViewInfo => (BandedGridViewInfo)base.ViewInfo;

        protected override GridHitInfo CreateHitInfo() => new BandedGridHitInfo();
        public new BandedGridHitInfo CalcHitInfo(Point pt) => (BandedGridHitInfo)base.CalcHitInfo(pt);
        public new BandedGridHitInfo CalcHitInfo(int x, int y) => (BandedGridHitInfo)base.CalcHitInfo(x, y);
        internal override void FillBandHitInfo(GridHitInfo hi, GridBand band)
        {
            var bhi = (BandedGridHitInfo)hi;
            bhi.HitTest = band != null ? GridHitTest.Band : GridHitTest.BandPanel;
            bhi.Band = band;
        }

        /// <summary>Band captions for export: one row per band level, each caption spanning its shown columns.</summary>
        internal override List<List<KeyValuePair<string, int>>> GetExportHeaderRows(List<GridColumn> columns)
        {
            var rows = new List<List<KeyValuePair<string, int>>>();
            int depth = Depth(Bands);
            for (int level = 0; level < depth; level++)
            {
                var row = new List<KeyValuePair<string, int>>();
                void Walk(GridBandCollection bands, int l)
                {
                    foreach (GridBand b in bands)
                    {
                        if (!b.Visible) continue;
                        int span = b.AllColumns().Count(columns.Contains);
                        if (span == 0) continue;
                        if (l == level) row.Add(new KeyValuePair<string, int>(b.Caption, span));
                        else if (l < level)
                        {
                            // A band without children at this level: its column stays under the caption above.
                            int own = b.Columns.Cast<BandedGridColumn>().Count(columns.Contains);
                            if (own > 0) row.Add(new KeyValuePair<string, int>(string.Empty, own));
                            Walk(b.Children, l + 1);
                        }
                    }
                }
                Walk(Bands, 0);
                rows.Add(row);
            }
            return rows;
        }

        static int Depth(GridBandCollection bands)
        {
            int d = 0;
            foreach (GridBand b in bands) if (b.Visible) d = Math.Max(d, 1 + Depth(b.Children));
            return d;
        }
    }

    /// <summary>
    /// Adds nothing to BandedGridView in this stub, unlike DevExpress, where an advanced banded
    /// view can arrange a band's columns over several rows.
    /// </summary>
    public class AdvBandedGridView : BandedGridView
    {
        public AdvBandedGridView() : this(null) { }
        public AdvBandedGridView(GridControl grid) : base(grid) { }
        protected override string ViewName => "AdvBandedGridView";
        protected override BaseViewInfo CreateViewInfo() => new AdvBandedGridViewInfo(this);
        protected new AdvBandedGridViewInfo ViewInfo => (AdvBandedGridViewInfo)base.ViewInfo;
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    public class BandedGridHitInfo : GridHitInfo
    {
        public GridBand Band { get; internal set; }
        public bool InBandPanel => HitTest == GridHitTest.Band || HitTest == GridHitTest.BandPanel;
    }

    /// <summary>
    /// Adds nothing to GridViewInfo in this stub, unlike DevExpress, where the banded view info
    /// also works out the bounds of the band headers.
    /// </summary>
    public class BandedGridViewInfo : GridViewInfo
    {
        public BandedGridViewInfo(BandedGridView view) : base(view) { }
    }

    public class AdvBandedGridViewInfo : BandedGridViewInfo
    {
        public AdvBandedGridViewInfo(AdvBandedGridView view) : base(view) { }
    }
}
