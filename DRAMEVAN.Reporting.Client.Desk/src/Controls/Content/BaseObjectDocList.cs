/*
 * Shows a list of XPO objects as one-line cards in a DevExpress layout view, with a search box
 * above it and an optional check-box column with a "check all" box. Subclasses supply the caption,
 * field names, filter strings, icons, GUIDs and tooltips by overriding the virtual members.
 * InitList binds the collection, builds the check-state map and sizes the search panel. Typing in
 * the search box runs ApplyFilter, which rewrites the view's filter and refocuses the same object.
 * Row-count changes then refresh the caption and the "check all" state. Hosts learn of changes
 * through the SelectionChanged, FocusedRowChanged and FocusedRowDoubleClick events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

using DRAMEVAN.Tools.Common.Properties;
using System.Linq;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// список объектов документооборота ДФ
    /// </summary>
    public partial class BaseObjectDocList : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// These colours are static, so every instance shares them; they are assigned in OnLoad
        /// outside design mode and hold Color.Empty until then.
        /// </summary>
        protected static Color _focusedBackColor;
        protected static Color _focusedForeColor;
        protected static Color _selectedBackColor;

        /// <summary>
        /// Splits the search text into words at spaces; ApplyFilter matches each word separately.
        /// </summary>
        private readonly char[] _delimiter = new[] { ' ' };
        /// <summary>
        /// A read-only editor put into the check-box cell of rows that cannot be checked, so no
        /// check box appears there.
        /// </summary>
        private readonly DevExpress.XtraEditors.Repository.RepositoryItem _emptyEditor = new DevExpress.XtraEditors.Repository.RepositoryItem { ReadOnly = true };

        /// <summary>
        /// Maps each row object of the bound collection to its check state, keyed by the object
        /// itself. It is built only by InitList and only when ShowCheckBoxColumn is true. Rows not
        /// in the collection at that time have no key, so indexing them throws
        /// KeyNotFoundException.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, bool> _checkedList;

        /// <summary>
        /// Set while _UpdateCheckAllState changes m_chk_checkAll.Checked itself, so the
        /// CheckedChanged handler does not push that value back onto the rows.
        /// </summary>
        private bool _preventCheckAllChanging;

        /// <summary>
        /// Only builds the designer controls; data arrives later through InitList.
        /// </summary>
        public BaseObjectDocList()
        {
            InitializeComponent();
        }

        #region Свойства
        /// <summary>
        /// подпись списка объектов
        /// </summary>
        protected virtual string ListCaption { get { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); } }
        /// <summary>
        /// формат строки фильтрации
        /// </summary>
        protected virtual string FilterStringFormat { get { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); } }
        /// <summary>
        /// рисунок для подсказки
        /// </summary>
        protected virtual System.Drawing.Image SuperTipImage { get { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); } }

        /// <summary>
        /// True only when the subclass enables check boxes and at least one currently visible row
        /// passes ItemCanBeChecked; if the filter hides every checkable row it is false.
        /// </summary>
        private bool ShowCheckBoxCol { get { return ShowCheckBoxColumn && GetFilteredData().Any(item => ItemCanBeChecked(item)); } }

        /// <summary>
        /// Turns on check-box mode; it also decides whether InitList builds _checkedList and how
        /// GetSelectedRows picks rows.
        /// </summary>
        protected virtual bool ShowCheckBoxColumn { get { return false; } }

        /// <summary>
        /// Default property names that InitList binds to the columns, replacing the names set in
        /// the designer; subclasses override them to match their objects.
        /// </summary>
        protected virtual string DisplayResponderName { get { return "ResponderName"; } }
        protected virtual string DisplayNameFieldName { get { return "DisplayName"; } }
        protected virtual string DisplayStateNameFieldName { get { return "DisplayStateName"; } }
        protected virtual string DisplayStateDateFieldName { get { return "DisplayStateDate"; } }
        protected virtual string DisplayServerNameFieldName { get { return "DisplayServerName"; } }
        /// <summary>
        /// Property that InitList sorts the XPO collection by, always in descending order.
        /// </summary>
        protected virtual string SortFieldName { get { return "SortFieldName"; } }

        /// <summary>
        /// Для объекта получить строку комментариев.
        /// </summary>
        protected virtual bool DisplayComments { get { return false; } }

        /// <summary>
        /// Для объекта получить имя поля, содержащего строку комментариев.
        /// </summary>
        protected virtual string DisplayCommentsFieldName { get { return string.Empty; } }
        #endregion 


        #region Методы
        /// <summary>
        /// для объекта получит его GUID
        /// </summary>
        /// <param name="obj">объект в списке</param>
        protected virtual string GetObjectGuid(DevExpress.Xpo.XPCustomObject obj)
        { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); }

        /// <summary>
        /// для объекта получить значек
        /// </summary>
        /// <param name="obj"></param>
        protected virtual System.Drawing.Image GetObjectImage(DevExpress.Xpo.XPCustomObject obj)
        { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); }

        /// <summary>
        /// создать подсказку для отдельного объекта в списке
        /// </summary>
        /// <param name="obj">объект в списке</param>
        protected virtual DevExpress.Utils.ToolTipControlInfo CreateObjectToolTipInfo(DevExpress.Xpo.XPCustomObject obj)
        { return null; }

        /// <summary>
        /// Получить список объектов, подлежащих обработке.
        /// </summary>
        /// <returns></returns>
        internal List<object> GetSelectedRows()
        {
            // In check-box mode, returns every checked row in dictionary enumeration order,
            // including checked rows the filter hides. If nothing is checked it falls back to the
            // focused row. Outside check-box mode it returns only the focused row, and an empty
            // list when no row is focused.
            List<object> selectedRows = new List<object>();
            object fRow = m_gv.GetFocusedRow();
            if (ShowCheckBoxColumn)
            {
              selectedRows = _checkedList
                     .Where(x => x.Value)
                     .Select(x => x.Key)
                     .ToList();

              if (!selectedRows.Any() && fRow != null)
                  selectedRows.Add(fRow);
            }
            else
              if (fRow != null) selectedRows.Add(fRow);
            return selectedRows;
        }

        /// <summary>
        /// выделен ли элемент (строка списка)?
        /// </summary>
        protected bool IsRowSelected(object row)
        {
            // Only valid in check-box mode after InitList; a row missing from _checkedList throws
            // KeyNotFoundException.
            return _checkedList[row];
        }

        /// <summary>
        /// установка цвета ячейки
        /// </summary>
        protected virtual void ApplyCustomFieldValueStyle(DevExpress.Xpo.XPCustomObject doc, DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldValueStyleEventArgs e)
        {
            // A checked row gets the selected back colour even when it is also focused. Only
            // unchecked focused rows get the focused colours, and only the name column gets the
            // focused fore colour.
            if (ShowCheckBoxColumn && _checkedList[m_gv.GetRow(e.RowHandle)])
            {
                e.Appearance.BackColor = _selectedBackColor;
            }
            else if (e.RowHandle == m_gv.FocusedRowHandle)
            {
                if (e.Column == m_colDisplayName)
                {
                    e.Appearance.ForeColor = _focusedForeColor;
                }
                e.Appearance.BackColor = _focusedBackColor;
            }
        }

        /// <summary>
        /// Binds a new collection; call it before any check-box handler runs, because it creates
        /// _checkedList.
        /// </summary>
        protected void InitList(XPBaseCollection coll)
        {
            // A null collection is rejected with ArgumentException before any control is touched.
            if (coll == null) throw new ArgumentException("Не указаны данные списка.");

            // Each call starts every item unchecked, discarding earlier check states.
            if (ShowCheckBoxColumn)
            {
                _checkedList = new System.Collections.Generic.Dictionary<object, bool>();
                foreach (object item in coll)
                    _checkedList[item] = false;
            }

            try
            {
                // BeginUpdate suspends repainting while field names, data source and sorting
                // change together; the finally block always ends it.
                m_gd.BeginUpdate();
                m_colDisplayName.FieldName = DisplayNameFieldName;
                m_colResponderName.FieldName = DisplayResponderName;
                m_colDisplayStateName.FieldName = DisplayStateNameFieldName;
                m_colDisplayStateDate.FieldName = DisplayStateDateFieldName;
                m_colRegionServer.FieldName = DisplayServerNameFieldName;

                // When comments are off, the field is also removed from the template card, so
                // cards lose that line. UpdateDisplayCommentsFieldName then returns early because
                // the column is hidden.
                if (DisplayComments)
                    _AddCommentsColumn(DisplayCommentsFieldName);
                else
                {
                    m_col_comments.Visible = false;
                    layoutViewCard1.Remove(layoutViewField_layoutViewColumn1_3);
                }

                // The data source must be set before SetSorting, which returns without sorting
                // unless the view's DataSource is an XPBaseCollection.
                m_gd.DataSource = coll;
                SetSorting(SortFieldName, SortingDirection.Descending);
                RefreshGridCaption();
            }
            finally
            {
                m_gd.EndUpdate();
                // Evaluated after EndUpdate so that GetFilteredData reads the bound rows.
                bool showCheckBxCol = ShowCheckBoxCol;
                m_colCheckBox.Visible = showCheckBxCol;
                m_chk_checkAll.Visible = showCheckBxCol;
                // The search box fills the rest of the panel. With check boxes shown, a 792-pixel
                // panel with 10-pixel padding and a 22-pixel check box gives a width of
                // 792-10-22=760 at x=10+22=32. Without check boxes it gives 792 at x=0.
                m_panel_search.Padding = showCheckBxCol ? new System.Windows.Forms.Padding(10, 0, 0, 0) : new System.Windows.Forms.Padding(0);
                m_edtSearch.Width = m_panel_search.Width - m_panel_search.Padding.Horizontal - (m_chk_checkAll.Visible ? m_chk_checkAll.Width : 0);
                m_edtSearch.Location = new System.Drawing.Point(m_panel_search.Padding.Left + (m_chk_checkAll.Visible ? m_chk_checkAll.Width : 0), m_edtSearch.Location.Y);
            }
        }

        /// <summary>
        /// Swaps the comments field in place; it does nothing when comments were turned off in
        /// InitList.
        /// </summary>
        public void UpdateDisplayCommentsFieldName(string value)
        {
            if (!m_col_comments.Visible) return;

            try
            {
                m_gd.BeginUpdate();
                m_col_comments.FieldName = value;
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// текущий объект документа
        /// </summary>
        internal string FocusedObjectGuid
        {
            // The focused row is cast to XPCustomObject, so a non-XPO row or no focus passes null
            // to GetObjectGuid.
            get { return GetObjectGuid(m_gv.GetFocusedRow() as XPCustomObject); }
        }

        /// <summary>
        /// текущая строка списка
        /// </summary>
        internal int FocusedRowHandle
        {
            get { return m_gv.FocusedRowHandle; }
            set
            {
                // Invalid handles are ignored, so focus stays where it was.
                if (m_gv.IsValidRowHandle(value))
                    m_gv.FocusedRowHandle = value;
            }
        }

        internal int FirstVisibleRowHandle
        {
            get
            {
                // Returns the handle of the first card on screen, or Int32.MinValue when no card
                // is visible; callers must treat that value as "none".
                LayoutViewInfo viewInfo = (LayoutViewInfo)m_gv.GetViewInfo();
                if (viewInfo.VisibleCards.Count > 0)
                    return viewInfo.VisibleCards[0].RowHandle;
                return Int32.MinValue;
            }

            set
            {
                // Scrolls so that the card with this handle is the first visible one; invalid
                // handles are ignored.
                if (!m_gv.IsValidRowHandle(value)) return;
                m_gv.VisibleRecordIndex = m_gv.GetVisibleIndex(value);
            }
        }

        /// <summary>
        /// Raised after a single check box is toggled and after "check all" changes the rows.
        /// </summary>
        public event System.EventHandler SelectionChanged;
        private void _OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised for every focus change the view reports, including those caused by refiltering.
        /// </summary>
        public event System.EventHandler FocusedRowChanged;
        private void _OnFocusedRowChanged()
        {
            FocusedRowChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised only for a double-click on the focused card outside the check-box column.
        /// </summary>
        public event System.EventHandler FocusedRowDoubleClick;
        private void _OnFocusedRowDoubleClick()
        {
            FocusedRowDoubleClick?.Invoke(this, EventArgs.Empty);
        }
        #endregion 

        /// <summary>
        /// установка фильтра
        /// </summary>
        internal void SetFilter(List<string> filter)
        {
            // Joins one formatted condition per item with " and ". For example, a format "[Name] =
            // '{0}'" with items a and b gives "[Name] = 'a' and [Name] = 'b'". An empty list
            // clears the filter. ApplyFilter writes the same ActiveFilterString, so whichever runs
            // last wins.
            try
            {
                m_gd.BeginUpdate();
                if (filter.Count > 0)
                {
                    StringBuilder sbFilter = new StringBuilder();
                    foreach (string item in filter)
                    {
                        if (sbFilter.Length > 0)
                            sbFilter.Append(" and ");
                        sbFilter.AppendFormat(FilterStringFormat, item);
                    }
                    m_gv.ActiveFilterString = sbFilter.ToString();
                }
                else
                    m_gv.ActiveFilterString = string.Empty;
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// установка параметров сортировки
        /// </summary>
        internal void SetSorting(string field, SortingDirection direction)
        {
            // Sorts the XPO collection itself rather than the view, and replaces any earlier sort
            // order. When the source is not an XPBaseCollection it returns early, but the finally
            // block still calls EndUpdate.
            try
            {
                m_gd.BeginUpdate();
                XPBaseCollection coll = m_gv.DataSource as XPBaseCollection;
                if (coll == null)
                    return;

                coll.Sorting = new SortingCollection()
                    {
                        new SortProperty(field, direction)
                    };
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        private void m_gv_CustomFieldValueStyle(Object sender,
            DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldValueStyleEventArgs e)
        {
            // Rows that are not XPCustomObject keep the default style.
            XPCustomObject doc = m_gv.GetRow(e.RowHandle) as XPCustomObject;
            if (doc == null) return;

            ApplyCustomFieldValueStyle(doc, e);
        }

        private void m_gv_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Up and Down without modifiers move focus one card; modified keys and other keys are
            // left to the view.
            if (e.Modifiers == System.Windows.Forms.Keys.None)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Down)
                    m_gv.MoveNext();
                else if (e.KeyCode == System.Windows.Forms.Keys.Up)
                    m_gv.MovePrev();
            }
        }

        private void m_gv_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // The image column is unbound, so the icon is fetched per row from GetObjectImage by
            // mapping the list-source index to a row handle.
            if ((e.Column == m_colImage) && e.IsGetData)
                e.Value = GetObjectImage(m_gv.GetRow(m_gv.GetRowHandle(e.ListSourceRowIndex)) as XPCustomObject);
            // The check-box column is also unbound; its value comes from _checkedList, keyed by
            // the row object.
            if (e.Column == m_colCheckBox)
                e.Value = _checkedList[e.Row];
        }

        #region ToolTip
        private void m_gv_RowCountChanged(object sender, EventArgs e)
        {
            // The visible row count changes after each filter, so the "found X of Y" caption and
            // the "check all" state are recomputed.
            RefreshGridCaption();
            _UpdateCheckAllState();
        }

        private void m_gv_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            _OnFocusedRowChanged();
        }

        private void m_gv_DoubleClick(object sender, EventArgs e)
        {
            // DoubleClick carries no position, so the hit test uses the current cursor position
            // converted to grid coordinates.
            var info = m_gv.CalcHitInfo(m_gd.PointToClient(System.Windows.Forms.Cursor.Position));
            if (info.InCard
                && info.RowHandle == m_gv.FocusedRowHandle
                && info.Column != m_colCheckBox)
            {
                _OnFocusedRowDoubleClick();
            }
        }
        #endregion

        #region OnLoad

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                // Turns off the grid's restore of selection and focused row; ApplyFilter restores
                // focus itself.
                m_gd.AllowRestoreSelectionAndFocusedRow = DevExpress.Utils.DefaultBoolean.False;
                _focusedBackColor = System.Drawing.Color.FromArgb(197, 220, 244);
                _focusedForeColor = System.Drawing.Color.DarkBlue;
                _selectedBackColor = System.Drawing.Color.FromArgb(247, 138, 9);
                // Under a skin, the view background takes the skin's control colour so empty space
                // matches the surrounding panels.
                if (DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveStyle == DevExpress.LookAndFeel.ActiveLookAndFeelStyle.Skin)
                {
                    DevExpress.Skins.Skin skin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
                    m_gv.Appearance.ViewBackground.BackColor = skin.Colors.GetColor(DevExpress.Skins.CommonColors.Control);
                }
                m_chk_checkAll.Checked = false;
                m_edtSearch.Properties.Buttons[0].Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.img_view_16;
                m_edtSearch.Properties.Buttons[1].Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.img_del_16;
                // Both search buttons are made square to fit the editor; a 20-pixel-high editor
                // gives 16-pixel buttons.
                m_edtSearch.Properties.Buttons[0].Width = m_edtSearch.Properties.Buttons[1].Width = m_edtSearch.Height - 4;
                // Hides the clear button while the search text is blank.
                _UpdateSearchBox();
            }
        }
        #endregion

        public void RefreshGridCaption()
        {
            // A null source leaves the caption unchanged, and a source that is not an
            // XPBaseCollection blanks it. Otherwise a filtered view shows, for example, "Caption
            // (найдено 3 из 10)", and an unfiltered one shows "Caption (10)". ListCaption throws
            // NotImplementedException unless overridden.
            if (m_gd.DataSource != null)
            {
                XPBaseCollection col = m_gd.DataSource as XPBaseCollection;
                if (col == null)
                {
                    m_group.Text = "";
                    return;
                }
                if (m_gv.RowCount < col.Count)
                    m_group.Text = string.Format("{0} (найдено {1:d} из {2:d})", ListCaption,
                        m_gv.RowCount, col.Count);
                else
                    m_group.Text = string.Format("{0} ({1:d})", ListCaption, col.Count);
            }
        }

        private void m_toolTip_GetActiveObjectInfo(object sender,
            DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips appear only over the name or icon field of a card in this view;
            // CreateObjectToolTipInfo returns null by default, which gives no tooltip.
            if (e.SelectedControl != m_gd)
                return;
            if (m_gd.GetViewAt(e.ControlMousePosition) != m_gv)
                return;

            LayoutViewHitInfo hi = m_gv.CalcHitInfo(e.ControlMousePosition);
            if (hi.InField)
            {
                if ((hi.Column == m_colDisplayName) || (hi.Column == m_colImage))
                    e.Info = CreateObjectToolTipInfo(m_gv.GetRow(hi.RowHandle) as XPCustomObject);
            }
        }

        /// <summary>
        /// Helper for subclass tooltips; it reads SuperTipImage, which throws
        /// NotImplementedException unless overridden.
        /// </summary>
        protected DevExpress.Utils.SuperToolTip CreateSuperTip(string title, string text)
        {
            DevExpress.Utils.SuperToolTip superToolTip = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.SuperToolTipSetupArgs args = new DevExpress.Utils.SuperToolTipSetupArgs();
            args.Title.Text = title;
            args.Contents.Image = SuperTipImage;
            args.Contents.Text = text;
            superToolTip.Setup(args);
            return superToolTip;
        }

        private void _AddCommentsColumn(string fieldName)
        {
            m_col_comments.FieldName = fieldName;
            m_col_comments.Visible = true;
        }

        private void m_gv_CustomColumnDisplayText(object sender,
            DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
            if (view != null)
                _CustomColumnDispayText(view, e);
        }

        /// <summary>
        /// Empty hook that subclasses override to change display text; it is called only when the
        /// sender is a ColumnView.
        /// </summary>
        protected virtual void _CustomColumnDispayText(DevExpress.XtraGrid.Views.Base.ColumnView view,
            DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        { }

        private void m_gv_CustomFieldCaptionStyle(Object sender,
            DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldCaptionStyleEventArgs e)
        {
            // The focused colour is applied before the subclass hook, so the hook can override it.
            if (e.RowHandle == m_gv.FocusedRowHandle)
                e.Appearance.BackColor = _focusedBackColor;

            LayoutView view = sender as LayoutView;
            if (view != null)
                _CustomFieldCaptionStyle(view, e);
        }

        protected virtual void _CustomFieldCaptionStyle(DevExpress.XtraGrid.Views.Layout.LayoutView view,
            DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldCaptionStyleEventArgs e)
        {}

        private void m_gv_Click(object sender, EventArgs e)
        {
            // Only mouse clicks carry a location; other clicks are ignored, so check boxes toggle
            // only with the mouse.
            System.Windows.Forms.MouseEventArgs mouseArgs = e as System.Windows.Forms.MouseEventArgs;
            if (mouseArgs == null) return;

            LayoutViewHitInfo hitInfo = m_gv.CalcHitInfo(mouseArgs.Location);
            if (hitInfo.Column == m_colCheckBox)
            {
                ChangeCheckState(hitInfo.RowHandle);
            }
        }

        /// <summary>
        /// Default lets every row be checked. This result gates toggling, "check all", the
        /// check-box editor and whether the column is shown.
        /// </summary>
        protected virtual bool ItemCanBeChecked(object item)
        {
            return true;
        }
     
        #region CheckBox
        /// <summary>
        /// Изменить значение checkBox.
        /// </summary>
        private void ChangeCheckState(int rowHandle)
        {
            object row = m_gv.GetRow(rowHandle);
            // Rows that cannot be checked stay unchanged and raise no event.
            if (!ItemCanBeChecked(row)) return;

            _checkedList[row] = !_checkedList[row];
            // Repaints the row so the new check and back colour show, then syncs "check all" and
            // notifies the host.
            m_gv.UpdateCurrentRow();
            _UpdateCheckAllState();
            _OnSelectionChanged();
        }

        #endregion

        #region Search


        private void m_edtSearch_TextChanged(object sender, EventArgs e)
        {
            // Text changes before InitList are ignored, because there are no rows to filter.
            if (m_gd.DataSource == null)
                return;
            
            ApplyFilter();
            _UpdateSearchBox();
        }

        private void m_edtSearch_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Button 1 is the clear button; clearing the text fires TextChanged, which reapplies
            // the filter. Button 0 has no action here.
            if (e.Button.Index == 1)
            {
                m_edtSearch.Text = string.Empty;
            }
        }

        private void _UpdateSearchBox()
        {
            m_edtSearch.Properties.Buttons[1].Visible = !string.IsNullOrWhiteSpace(m_edtSearch.Text);
        }

        protected void ApplyFilter()
        {
            // Remembers the data-source index of the focused object so that the same object can be
            // refocused after the filter changes its row handle.
            var idx = m_gv.GetDataSourceRowIndex(m_gv.FocusedRowHandle);
            string filter = NessesaryFilterPart;
            // The required part becomes part of a string.Format pattern, so any literal braces in
            // it must be doubled.
            string filterFormat = string.IsNullOrEmpty(filter)
                ? "(" + RowFilterFormatForSearch + ")"
                : "(" + RowFilterFormatForSearch + ") AND (" + filter + ")";
            if (!string.IsNullOrWhiteSpace(m_edtSearch.Text))
            {
                var parts = m_edtSearch.Text.Split(_delimiter, StringSplitOptions.RemoveEmptyEntries);
                // Each word gets its own copy of the pattern. With search format "[N] like {0}",
                // required part "[A]" and text "x y", the result is "([N] like X) AND ([A]) AND
                // ([N] like Y) AND ([A])", where X and Y are the words after
                // Utils.ToSqlMaskStringConstant.
                string resFilter = string.Join(" AND ", parts.Select(part => string.Format(filterFormat, Utils.ToSqlMaskStringConstant(part))));
                m_gv.ActiveFilterString = resFilter;
            }
            else
            {
                // Blank search text leaves only the required part, and an empty required part
                // clears the filter.
                m_gv.ActiveFilterString = filter;
            }

            m_gv.FocusedRowHandle = m_gv.GetRowHandle(idx);
        }

        /// <summary>
        /// Создать часть запроса - обязательную для данного списка.
        /// </summary>
        /// <returns></returns>
        protected virtual string NessesaryFilterPart 
        { 
            // Default adds no required condition.
            get { return ""; } 
        }

        /// <summary>
        /// Создать строку для фильтрации при поиске.
        /// </summary>
        /// <returns></returns>
        protected virtual string RowFilterFormatForSearch
        {
            // Default empty pattern; subclasses that use search must override it with a pattern
            // that contains {0}.
            get { return ""; }
        }

        #endregion

        private void m_gv_CustomRowCellEdit(object sender, LayoutViewCustomRowCellEditEventArgs e)
        {
            object row = m_gv.GetRow(e.RowHandle);
            // Only the check-box column gets a per-row editor; other columns keep their own.
            if (e.Column != m_colCheckBox) return;

            // Null or non-checkable rows get the read-only empty editor, so no box is drawn for
            // them.
            if (row == null || !ItemCanBeChecked(row))
            {
                e.RepositoryItem = _emptyEditor;
                return;
            }

            e.RepositoryItem = m_rep_check;
        }

        /// <summary>
        /// Обновление состояния флага Выделить все.
        /// </summary>
        private void _UpdateCheckAllState()
        {
            // Every return path clears the guard again; leaving it set would make the "check all"
            // box ignore the user.
            _preventCheckAllChanging = true;

            if (!ShowCheckBoxColumn || !(m_gd.DataSource is XPBaseCollection))
            {
                m_chk_checkAll.Checked = false;
                _preventCheckAllChanging = false;
                return;
            }

            // The box is checked only when no visible checkable row is unchecked. When no visible
            // row is checkable, Any returns false and the box ends up checked.
            if (GetFilteredData().Where(item => ItemCanBeChecked(item)).Any(item => _checkedList[item] == false))
            {
                m_chk_checkAll.Checked = false;
                _preventCheckAllChanging = false;
                return;
            }

            m_chk_checkAll.Checked = true;
            _preventCheckAllChanging = false;
        }

        public List<object> GetFilteredData()
        {
            List<object> filteredData = new List<object>();
            // DataRowCount counts only rows that pass the filter; mapping visible indexes to
            // handles returns the rows in display order.
            for (int i = 0; i < m_gv.DataRowCount; i++)
            {
                int rowHandle = m_gv.GetVisibleRowHandle(i);
                filteredData.Add(m_gv.GetRow(rowHandle));
            }
            return filteredData;
        }

        private void m_chk_checkAll_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores changes made by _UpdateCheckAllState.
            if (_preventCheckAllChanging) return;

            m_gd.BeginUpdate();
            m_gv.BeginDataUpdate();
            // When the source is not an XPBaseCollection, both updates are ended before returning
            // so the grid is not left suspended.
            if (!(m_gd.DataSource is XPBaseCollection))
            {
                m_gv.EndDataUpdate();
                m_gd.EndUpdate();
                return;
            }

            // Only visible, checkable rows take the new state; rows hidden by the search keep
            // their earlier checks.
            foreach (var item in GetFilteredData().Where(item => ItemCanBeChecked(item)))
            {
                _checkedList[item] = m_chk_checkAll.Checked;
            }

            m_gv.LayoutChanged();
            _OnSelectionChanged();
            // Re-reads the real state, so the box can flip back, for example when no visible row
            // was checkable.
            _UpdateCheckAllState();
            Invalidate();
            m_gv.EndDataUpdate();
            m_gd.EndUpdate();
        }

    }
}
