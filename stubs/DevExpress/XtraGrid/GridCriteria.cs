// Stand-in for the filtering of DevExpress.XtraGrid views (DevExpress WinForms), written from the
// callers: ActiveFilterString is parsed and evaluated by the criteria stand-in
// (DevExpress.Data.Filtering, written beside XPO). This is the only place the grid calls it.
using System;
using System.ComponentModel;

namespace DevExpress.XtraGrid
{
    internal static class GridCriteria
    {
        /// <summary>A test of one row against a filter string over the given fields.</summary>
        public static Func<object, bool> CreateFilter(PropertyDescriptorCollection properties, string filterString)
        {
            var criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(filterString);
            var evaluator = new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(properties, criteria);
            return row => evaluator.Fit(row);
        }
    }
}
