// Stand-in for DevExpress.XtraGrid.Views.Base.BaseView (DevExpress WinForms), written from the
// callers: a view belongs to a GridControl, batches updates and re-raises the mouse and key events
// of the grid's display in grid coordinates.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>The appearances of a view's elements (one set for every kind of view).</summary>
    public class ViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject RowSeparator { get; } = new AppearanceObject();
        public AppearanceObject ViewBackground { get; } = new AppearanceObject();
        public AppearanceObject FocusedCardCaption { get; } = new AppearanceObject();
    }

    /// <summary>Layout information of a view (sizes the display reports).</summary>
    public class BaseViewInfo
    {
        protected internal BaseViewInfo(BaseView view) { View = view; }
        public BaseView View { get; }
        public Rectangle Bounds => View.GridControl?.ClientRectangle ?? Rectangle.Empty;
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        GridControl grid;
        int lockCount;
        BaseViewInfo viewInfo;

        protected BaseView() { }

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public ViewAppearances Appearance { get; } = new ViewAppearances();

        /// <summary>The registered name of this kind of view.</summary>
        protected virtual string ViewName => "BaseView";
        internal string ViewNameInternal => ViewName;

        public GridControl GridControl
        {
            get => grid;
            set
            {
                if (grid == value) return;
                grid?.ViewCollection.Remove(this);
                grid = value;
                grid?.ViewCollection.Add(this);
            }
        }

        public object DataSource => grid?.DataSource;
        public bool IsFocusedView => grid != null && grid.MainViewCore == this;

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event MouseEventHandler MouseDown;

        internal void RaiseClick(EventArgs e) => Click?.Invoke(this, e);
        internal void RaiseDoubleClick(EventArgs e) => DoubleClick?.Invoke(this, e);
        internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
        internal void RaiseKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
        internal void RaiseMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);

        public bool IsInitializing { get; private set; }
        public virtual void BeginInit() { IsInitializing = true; }
        public virtual void EndInit() { IsInitializing = false; RefreshDataCore(); }

        /// <summary>Holds refreshes back until the matching EndUpdate.</summary>
        public virtual void BeginUpdate() { lockCount++; }
        public virtual void EndUpdate() { if (lockCount > 0 && --lockCount == 0 && PendingRefresh) RefreshDataCore(); }
        /// <summary>A refresh was asked for while updates were held back.</summary>
        internal bool PendingRefresh { get; set; }
        public void BeginDataUpdate() => BeginUpdate();
        public void EndDataUpdate() => EndUpdate();
        protected internal bool IsLocked => lockCount > 0 || IsInitializing || grid == null || grid.IsUpdateLocked;

        /// <summary>Re-reads the data and lays the display out again.</summary>
        internal abstract void RefreshDataCore();

        /// <summary>
        /// In this stub LayoutChanged runs the full data refresh, so the rows are read, filtered
        /// and sorted again. In DevExpress it only recalculates and redraws the view's layout.
        /// </summary>
        public void LayoutChanged() => RefreshDataCore();
        public void Invalidate() => grid?.Display.Invalidate();
        public void Focus() => grid?.Display.Focus();

        protected BaseViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());
        protected virtual BaseViewInfo CreateViewInfo() => new BaseViewInfo(this);
        public BaseViewInfo GetViewInfo() => ViewInfo;

        protected DevExpress.XtraGrid.Scrolling.ScrollInfo ScrollInfo => new DevExpress.XtraGrid.Scrolling.ScrollInfo(grid?.Display);

        public virtual void ExportToXls(string fileName) => ExportToXls(fileName, new DevExpress.XtraPrinting.XlsExportOptions());
        public abstract void ExportToXls(string fileName, DevExpress.XtraPrinting.XlsExportOptions options);

        public override string ToString() => Name;
    }
}

namespace DevExpress.XtraGrid.Scrolling
{
    /// <summary>The scroll bars of a grid's display.</summary>
    public class ScrollInfo
    {
        readonly DataGridView display;
        internal ScrollInfo(DataGridView display) { this.display = display; }
        ScrollBar HScroll => display == null ? null : FindBar<HScrollBar>(display);
        ScrollBar VScroll => display == null ? null : FindBar<VScrollBar>(display);
        static ScrollBar FindBar<T>(Control owner) where T : ScrollBar
        {
            foreach (Control c in owner.Controls) if (c is T bar) return bar;
            return null;
        }
        public bool HScrollVisible => HScroll?.Visible ?? false;
        public Rectangle HScrollRect => HScroll != null && HScroll.Visible ? HScroll.Bounds : Rectangle.Empty;
    }
}
