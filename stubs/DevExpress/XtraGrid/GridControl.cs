// Stand-in for DevExpress.XtraGrid.GridControl (DevExpress WinForms), written from the callers:
// a control that shows its MainView through a plain DataGridView (GridDisplay), with an optional
// band header strip and auto filter row above it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public enum ColumnFilterMode { Value, DisplayText }

    /// <summary>Editors of a grid's cells (the repository items it was given).</summary>
    public class GridEditorContainerHelper
    {
        internal GridEditorContainerHelper(GridControl grid) { Grid = grid; }
        public GridControl Grid { get; }
    }

    /// <summary>The views a grid owns (designer: ViewCollection.AddRange).</summary>
    public class ViewRepositoryCollection : CollectionBase
    {
        readonly GridControl grid;
        internal ViewRepositoryCollection(GridControl grid) { this.grid = grid; }
        public BaseView this[int index] => (BaseView)List[index];
        public void Add(BaseView view) { if (view != null && !List.Contains(view)) List.Add(view); }
        public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); }
        public void Remove(BaseView view) { if (List.Contains(view)) List.Remove(view); }
        public bool Contains(BaseView view) => List.Contains(view);
        protected override void OnInsertComplete(int index, object value) { if (((BaseView)value).GridControl != grid) ((BaseView)value).GridControl = grid; }
    }

    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int AutoFilterRowHandle = int.MinValue + 1;

        internal readonly GridDisplay Display;
        internal readonly BandHeaderPanel BandPanel;
        internal readonly AutoFilterPanel FilterPanel;
        BaseView mainView;
        object dataSource;
        string dataMember = string.Empty;
        int updateCount;
        InfoCollection availableViews;
        DevExpress.Utils.ToolTipController toolTipController;
        IBindingList boundList;

        public GridControl()
        {
            ViewCollection = new ViewRepositoryCollection(this);
            EditorHelper = new GridEditorContainerHelper(this);
            Display = new GridDisplay(this) { Dock = DockStyle.Fill };
            BandPanel = new BandHeaderPanel(this) { Dock = DockStyle.Top, Visible = false };
            FilterPanel = new AutoFilterPanel(this) { Dock = DockStyle.Top, Visible = false };
            Controls.Add(Display);
            Controls.Add(FilterPanel);
            Controls.Add(BandPanel);
            Size = new Size(400, 200);
        }

        public ViewRepositoryCollection ViewCollection { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public object MenuManager { get; set; }
        public DevExpress.Utils.DefaultBoolean AllowRestoreSelectionAndFocusedRow { get; set; }
        public bool UseDisabledStatePainter { get; set; }

        protected GridEditorContainerHelper EditorHelper { get; }

        public DevExpress.Utils.ToolTipController ToolTipController
        {
            get => toolTipController;
            set
            {
                toolTipController?.RemoveClientControl(this);
                toolTipController = value;
                toolTipController?.AddClientControl(this);
            }
        }

        /// <summary>The view shown; a grid without one creates its default view on first use.</summary>
        public BaseView MainView
        {
            get
            {
                if (mainView == null && !IsInitializing) MainView = CreateDefaultView();
                return mainView;
            }
            set
            {
                if (mainView == value) return;
                mainView = value;
                if (value != null)
                {
                    if (value.GridControl != this) value.GridControl = this;
                    ViewCollection.Add(value);
                }
                RefreshMainView();
            }
        }


        public object DataSource
        {
            get => dataSource;
            set
            {
                if (boundList != null) boundList.ListChanged -= BoundList_ListChanged;
                dataSource = value;
                boundList = GridDataHelper.ResolveList(value, dataMember) as IBindingList;
                if (boundList != null) boundList.ListChanged += BoundList_ListChanged;
                RefreshMainView();
            }
        }

        public string DataMember
        {
            get => dataMember;
            set { dataMember = value ?? string.Empty; DataSource = dataSource; }
        }

        void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) { Display.Invalidate(); return; }
            RefreshMainView();
        }

        /// <summary>The registered kinds of view, by name (filled on first use).</summary>
        public InfoCollection AvailableViews
        {
            get
            {
                if (availableViews == null)
                {
                    availableViews = new InfoCollection();
                    RegisterAvailableViewsCore(availableViews);
                }
                return availableViews;
            }
        }

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection)
        {
            collection.Add(new GridInfoRegistrator());
            collection.Add(new BandedGridInfoRegistrator());
            collection.Add(new AdvBandedGridInfoRegistrator());
            collection.Add(new LayoutViewInfoRegistrator());
        }

        protected virtual BaseView CreateDefaultView() => CreateView("GridView");

        /// <summary>Creates a view of a registered kind for this grid.</summary>
        public BaseView CreateView(string name)
        {
            var reg = AvailableViews[name];
            if (reg == null) throw new ArgumentException("Unknown view name: " + name);
            return reg.CreateView(this);
        }

        public bool IsInitializing { get; private set; }
        public void BeginInit() { IsInitializing = true; }
        public void EndInit() { IsInitializing = false; RefreshMainView(); }

        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) RefreshMainView(); }
        internal bool IsUpdateLocked => updateCount > 0 || IsInitializing;

        public override void Refresh() { RefreshMainView(); base.Refresh(); }

        internal BaseView MainViewCore => mainView;

        internal void RefreshMainView()
        {
            if (IsUpdateLocked) return;
            if (mainView == null && dataSource != null) { MainView = CreateDefaultView(); return; }
            mainView?.RefreshDataCore();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mainView == null && !IsInitializing) MainView = CreateDefaultView();
        }

        /// <summary>The view at a point of this control (the main view, as there are no detail views).</summary>
        public BaseView GetViewAt(Point pt) => ClientRectangle.Contains(pt) ? mainView : null;

        /// <summary>Re-raises a mouse event of a part (display, band strip) as this control's own, in its coordinates.</summary>
        internal MouseEventArgs ToGrid(Control part, MouseEventArgs e)
        {
            var p = PointToClient(part.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }
        internal void RaisePartMouseMove(Control part, MouseEventArgs e) => OnMouseMove(ToGrid(part, e));
        internal void RaisePartMouseLeave() => OnMouseLeave(EventArgs.Empty);

        public void ExportToXls(string fileName) => MainView?.ExportToXls(fileName);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ToolTipController = null;
                if (boundList != null) boundList.ListChanged -= BoundList_ListChanged;
            }
            base.Dispose(disposing);
        }
    }
}
