// Stand-in for DevExpress.XtraGrid.Views.Base.ColumnView (DevExpress WinForms), written from the
// callers: the rows of the grid's data source after filtering and sorting, addressed by row handle
// (the row's place in the view), with focus, selection, unbound values and display text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class ColumnView : BaseView
    {
        IList list;
        PropertyDescriptorCollection props = PropertyDescriptorCollection.Empty;
        List<int> rows = new List<int>();
        readonly List<object> selection = new List<object>();
        readonly Dictionary<GridColumn, object> filterRowValues = new Dictionary<GridColumn, object>();
        int focusedRowHandle = GridControl.InvalidRowHandle;
        object focusedRow;
        string activeFilterString = string.Empty;
        bool refreshing;

        protected ColumnView() { Columns = CreateColumnCollection(); }
        protected ColumnView(GridControl grid) : this() { if (grid != null) GridControl = grid; }

        protected virtual GridColumnCollection CreateColumnCollection() => new GridColumnCollection(this);
        protected internal virtual GridColumn CreateColumnCore() => new GridColumn();

        public GridColumnCollection Columns { get; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CellValueChangedEventHandler CellValueChanged;
        public event EventHandler RowCountChanged;
        public event SelectionChangedEventHandler SelectionChanged;

        #region Columns shown
        /// <summary>The shown columns in their order.</summary>
        public GridColumnReadOnlyCollection VisibleColumns => new GridColumnReadOnlyCollection(GetVisibleColumnsCore());

        internal virtual List<GridColumn> GetVisibleColumnsCore()
        {
            var cols = Columns.Cast<GridColumn>().Where(c => c.Visible).ToList();
            return cols.OrderBy(c => c.VisibleIndexHint).ThenBy(c => Columns.IndexOf(c)).ToList();
        }

        internal int NextSortIndex() => Columns.Cast<GridColumn>().Count(c => c.SortIndex >= 0);

        internal void OnColumnChanged(GridColumn column, bool data)
        {
            if (data) RefreshDataCore();
            else if (!IsLocked && IsFocusedView) GridControl.Display.Rebuild(this);
        }

        public Type GetColumnType(GridColumn column)
        {
            var pd = FindProperty(column.FieldName);
            if (!column.IsUnbound && pd != null) return pd.PropertyType;
            switch (column.UnboundType)
            {
                case UnboundColumnType.Boolean: return typeof(bool);
                case UnboundColumnType.DateTime: return typeof(DateTime);
                case UnboundColumnType.Decimal: return typeof(decimal);
                case UnboundColumnType.Integer: return typeof(int);
                case UnboundColumnType.String: return typeof(string);
                default: return typeof(object);
            }
        }
        #endregion

        #region Data
        internal override void RefreshDataCore()
        {
            if (IsLocked) PendingRefresh = true;
            if (IsLocked || refreshing) return;
            PendingRefresh = false;
            refreshing = true;
            try
            {
                int prevCount = rows.Count, prevHandle = focusedRowHandle;
                object prevRow = focusedRow;
                list = GridDataHelper.ResolveList(GridControl.DataSource, GridControl.DataMember);
                props = GridDataHelper.GetProperties(list);
                PopulateColumnsIfNeeded();
                rows = BuildRows();
                selection.RemoveAll(o => IndexOfRow(o) < 0);

                // Focus stays on the same row object when it is still shown, else on the same place.
                int handle = prevRow != null ? IndexOfRow(prevRow) : -1;
                if (handle < 0) handle = rows.Count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(prevHandle, rows.Count - 1));
                SetFocus(handle, false);

                if (IsFocusedView) GridControl.Display.Rebuild(this);
                if (rows.Count != prevCount) RowCountChanged?.Invoke(this, EventArgs.Empty);
                if (focusedRowHandle != prevHandle || !ReferenceEquals(focusedRow, prevRow))
                    FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prevHandle, focusedRowHandle));
            }
            finally { refreshing = false; }
        }

        protected virtual bool AutoPopulateColumns => true;

        void PopulateColumnsIfNeeded()
        {
            if (Columns.Count > 0 || list == null || !AutoPopulateColumns) return;
            int i = 0;
            foreach (PropertyDescriptor pd in props)
            {
                if (!pd.IsBrowsable) continue;
                var c = CreateColumnCore();
                c.FieldName = pd.Name;
                c.Caption = pd.DisplayName;
                Columns.Add(c);
                c.VisibleIndex = i++;
            }
        }

        List<int> BuildRows()
        {
            var result = new List<int>();
            if (list == null) return result;
            var fit = CreateFilter();
            for (int i = 0; i < list.Count; i++)
                if (fit == null || fit(i)) result.Add(i);

            // Grouped columns here only order the rows, ahead of the sorted columns. Unlike
            // DevExpress, no group rows with negative handles are built, so every valid handle is
            // a data row.
            var keys = Columns.Cast<GridColumn>().Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex)
                .Concat(Columns.Cast<GridColumn>().Where(c => c.GroupIndex < 0 && c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex))
                .ToList();
            if (keys.Count > 0)
            {
                var values = keys.Select(k => result.ToDictionary(r => r, r => string.IsNullOrEmpty(k.FieldNameSortGroup) ? GetListSourceRowCellValue(r, k) : GetListSourceRowCellValue(r, k.FieldNameSortGroup))).ToList();
                // A stable sort: rows of equal keys keep their source order.
                var order = result.Select((r, pos) => new KeyValuePair<int, int>(r, pos)).ToList();
                order.Sort((a, b) =>
                {
                    for (int k = 0; k < keys.Count; k++)
                    {
                        int c = GridDataHelper.CompareValues(values[k][a.Key], values[k][b.Key]);
                        if (c != 0) return keys[k].SortOrder == ColumnSortOrder.Descending ? -c : c;
                    }
                    return a.Value.CompareTo(b.Value);
                });
                result = order.Select(x => x.Key).ToList();
            }
            return result;
        }

        /// <summary>The filter of the rows: the active filter string and the auto filter row together.</summary>
        Func<int, bool> CreateFilter()
        {
            // Unbound columns take part in the filter by their field names (e.g. "UserSelected = True").
            var unbound = Columns.Cast<GridColumn>().Where(c => c.IsUnbound && props.Find(c.FieldName, true) == null).Select(c => (PropertyDescriptor)new UnboundColumnProperty(this, c));
            var fields = new PropertyDescriptorCollection(props.Cast<PropertyDescriptor>().Concat(unbound).ToArray());
            Func<object, bool> criteria = string.IsNullOrWhiteSpace(activeFilterString) ? null : GridCriteria.CreateFilter(fields, activeFilterString);
            var rowFilters = filterRowValues.Where(p => p.Value != null && !(p.Value is DBNull) && Convert.ToString(p.Value) != string.Empty && Columns.Contains(p.Key)).ToList();
            if (criteria == null && rowFilters.Count == 0) return null;
            return i =>
            {
                if (criteria != null && !criteria(list[i])) return false;
                foreach (var p in rowFilters)
                    if (!AutoFilterMatch(ResolveAutoFilterCondition(p.Key), GetDisplayTextCore(i, p.Key), Convert.ToString(p.Value))) return false;
                return true;
            };
        }

        /// <summary>An unbound column seen as a property of the row: its value comes from CustomUnboundColumnData.</summary>
        class UnboundColumnProperty : PropertyDescriptor
        {
            readonly ColumnView view;
            readonly GridColumn column;
            public UnboundColumnProperty(ColumnView view, GridColumn column) : base(column.FieldName, null) { this.view = view; this.column = column; }
            public override object GetValue(object component) { return view.GetListSourceRowCellValue(view.list.IndexOf(component), column); }
            public override void SetValue(object component, object value) { throw new NotSupportedException(); }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }
            public override Type ComponentType { get { return typeof(object); } }
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType { get { return typeof(object); } }
        }

        /// <summary>Auto filter row matching on the cell text: Equals whole text, Like with % and _ wildcards, Contains anywhere.</summary>
        static bool AutoFilterMatch(AutoFilterCondition condition, string text, string value)
        {
            text = text ?? string.Empty;
            switch (condition)
            {
                case AutoFilterCondition.Equals: return string.Equals(text, value, StringComparison.CurrentCultureIgnoreCase);
                case AutoFilterCondition.Contains: if (!value.StartsWith("%")) value = "%" + value; break;
                case AutoFilterCondition.EndsWith: if (!value.StartsWith("%")) value = "%" + value; return LikeMatch(text, value);
            }
            if (!value.EndsWith("%")) value += "%";
            return LikeMatch(text, value);
        }

        static bool LikeMatch(string text, string pattern)
        {
            var rx = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(text, rx, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        int IndexOfRow(object row)
        {
            if (list == null) return -1;
            for (int h = 0; h < rows.Count; h++) if (Equals(list[rows[h]], row)) return h;
            return -1;
        }

        PropertyDescriptor FindProperty(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName)) return null;
            return props.Find(fieldName, true);
        }

        /// <summary>The value of a cell by list-source index: unbound columns ask CustomUnboundColumnData.</summary>
        public object GetListSourceRowCellValue(int listSourceRowIndex, GridColumn column)
        {
            if (list == null || column == null || listSourceRowIndex < 0 || listSourceRowIndex >= list.Count) return null;
            object row = list[listSourceRowIndex];
            if (column.IsUnbound)
            {
                var e = new CustomColumnDataEventArgs(column, listSourceRowIndex, row, null, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            var pd = FindProperty(column.FieldName);
            if (pd != null) return pd.GetValue(row);
            // A dotted field name walks the properties of nested objects.
            object value = row;
            foreach (var part in column.FieldName.Split('.'))
            {
                if (value == null) return null;
                var p = TypeDescriptor.GetProperties(value).Find(part, true);
                if (p == null) return null;
                value = p.GetValue(value);
            }
            return value;
        }
        public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName) => GetListSourceRowCellValue(listSourceRowIndex, Columns.ColumnByFieldName(fieldName) ?? new GridColumn { FieldName = fieldName });

        string GetDisplayTextCore(int listIndex, GridColumn column)
        {
            object value = GetListSourceRowCellValue(listIndex, column);
            string text = column.DisplayFormat.GetDisplayText(value);
            if (CustomColumnDisplayText != null)
            {
                var e = new CustomColumnDisplayTextEventArgs(column, listIndex, value, text);
                CustomColumnDisplayText(this, e);
                text = e.DisplayText;
            }
            return text;
        }

        /// <summary>
        /// In DevExpress, RowCount also counts group rows while DataRowCount counts only data rows.
        /// This stub has no group rows, so both give the same count.
        /// </summary>
        public int RowCount => rows.Count;
        public int DataRowCount => rows.Count;

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;
        /// <summary>
        /// In DevExpress, IsDataRow is false for group row handles that IsValidRowHandle accepts.
        /// Here the two always agree.
        /// </summary>
        public bool IsDataRow(int rowHandle) => IsValidRowHandle(rowHandle);

        public int GetDataSourceRowIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rows[rowHandle] : GridControl.InvalidRowHandle;
        public int GetRowHandle(int listSourceRowIndex)
        {
            int h = rows.IndexOf(listSourceRowIndex);
            return h < 0 ? GridControl.InvalidRowHandle : h;
        }
        /// <summary>
        /// In DevExpress, visible indexes count group rows and skip the rows of collapsed groups,
        /// so they can differ from row handles. Here both methods map a valid handle to itself.
        /// </summary>
        public int GetVisibleRowHandle(int visibleIndex) => IsValidRowHandle(visibleIndex) ? visibleIndex : GridControl.InvalidRowHandle;
        public int GetVisibleIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;

        public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? list[rows[rowHandle]] : null;
        public object GetFocusedRow() => GetRow(focusedRowHandle);

        public object GetRowCellValue(int rowHandle, GridColumn column) => IsValidRowHandle(rowHandle) ? GetListSourceRowCellValue(rows[rowHandle], column) : null;
        public object GetRowCellValue(int rowHandle, string fieldName) => IsValidRowHandle(rowHandle) ? GetListSourceRowCellValue(rows[rowHandle], fieldName) : null;
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) => IsValidRowHandle(rowHandle) ? GetDisplayTextCore(rows[rowHandle], column) : string.Empty;
        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName));

        /// <summary>Writes a cell: a bound field through its property, an unbound one through CustomUnboundColumnData.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (!IsValidRowHandle(rowHandle) || column == null) return;
            int listIndex = rows[rowHandle];
            object row = list[listIndex];
            if (column.IsUnbound)
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, listIndex, row, value, false));
            else
            {
                var pd = FindProperty(column.FieldName);
                if (pd == null || pd.IsReadOnly) return;
                pd.SetValue(row, value == null ? null : ConvertValue(value, pd.PropertyType));
            }
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            RefreshRow(rowHandle);
        }
        public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns.ColumnByFieldName(fieldName), value);

        static object ConvertValue(object value, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return value;
            try { return Convert.ChangeType(value, t); } catch { return value; }
        }

        /// <summary>The rows passing the filter, in view order.</summary>
        public IList GetFilteredDataObjects() => rows.Select(r => list[r]).ToList();

        public void RefreshData() => RefreshDataCore();
        public void RefreshRow(int rowHandle) => GridControl?.Display.InvalidateRowHandle(rowHandle);
        public void UpdateCurrentRow() => RefreshRow(focusedRowHandle);
        #endregion

        #region Focus and selection
        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            set
            {
                if (!IsValidRowHandle(value)) return;
                int prev = focusedRowHandle;
                if (prev == value) return;
                SetFocus(value, true);
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, value));
            }
        }

        void SetFocus(int handle, bool toDisplay)
        {
            focusedRowHandle = handle;
            focusedRow = GetRow(handle);
            if (!MultiSelectCore)
            {
                selection.Clear();
                if (focusedRow != null) selection.Add(focusedRow);
            }
            if (toDisplay && IsFocusedView) GridControl.Display.ShowFocus(this);
        }

        /// <summary>Focus moved in the display (by the user).</summary>
        internal void OnDisplayFocus(int handle)
        {
            if (handle == focusedRowHandle || !IsValidRowHandle(handle)) return;
            int prev = focusedRowHandle;
            SetFocus(handle, false);
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
        }

        /// <summary>Selection changed in the display (by the user).</summary>
        internal void OnDisplaySelection(IEnumerable<int> handles)
        {
            var now = handles.Where(IsValidRowHandle).Select(GetRow).ToList();
            if (now.Count == selection.Count && now.All(selection.Contains)) return;
            selection.Clear();
            selection.AddRange(now);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        public void MoveNext() { if (IsValidRowHandle(focusedRowHandle + 1)) FocusedRowHandle = focusedRowHandle + 1; }
        public void MovePrev() { if (IsValidRowHandle(focusedRowHandle - 1)) FocusedRowHandle = focusedRowHandle - 1; }

        protected internal virtual bool MultiSelectCore => false;

        public int[] GetSelectedRows() => selection.Select(IndexOfRow).Where(h => h >= 0).OrderBy(h => h).ToArray();
        public bool IsRowSelected(int rowHandle) => IsValidRowHandle(rowHandle) && selection.Contains(GetRow(rowHandle));

        public void SelectRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle) || IsRowSelected(rowHandle)) return;
            if (!MultiSelectCore) selection.Clear();
            selection.Add(GetRow(rowHandle));
            AfterSelectionChange(rowHandle, CollectionChangeAction.Add);
        }
        public void ClearSelection()
        {
            if (selection.Count == 0) return;
            selection.Clear();
            AfterSelectionChange(GridControl.InvalidRowHandle, CollectionChangeAction.Refresh);
        }
        void AfterSelectionChange(int handle, CollectionChangeAction action)
        {
            if (IsFocusedView) GridControl.Display.ShowSelection(this);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(action, handle));
        }
        #endregion

        #region Filter
        /// <summary>A filter in criteria language over the fields of the rows; empty shows every row.</summary>
        public string ActiveFilterString
        {
            get => activeFilterString;
            set
            {
                value = value ?? string.Empty;
                if (activeFilterString == value) return;
                activeFilterString = value;
                RefreshDataCore();
            }
        }

        protected AutoFilterCondition ResolveAutoFilterCondition(GridColumn column)
        {
            var c = column?.OptionsFilter.AutoFilterCondition ?? AutoFilterCondition.Default;
            return c == AutoFilterCondition.Default ? AutoFilterCondition.Like : c;
        }

        /// <summary>The value typed into the auto filter row for a column.</summary>
        protected virtual void SetFilterRowValue(GridColumn column, object value)
        {
            if (column == null) return;
            filterRowValues[column] = value;
            RefreshDataCore();
        }
        protected virtual object GetFilterRowValue(GridColumn column) => column != null && filterRowValues.TryGetValue(column, out var v) ? v : null;
        internal void SetFilterRowValueInternal(GridColumn column, object value) => SetFilterRowValue(column, value);
        internal string GetAutoFilterText(GridColumn column) => Convert.ToString(GetFilterRowValue(column));
        #endregion

        #region Display hooks
        /// <summary>Editors may change cells (view's Editable and the column's AllowEdit/ReadOnly).</summary>
        internal virtual bool IsEditableCore => true;
        internal virtual bool ShowColumnHeadersCore => true;
        internal virtual bool ShowIndicatorCore => false;
        internal virtual bool ShowAutoFilterRowCore => false;
        internal virtual bool ColumnAutoWidthCore => true;
        internal virtual bool WrapTextCore => false;
        internal virtual int RowHeightCore => -1;
        internal virtual int GetColumnWidth(GridColumn column) => column.Width;
        /// <summary>Whether a column shares the room the fixed ones leave (auto width), in proportion to its width.</summary>
        internal virtual bool ColumnFillsCore(GridColumn column) => ColumnAutoWidthCore && !column.OptionsColumn.FixedWidth;

        /// <summary>The appearance of a cell: the view's row, the column's cell, then the style event.</summary>
        internal virtual AppearanceObject GetCellAppearance(int rowHandle, GridColumn column)
        {
            var app = new AppearanceObject();
            Merge(app, Appearance.Row);
            Merge(app, column.AppearanceCell);
            return app;
        }

        internal static void Merge(AppearanceObject target, AppearanceObject source)
        {
            if (source.Options.UseFont) target.Font = source.Font;
            if (source.Options.UseForeColor && !source.ForeColor.IsEmpty) target.ForeColor = source.ForeColor;
            if (source.Options.UseBackColor && !source.BackColor.IsEmpty) target.BackColor = source.BackColor;
            if (source.Options.UseTextOptions || source.TextOptions.HAlignment != HorzAlignment.Default)
            {
                if (source.TextOptions.HAlignment != HorzAlignment.Default) target.TextOptions.HAlignment = source.TextOptions.HAlignment;
                if (source.TextOptions.VAlignment != VertAlignment.Default) target.TextOptions.VAlignment = source.TextOptions.VAlignment;
                if (source.TextOptions.WordWrap != WordWrap.Default) target.TextOptions.WordWrap = source.TextOptions.WordWrap;
            }
        }

        /// <summary>The editor of a cell (the column's; views may let an event choose).</summary>
        internal virtual RepositoryItem GetCellEdit(int rowHandle, GridColumn column) => column.ColumnEdit;

        /// <summary>The value a cell shows: check boxes and pictures their value, others their display text.</summary>
        internal object GetCellDisplayValue(int rowHandle, GridColumn column, bool rawValue)
        {
            if (!IsValidRowHandle(rowHandle)) return null;
            return rawValue ? GetRowCellValue(rowHandle, column) : GetRowCellDisplayText(rowHandle, column);
        }
        #endregion

        public override void ExportToXls(string fileName, DevExpress.XtraPrinting.XlsExportOptions options)
            => DevExpress.XtraPrinting.XlsExporter.Export(this, fileName, options);

        /// <summary>Caption rows written above the column captions (band levels in banded views).</summary>
        internal virtual List<List<KeyValuePair<string, int>>> GetExportHeaderRows(List<GridColumn> columns) => new List<List<KeyValuePair<string, int>>>();
    }
}
