// Stand-in for DevExpress.XtraGrid.Columns (DevExpress WinForms), written from the callers:
// a column names a field of the rows (or is unbound), and carries caption, visibility, order,
// sorting, appearance and options; its view re-reads it on every change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith, EndsWith }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool FixedWidth { get; set; }
        public DefaultBoolean AllowMerge { get; set; } = DefaultBoolean.Default;
        public bool AllowSort { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool ShowCaption { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool TabStop { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public AutoFilterCondition AutoFilterCondition { get; set; }
        public bool ShowEmptyDateFilter { get; set; }
    }

    public class GridColumn : Component
    {
        string fieldName = string.Empty, caption = string.Empty;
        bool visible;
        int visibleIndexHint = -1, width = 75, sortIndex = -1, groupIndex = -1;
        ColumnSortOrder sortOrder;
        RepositoryItem columnEdit;
        UnboundColumnType unboundType;
        string fieldNameSortGroup;

        public GridColumn()
        {
            AppearanceCell.Changed += (s, e) => Changed();
            AppearanceHeader.Changed += (s, e) => Changed();
        }

        public ColumnView View { get; internal set; }
        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }
        public string ToolTip { get; set; }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public ColumnFilterMode FilterMode { get; set; }
        /// <summary>Another field whose values order and group this column's rows.</summary>
        public string FieldNameSortGroup { get => fieldNameSortGroup; set { fieldNameSortGroup = value; Changed(true); } }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public string FieldName { get => fieldName; set { fieldName = value ?? string.Empty; Changed(true); } }
        public string Caption { get => caption; set { caption = value ?? string.Empty; Changed(); } }
        public string GetCaption() => !string.IsNullOrEmpty(caption) ? caption : fieldName;
        public int Width { get => width; set { width = value; Changed(); } }
        public RepositoryItem ColumnEdit { get => columnEdit; set { columnEdit = value; Changed(); } }
        public UnboundColumnType UnboundType { get => unboundType; set { unboundType = value; Changed(true); } }
        public Type ColumnType => View?.GetColumnType(this) ?? typeof(object);

        /// <summary>Shown or not; a column that becomes visible goes to the end unless it was given a place.</summary>
        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value) return;
                visible = value;
                if (value && visibleIndexHint < 0) visibleIndexHint = int.MaxValue / 2 + (View?.Columns.IndexOf(this) ?? 0);
                Changed();
            }
        }

        /// <summary>The place among the shown columns, -1 when hidden; setting it shows the column there.</summary>
        public int VisibleIndex
        {
            get => View != null ? View.VisibleColumns.IndexOf(this) : (visible ? visibleIndexHint : -1);
            set
            {
                if (value < 0) { visible = false; visibleIndexHint = -1; }
                else
                {
                    // Columns at or after the new place move one on, as an insert does.
                    if (View != null)
                        foreach (GridColumn c in View.Columns)
                            if (c != this && c.visible && c.visibleIndexHint >= value) c.visibleIndexHint++;
                    visible = true; visibleIndexHint = value;
                }
                Changed();
            }
        }
        internal int VisibleIndexHint => visibleIndexHint;

        public ColumnSortOrder SortOrder
        {
            get => sortOrder;
            set
            {
                sortOrder = value;
                if (value == ColumnSortOrder.None) sortIndex = -1;
                else if (sortIndex < 0) sortIndex = View?.NextSortIndex() ?? 0;
                Changed(true);
            }
        }

        public int SortIndex
        {
            get => sortIndex;
            set
            {
                sortIndex = value;
                if (value < 0) sortOrder = ColumnSortOrder.None;
                else if (sortOrder == ColumnSortOrder.None) sortOrder = ColumnSortOrder.Ascending;
                Changed(true);
            }
        }

        public int GroupIndex { get => groupIndex; set { groupIndex = value; Changed(true); } }

        public bool IsUnbound => unboundType != UnboundColumnType.Bound;


        protected void Changed(bool data = false) => View?.OnColumnChanged(this, data);

        public override string ToString() => GetCaption();
    }

    public class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
    {
        internal GridColumnCollection(ColumnView view) { View = view; }
        public ColumnView View { get; }

        public GridColumn this[int index] => (GridColumn)List[index];
        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        protected virtual GridColumn CreateColumn() => View.CreateColumnCore();

        public GridColumn Add() { var c = CreateColumn(); Add(c); return c; }
        public void Add(GridColumn column) { if (column != null && !List.Contains(column)) List.Add(column); }
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
        public void Remove(GridColumn column) { if (List.Contains(column)) List.Remove(column); }
        public bool Contains(GridColumn column) => List.Contains(column);
        public int IndexOf(GridColumn column) => List.IndexOf(column);
        public GridColumn ColumnByFieldName(string fieldName)
        {
            foreach (GridColumn c in List) if (c.FieldName == fieldName) return c;
            return null;
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((GridColumn)value).View = View;
            View.OnColumnChanged((GridColumn)value, true);
        }
        protected override void OnRemoveComplete(int index, object value)
        {
            ((GridColumn)value).View = null;
            View.OnColumnChanged(null, true);
        }
        protected override void OnClearComplete() => View.OnColumnChanged(null, true);

        IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator() { foreach (GridColumn c in List) yield return c; }
    }

    /// <summary>The shown columns of a view, in their order.</summary>
    public class GridColumnReadOnlyCollection : IEnumerable<GridColumn>
    {
        readonly List<GridColumn> items;
        internal GridColumnReadOnlyCollection(List<GridColumn> items) { this.items = items; }
        public int Count => items.Count;
        public GridColumn this[int index] => items[index];
        public int IndexOf(GridColumn column) => items.IndexOf(column);
        public bool Contains(GridColumn column) => items.Contains(column);
        public IEnumerator<GridColumn> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A column of a LayoutView: shown in the card through its LayoutViewField.</summary>
    public class LayoutViewColumn : GridColumn
    {
        DevExpress.XtraGrid.Views.Layout.LayoutViewField field;
        public LayoutViewColumn() { Visible = true; }
        public DevExpress.XtraGrid.Views.Layout.LayoutViewField LayoutViewField
        {
            get => field;
            set { field = value; if (value != null) value.Column = this; Changed(); }
        }
    }

}
