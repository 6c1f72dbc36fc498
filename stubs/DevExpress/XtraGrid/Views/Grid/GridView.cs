// Stand-in for DevExpress.XtraGrid.Views.Grid (DevExpress WinForms), written from the callers:
// the table view with its options, cell style event and hit test.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, object cellValue, AppearanceObject appearance)
        { RowHandle = rowHandle; Column = column; CellValue = cellValue; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);


    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AutoExpandAllGroups { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowFooter { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public bool AllowCellMerge { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool ShowBandsInCustomizationForm { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
        public bool AllowColumnMRUFilterList { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }



    public class GridView : ColumnView
    {
        public GridView() : this(null) { }
        public GridView(GridControl grid) : base(grid) { }

        protected override string ViewName => "GridView";

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();

        public int RowHeight { get; set; } = -1;
        public int RowSeparatorHeight { get; set; }
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int GroupRowHeight { get; set; } = -1;
        public string GroupFormat { get; set; } = string.Empty;
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public int TopRowIndex
        {
            get => GridControl?.Display.FirstDisplayedScrollingRowIndex ?? 0;
            set { var d = GridControl?.Display; if (d != null && value >= 0 && value < d.RowCount) d.FirstDisplayedScrollingRowIndex = value; }
        }

        public event RowCellStyleEventHandler RowCellStyle;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        internal bool HasCustomDrawCell => CustomDrawCell != null;
        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) => CustomDrawCell?.Invoke(this, e);
        /// <summary>
        /// Nothing in this stub raises GroupRowCollapsing, and only this class could raise it. In
        /// DevExpress it fires before a group row collapses, and a handler can forbid the collapse.
        /// </summary>
        public event RowAllowEventHandler GroupRowCollapsing;

        protected override bool AutoPopulateColumns => OptionsBehavior.AutoPopulateColumns;
        protected internal override bool MultiSelectCore => OptionsSelection.MultiSelect;
        internal override bool IsEditableCore => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;
        internal override bool ShowColumnHeadersCore => OptionsView.ShowColumnHeaders;
        internal override bool ShowIndicatorCore => OptionsView.ShowIndicator;
        internal override bool ShowAutoFilterRowCore => OptionsView.ShowAutoFilterRow;
        internal override bool ColumnAutoWidthCore => OptionsView.ColumnAutoWidth;
        internal override int RowHeightCore => RowHeight;

        internal override AppearanceObject GetCellAppearance(int rowHandle, GridColumn column)
        {
            var app = base.GetCellAppearance(rowHandle, column);
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(rowHandle, column, GetRowCellValue(rowHandle, column), app));
            return app;
        }

        protected override BaseViewInfo CreateViewInfo() => new GridViewInfo(this);
        protected new GridViewInfo ViewInfo => (GridViewInfo)base.ViewInfo;

        /// <summary>What lies at a point of the grid control.</summary>
        public GridHitInfo CalcHitInfo(Point pt) => CalcHitInfo(pt.X, pt.Y);
        public GridHitInfo CalcHitInfo(int x, int y)
        {
            var hi = CreateHitInfo();
            hi.View = this;
            var grid = GridControl;
            if (grid == null) return hi;
            if (grid.BandPanel.Visible && grid.BandPanel.Bounds.Contains(x, y)) { FillBandHitInfo(hi, grid.BandPanel.BandAt(new Point(x - grid.BandPanel.Left, y - grid.BandPanel.Top))); return hi; }
            if (grid.FilterPanel.Visible && grid.FilterPanel.Bounds.Contains(x, y)) { hi.HitTest = GridHitTest.RowCell; hi.RowHandle = GridControl.AutoFilterRowHandle; return hi; }
            var d = grid.Display;
            var t = d.HitTest(x - d.Left, y - d.Top);
            hi.Column = d.ColumnAt(t.ColumnIndex);
            switch (t.Type)
            {
                case System.Windows.Forms.DataGridViewHitTestType.Cell: hi.HitTest = GridHitTest.RowCell; hi.RowHandle = t.RowIndex; break;
                case System.Windows.Forms.DataGridViewHitTestType.RowHeader: hi.HitTest = GridHitTest.RowIndicator; hi.RowHandle = t.RowIndex; break;
                case System.Windows.Forms.DataGridViewHitTestType.ColumnHeader: hi.HitTest = GridHitTest.Column; break;
                case System.Windows.Forms.DataGridViewHitTestType.None: hi.HitTest = GridHitTest.EmptyRow; break;
            }
            return hi;
        }
        protected virtual GridHitInfo CreateHitInfo() => new GridHitInfo();
        internal virtual void FillBandHitInfo(GridHitInfo hi, DevExpress.XtraGrid.Views.BandedGrid.GridBand band) { }

    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, RowCell, Row, RowIndicator, Column, ColumnButton, GroupPanel, EmptyRow, Band, BandPanel, Footer, FilterPanel }

    /// <summary>
    /// Here a hit info carries only View, HitTest, RowHandle and Column. The DevExpress GridHitInfo
    /// also offers tests such as InRow, InRowCell and InColumn.
    /// </summary>
    public class GridHitInfo
    {
        public BaseView View { get; internal set; }
        public GridHitTest HitTest { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
    }

    /// <summary>The sizes of a grid view as its display shows them.</summary>
    public class GridViewInfo : BaseViewInfo
    {
        public GridViewInfo(GridView view) : base(view) { }
        public new GridView View => (GridView)base.View;

        /// <summary>The height the whole view needs within the given bounds: strips, headers and every row.</summary>
        public int CalcRealViewHeight(Rectangle viewRect) => CalcRealViewHeight(viewRect, false);
        public int CalcRealViewHeight(Rectangle viewRect, bool calcScrollBar)
        {
            var grid = View.GridControl;
            if (grid == null) return 0;
            var d = grid.Display;
            int h = (d.ColumnHeadersVisible ? d.ColumnHeadersHeight : 0) + (grid.BandPanel.Visible ? grid.BandPanel.Height : 0) + (grid.FilterPanel.Visible ? grid.FilterPanel.Height : 0);
            for (int i = 0; i < d.RowCount; i++) h += d.Rows.SharedRow(i).Height;
            return Math.Min(h + 2, viewRect.Height);
        }
    }
}
