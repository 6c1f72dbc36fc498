/*
 * Provides a grid control whose default view is GridViewEx. That view is created by name through a
 * registrator that is added, together with banded variants, to the available views.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;


namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	public class GridControlEx : GridControl
	{
		protected override BaseView CreateDefaultView()
		{
			// The name must match GridViewExInfoRegistrator.ViewName, otherwise no registrator
			// supplies this view.
			return CreateView("GridViewEx");
		}

		protected override void RegisterAvailableViewsCore(InfoCollection collection)
		{
			base.RegisterAvailableViewsCore(collection);
			collection.Add(new GridViewExInfoRegistrator());
			collection.Add(new BandedGridViewExInfoRegistrator());
			collection.Add(new AdvBandedGridViewExInfoRegistrator());
		}

		/// <summary>
		/// Для работы на BeforeLoadLayout
		/// </summary>
		public new GridEditorContainerHelper EditorHelper
		{
			// Makes the protected editor helper reachable from outside for layout-loading code.
			get { return base.EditorHelper; }
		}
	}

	#region GridViewEx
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
	#endregion
}
