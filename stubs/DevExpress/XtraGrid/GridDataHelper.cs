// Stand-in for the data binding of DevExpress.XtraGrid (DevExpress WinForms), written from the
// callers: a data source is read as an IList and its fields through PropertyDescriptors
// (ITypedList, the list's item type, or the first item).
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraGrid
{
    internal static class GridDataHelper
    {
        public static IList ResolveList(object dataSource, string dataMember)
        {
            if (dataSource == null) return null;
            if (!string.IsNullOrEmpty(dataMember) && dataSource is System.Data.DataSet ds)
                return ((IListSource)ds.Tables[dataMember]).GetList();
            if (dataSource is IListSource ls) return ls.GetList();
            if (dataSource is IList list) return list;
            if (dataSource is IEnumerable e) return e.Cast<object>().ToList();
            return new object[] { dataSource };
        }

        public static PropertyDescriptorCollection GetProperties(IList list)
        {
            if (list == null) return PropertyDescriptorCollection.Empty;
            if (list is ITypedList typed) return typed.GetItemProperties(null);
            var itemType = GetItemType(list);
            if (itemType != null && itemType != typeof(object)) return TypeDescriptor.GetProperties(itemType);
            return list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : PropertyDescriptorCollection.Empty;
        }

        static Type GetItemType(IList list)
        {
            var type = list.GetType();
            if (type.IsArray) return type.GetElementType();
            foreach (var i in type.GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                    return i.GetGenericArguments()[0];
            var indexer = type.GetProperty("Item", new[] { typeof(int) });
            return indexer?.PropertyType;
        }

        /// <summary>Orders two cell values: nulls first, comparable values by value, others by text.</summary>
        public static int CompareValues(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a.GetType() == b.GetType() && a is IComparable c) return c.CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }
    }
}
