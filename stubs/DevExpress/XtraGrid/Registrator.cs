// Stand-in for DevExpress.XtraGrid.Registrator (DevExpress WinForms), written from the callers:
// a registrator names a kind of view and creates it for a grid.
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;

namespace DevExpress.XtraGrid.Registrator
{
    public abstract class BaseInfoRegistrator
    {
        public abstract string ViewName { get; }
        public abstract BaseView CreateView(GridControl grid);
    }

    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        public override string ViewName => "GridView";
        public override BaseView CreateView(GridControl grid) => new GridView(grid);
    }

    public class BandedGridInfoRegistrator : GridInfoRegistrator
    {
        public override string ViewName => "BandedGridView";
        public override BaseView CreateView(GridControl grid) => new BandedGridView(grid);
    }

    public class AdvBandedGridInfoRegistrator : BandedGridInfoRegistrator
    {
        public override string ViewName => "AdvBandedGridView";
        public override BaseView CreateView(GridControl grid) => new AdvBandedGridView(grid);
    }

    public class LayoutViewInfoRegistrator : BaseInfoRegistrator
    {
        public override string ViewName => "LayoutView";
        public override BaseView CreateView(GridControl grid) => new LayoutView(grid);
    }

    /// <summary>Registrators by view name; a later one of the same name replaces the earlier.</summary>
    public class InfoCollection : IEnumerable<BaseInfoRegistrator>
    {
        readonly List<BaseInfoRegistrator> items = new List<BaseInfoRegistrator>();
        public int Count => items.Count;
        public void Add(BaseInfoRegistrator info)
        {
            items.RemoveAll(i => i.ViewName == info.ViewName);
            items.Add(info);
        }
        public BaseInfoRegistrator this[string viewName] => items.Find(i => i.ViewName == viewName);
        public BaseInfoRegistrator this[int index] => items[index];
        public IEnumerator<BaseInfoRegistrator> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
