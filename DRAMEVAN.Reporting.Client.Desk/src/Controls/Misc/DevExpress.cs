/*
 * Adds three custom grid views (plain, banded and advanced banded) to the DevExpress grid and
 * registers each by name so the grid can build it. A registrator maps a view name to a
 * constructor, and the name must match the view's own ViewName and the string passed to
 * CreateView. All three views route auto-filter row values through the shared static helpers on
 * GridControlEx. A leading "%" is added when a value is stored and removed when it is read back,
 * so the editor shows what the user typed. Each view can also report the height it needs to lay
 * out all its content.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Misc
{
    public class GridControlEx : GridControl
    {
        protected override DevExpress.XtraGrid.Views.Base.BaseView CreateDefaultView()
        {
            // Resolving "GridViewEx" only works because RegisterAvailableViewsCore adds its
            // registrator.
            return CreateView("GridViewEx");
        }

        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            // Base registration runs first so the stock views stay available alongside the three
            // custom names.
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new GridViewExInfoRegistrator());
            collection.Add(new BandedGridViewExInfoRegistrator());
            collection.Add(new AdvBandedGridViewExInfoRegistrator());
        }

        /// <summary>
        /// Re-exposes the protected base helper as public.
        /// </summary>
        public DevExpress.XtraGrid.GridEditorContainerHelper EditorHelper
        {
            get { return base.EditorHelper; }
        }
        
        /// <summary>
        /// Prefixes "%" unless the condition is Equals, the value is null, DBNull or empty, or its
        /// text already starts with "%". For example, Like with "abc" gives "%abc", and "%abc" is
        /// kept as is. A non-string value such as 5 comes back as the string "%5".
        /// </summary>
        internal static object AddFilterRowMask(DevExpress.XtraGrid.Columns.AutoFilterCondition condition, object value)
        {
            if (value != DBNull.Value && value != null && condition != DevExpress.XtraGrid.Columns.AutoFilterCondition.Equals &&
                value.ToString().Length > 0 && value.ToString()[0] != '%')
            {
                value = string.Format("%{0}", value);
            }
            return value;
        }
        /// <summary>
        /// Inverse of AddFilterRowMask, but it only touches strings longer than one character. For
        /// example, "%abc" gives "abc", while a lone "%" is returned unchanged.
        /// </summary>
        internal static object RemoveFilterRowMask(DevExpress.XtraGrid.Columns.AutoFilterCondition condition, object value)
        {
            if (condition != DevExpress.XtraGrid.Columns.AutoFilterCondition.Equals && value is string)
            {
                string val = value.ToString();
                if (val.Length > 1 && val.StartsWith("%"))
                {
                    value = val.Remove(0, 1);
                }
            }

            return value;
        }
    }

    public class GridViewExInfoRegistrator : GridInfoRegistrator
    {
        /// <summary>
        /// Must equal GridViewEx.ViewName and the name GridControlEx.CreateDefaultView asks for.
        /// </summary>
        public override string ViewName
        {
            get { return "GridViewEx"; }
        }
        public override DevExpress.XtraGrid.Views.Base.BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new GridViewEx(grid);
        }
    }

    public class GridViewEx : GridView
    {
        public GridViewEx() : this(null) { }
        public GridViewEx(DevExpress.XtraGrid.GridControl grid) : base(grid) { }

        protected override string ViewName
        {
            get { return "GridViewEx"; }
        }

        protected override void SetFilterRowValue(GridColumn column, object _value)
        {
            // The mask is applied using the column's effective filter condition before the base
            // view stores the value.
            base.SetFilterRowValue(column, GridControlEx.AddFilterRowMask(ResolveAutoFilterCondition(column), _value));
        }
        protected override object GetFilterRowValue(GridColumn column)
        {
            // The stored value is unmasked on read, so the filter editor shows text without the
            // added "%".
            return GridControlEx.RemoveFilterRowMask(ResolveAutoFilterCondition(column), base.GetFilterRowValue(column));
        }
        /// <summary>
        /// Measures the height needed to show the view's content inside an effectively unbounded
        /// rectangle. The update lock is held during the calculation and released in finally, even
        /// if the calculation throws.
        /// </summary>
        public int CalcRealViewHeight()
        {
            try
            {
                base.BeginUpdate();
                
                var viewHeight = ViewInfo.CalcRealViewHeight(new Rectangle(0, 0, int.MaxValue, int.MaxValue), true);

                // A visible horizontal scroll bar sits below the rows, so its height is added; for
                // example, 200 plus 17 gives 217.
                if (this.ScrollInfo.HScrollVisible)
                    viewHeight += this.ScrollInfo.HScrollRect.Height;

                return viewHeight;
            }
            finally
            {
                base.EndUpdate();
            }
        }

        /// <summary>
        /// Hides the base property to expose the view info publicly with its concrete type.
        /// </summary>
        new public GridViewInfo ViewInfo
        {
            get { return base.ViewInfo; }
        }
    }

    public class BandedGridViewExInfoRegistrator : BandedGridInfoRegistrator
    {
        /// <summary>
        /// Must match BandedGridViewEx.ViewName for the grid to resolve this view.
        /// </summary>
        public override string ViewName
        {
            get { return "BandedGridViewEx"; }
        }
        public override DevExpress.XtraGrid.Views.Base.BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new BandedGridViewEx(grid);
        }
    }
    public class BandedGridViewEx : BandedGridView
    {
        public BandedGridViewEx() : this(null) { }
        public BandedGridViewEx(DevExpress.XtraGrid.GridControl grid) : base(grid) { }

        protected override string ViewName
        {
            get { return "BandedGridViewEx"; }
        }

        /// <summary>
        /// Same masking as GridViewEx, applied to banded columns.
        /// </summary>
        protected override void SetFilterRowValue(GridColumn column, object _value)
        {
            base.SetFilterRowValue(column, GridControlEx.AddFilterRowMask(ResolveAutoFilterCondition(column), _value));
        }
        protected override object GetFilterRowValue(GridColumn column)
        {
            return GridControlEx.RemoveFilterRowMask(ResolveAutoFilterCondition(column), base.GetFilterRowValue(column));
        }
        /// <summary>
        /// Same measurement as GridViewEx.CalcRealViewHeight, using the banded layout info.
        /// </summary>
        public int CalcRealViewHeight()
        {
            try
            {
                base.BeginUpdate();

                var viewHeight = ViewInfo.CalcRealViewHeight(new Rectangle(0, 0, int.MaxValue, int.MaxValue), true);

                if (this.ScrollInfo.HScrollVisible)
                    viewHeight += this.ScrollInfo.HScrollRect.Height;

                return viewHeight;
            }
            finally
            {
                base.EndUpdate();
            }
        }

        /// <summary>
        /// Typed public access to the banded view info used by CalcRealViewHeight.
        /// </summary>
        new public BandedGridViewInfo ViewInfo
        {
            get { return base.ViewInfo; }
        }
    }

    public class AdvBandedGridViewExInfoRegistrator : AdvBandedGridInfoRegistrator
    {
        /// <summary>
        /// Must match AdvBandedGridViewEx.ViewName.
        /// </summary>
        public override string ViewName
        {
            get { return "AdvBandedGridViewEx"; }
        }
        public override DevExpress.XtraGrid.Views.Base.BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new AdvBandedGridViewEx(grid);
        }
    }

    public class AdvBandedGridViewEx : AdvBandedGridView
    {
        public AdvBandedGridViewEx() : this(null) { }
        public AdvBandedGridViewEx(DevExpress.XtraGrid.GridControl grid) : base(grid) { }

        protected override string ViewName
        {
            get { return "AdvBandedGridViewEx"; }
        }

        /// <summary>
        /// Same masking as GridViewEx.
        /// </summary>
        protected override void SetFilterRowValue(GridColumn column, object _value)
        {
            base.SetFilterRowValue(column, GridControlEx.AddFilterRowMask(ResolveAutoFilterCondition(column), _value));
        }
        /// <summary>
        /// Strips the mask added by SetFilterRowValue.
        /// </summary>
        protected override object GetFilterRowValue(GridColumn column)
        {
            return GridControlEx.RemoveFilterRowMask(ResolveAutoFilterCondition(column), base.GetFilterRowValue(column));
        }
        /// <summary>
        /// Same measurement as the other views, using the advanced banded layout.
        /// </summary>
        public int CalcRealViewHeight()
        {
            try
            {
                base.BeginUpdate();
                
                var viewHeight = ViewInfo.CalcRealViewHeight(new Rectangle(0, 0, int.MaxValue, int.MaxValue), true);

                if (this.ScrollInfo.HScrollVisible)
                    viewHeight += this.ScrollInfo.HScrollRect.Height;

                return viewHeight;
            }
            finally
            {
                base.EndUpdate();
            }
        }

        /// <summary>
        /// Typed public access to the advanced banded view info.
        /// </summary>
        new public AdvBandedGridViewInfo ViewInfo
        {
            get { return base.ViewInfo; }
        }
    }
}
