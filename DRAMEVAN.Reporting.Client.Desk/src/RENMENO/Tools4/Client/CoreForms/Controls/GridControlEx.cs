/*
 * Extends a DevExpress grid control so that its default view and three views it registers by name
 * (plain, banded and advanced banded) are subclasses that rewrite auto-filter row values. When a
 * filter value is set for a column whose condition is not Equals, a leading '%' wildcard is added
 * before the value reaches the base view. When the value is read back, the '%' is removed, so the
 * editor shows the text without it. Each view also publishes its view info and measures the height
 * its full content needs.
 */
using System;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using System.Drawing;
using System.ComponentModel.Design;

namespace RENMENO.Tools4.Client.CoreForms.Controls
{
	public class GridControlEx : GridControl
	{
		/// <summary>
		/// The view is created by its name through the registrators added below, so this string
		/// must match GridViewExInfoRegistrator.ViewName.
		/// </summary>
		protected override BaseView CreateDefaultView()
		{
			return CreateView("GridViewEx");
		}

		/// <summary>
		/// The base registrations are kept so the stock view names still resolve; the added
		/// registrators make the extended views creatable by name.
		/// </summary>
		protected override void RegisterAvailableViewsCore(InfoCollection collection)
		{
			base.RegisterAvailableViewsCore(collection);

			collection.Add(new GridViewExInfoRegistrator());
			collection.Add(new BandedGridViewExInfoRegistrator());
			collection.Add(new AdvBandedGridViewExInfoRegistrator());
		}

		public GridEditorContainerHelper EditorHelper
		{
			get {return base.EditorHelper;}
		}


		/// <summary>
		/// Leaves the value unchanged when it is null or DBNull, when the condition is Equals, when
		/// its text is empty, or when it already starts with '%'. Example: Like with "abc" gives
		/// "%abc"; "%abc" stays as it is, so repeated calls don't stack; a number 5 becomes the
		/// string "%5".
		/// </summary>
		internal static object AddFilterRowMask(AutoFilterCondition condition, object value)
		{
			if(value != System.DBNull.Value && value != null && 
				condition != AutoFilterCondition.Equals && value.ToString().Length > 0 && 
				value.ToString()[0] != '%')
				value = string.Format("%{0}",value);
			return value;
		}

		/// <summary>
		/// Strips '%' only from strings under non-Equals conditions. Example: "%abc" becomes "abc",
		/// while a lone "%" is kept because its length is 1. A value stored as "%5" comes back as
		/// the string "5".
		/// </summary>
		internal static object RemoveFilterRowMask(AutoFilterCondition condition, object value)
		{
			if(condition != AutoFilterCondition.Equals)
			{
				if(value is string)
				{
					string s = value.ToString();
					if(s.Length > 1 && s.StartsWith("%"))
						value = s.Remove(0,1);
				}
			}
			return value;
		}
	}

    #region Расширение GridView

    /// <summary>
    /// This name must equal GridViewEx.ViewName and the name used in CreateDefaultView.
    /// </summary>
    public class GridViewExInfoRegistrator : GridInfoRegistrator
	{
		public override string ViewName
		{
			get { return "GridViewEx"; }
		}
		public override BaseView CreateView(GridControl grid)
		{
			return new GridViewEx(grid);
		}
	}

	public class GridViewEx : GridView
	{
		public GridViewEx()
			:this(null)
		{
		}
		public GridViewEx(GridControl grid):base(grid)
		{
		}
		protected override string ViewName
		{
			get {return "GridViewEx";}
		}
		/// <summary>
		/// Both overrides pass the column's resolved condition to the shared helpers, so the stored
		/// filter carries the '%' that the editor never shows.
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
        /// Measures against an unbounded rectangle so that no rows are clipped, then adds the
        /// horizontal scrollbar height when it is visible. EndUpdate sits in finally so the update
        /// lock is released even if the measurement throws.
        /// </summary>
        public int CalcRealViewHeight()
        {
            try
            {
                BeginUpdate();
                int height = ViewInfo.CalcRealViewHeight(new Rectangle(0, 0, Int32.MaxValue, Int32.MaxValue));

                if (ScrollInfo.HScrollVisible)
                    height += ScrollInfo.HScrollRect.Height;

                return height;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Hides the inherited member so callers can read the grid-specific view info that
        /// CalcRealViewHeight uses.
        /// </summary>
        public new DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo ViewInfo
		{
			get {return base.ViewInfo;}
		}
	}
    #endregion

    #region Расширение BandedGridView

    /// <summary>
    /// Must match BandedGridViewEx.ViewName.
    /// </summary>
    public class BandedGridViewExInfoRegistrator : BandedGridInfoRegistrator
	{
		public override string ViewName
		{
			get { return "BandedGridViewEx"; }
		}
		public override BaseView CreateView(GridControl grid)
		{
			return new BandedGridViewEx(grid);
		}
	}

	public class BandedGridViewEx : DevExpress.XtraGrid.Views.BandedGrid.BandedGridView
	{
		public BandedGridViewEx()
			:this(null)
		{
		}
		public BandedGridViewEx(GridControl grid):base(grid)
		{
		}
		protected override string ViewName
		{
			get {return "BandedGridViewEx";}
		}
		/// <summary>
		/// Same masking as in GridViewEx.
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
        /// Same measurement as in GridViewEx, using the banded view info.
        /// </summary>
        public int CalcRealViewHeight()
        {
            try
            {
                BeginUpdate();
                int height = ViewInfo.CalcRealViewHeight(new Rectangle(0, 0, Int32.MaxValue, Int32.MaxValue));

                if (ScrollInfo.HScrollVisible)
                    height += ScrollInfo.HScrollRect.Height;

                return height;
            }
            finally
            {
                EndUpdate();
            }
        }

        public new DevExpress.XtraGrid.Views.BandedGrid.ViewInfo.BandedGridViewInfo ViewInfo
		{
			get {return base.ViewInfo;}
		}
	}
    #endregion

    #region Расширение AdvBandedGridView

    /// <summary>
    /// Must match AdvBandedGridViewEx.ViewName.
    /// </summary>
    public class AdvBandedGridViewExInfoRegistrator : AdvBandedGridInfoRegistrator
	{
		public override string ViewName
		{
			get { return "AdvBandedGridViewEx"; }
		}
		public override BaseView CreateView(GridControl grid)
		{
			return new AdvBandedGridViewEx(grid);
		}
	}

	public class AdvBandedGridViewEx : DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView
	{
		public AdvBandedGridViewEx()
			:this(null)
		{
		}
		public AdvBandedGridViewEx(GridControl grid):base(grid)
		{
		}
		protected override string ViewName
		{
			get {return "AdvBandedGridViewEx";}
		}
		/// <summary>
		/// Same masking as in GridViewEx.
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
        /// Same measurement as in GridViewEx, using the advanced banded view info.
        /// </summary>
        public int CalcRealViewHeight()
        {
            try
            {
                BeginUpdate();
                int height = ViewInfo.CalcRealViewHeight(new Rectangle(0, 0, Int32.MaxValue, Int32.MaxValue));

                if (ScrollInfo.HScrollVisible)
                    height += ScrollInfo.HScrollRect.Height;

                return height;
            }
            finally
            {
                EndUpdate();
            }
        }

        public new DevExpress.XtraGrid.Views.BandedGrid.ViewInfo.AdvBandedGridViewInfo ViewInfo
		{
			get {return base.ViewInfo;}
		}
	}
    #endregion

}
