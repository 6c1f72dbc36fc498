/*
 * Shows users in a DevExpress layout-view grid with a checkbox column that has no stored value:
 * its state is worked out from a separate collection of selected users. Init binds the user
 * collection, maps columns to User properties, sorts by name and applies the base filter.
 * SetFilter builds a criteria string for the grid's own filter, and each row-count change
 * refreshes the group caption. Checkbox reads and writes go through m_gv_CustomUnboundColumnData,
 * which adds users to or removes them from _selectedUsers and raises the change events. SetFilter
 * reads _options, which Init sets, so Init must run first.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout.Events;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    using DRAMEVAN.Reporting.Client.DataSource;
    using global::DevExpress.Xpo;
    using global::DevExpress.XtraEditors;
    using global::DevExpress.XtraEditors.Repository;
    using global::DevExpress.XtraGrid.Columns;
    using global::DevExpress.XtraGrid.Views.Base;
    using global::DevExpress.XtraGrid.Views.Layout.Events;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal partial class UserList : XtraUserControl
    {
        #region Свойства и поля


        /// <summary>
        /// Коллекция выбранных пользователей.
        /// </summary>
        private XPCollection<User> _selectedUsers = null;

        /// <summary>
        /// Параметры работы с компонентом.
        /// </summary>
        private UserListOptions _options;

        #endregion

        #region Методы

        public UserList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// selectedUsers may be null. In that case every row shows unchecked and checkbox edits
        /// change no collection.
        /// </summary>
        public void Init(XPCollection<User> allUsers, XPCollection<User> selectedUsers, UserListOptions options)
        {
            if (allUsers == null)
            {
                throw new ArgumentException("Не указаны данные списка.");
            }

            _options = options;
            _selectedUsers = selectedUsers;

            this.m_gd.Enabled = _options.Enabled;
            this.m_gv.OptionsBehavior.ReadOnly = options.ReadOnly;

            try
            {
                // Batches the column remapping, data source swap, sorting and filtering into one
                // update. The BeginUpdate calls inside SetSorting and SetFilter run within this
                // outer update.
                this.m_gd.BeginUpdate();

                // Replaces the field names set in the designer with the User property names, so
                // the columns bind to those properties.
                this.m_colDisplayName.FieldName = "Name";
                this.m_colDisplayParticipant.FieldName = "ParticipantName";
                this.m_colDisplayTitle.FieldName = "Title";
                this.m_colUserCode.FieldName = "Code";

                // This filter sits on the collection itself, not on the grid. So col.Count in
                // RefreshGridCaption counts only users that pass it, and SetFilter's criteria
                // narrow that set further.
                allUsers.Filter = new BinaryOperator("Status", "ACTI", BinaryOperatorType.Equal);

                this.m_gd.DataSource = allUsers;

                SetSorting("Name", DevExpress.Xpo.DB.SortingDirection.Ascending);
                // With empty lists and no checked-always flag, the only remaining condition
                // excludes the server user.
                SetFilter(new List<string>(), new List<string>(), false);
                RefreshGridCaption();
            }
            finally
            {
                this.m_gd.EndUpdate();
            }

        }

        /// <summary>
        /// Replaces any existing sort with this single property. It does nothing when the grid's
        /// data source is not an XPBaseCollection.
        /// </summary>
        internal void SetSorting(string field, global::DevExpress.Xpo.DB.SortingDirection direction)
        {
            try
            {
                this.m_gd.BeginUpdate();
                XPBaseCollection dataControllerData = m_gv.DataSource as XPBaseCollection;

                if (dataControllerData == null)
                {
                    return;
                }

                SortingCollection sortObjects = new SortingCollection();

                sortObjects.Add(new SortProperty(field, direction));
                dataControllerData.Sorting = sortObjects;
            }
            finally
            {
                this.m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// Экранирует кавычки в значении для строки фильтра.
        /// </summary>
        private static string EscapeCriteriaValue(string value)
        {
            // Doubles single quotes so the value stays inside its quoted literal: O'Neil becomes
            // O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Name and participant terms are joined with "and". Example: user ["iv"], participant
        /// ["ab"], showCheckedAlways true and server code S give ((Name like '%iv%') and
        /// (ParticipantName like '%ab%') or UserSelected = True) and Code &lt;&gt; 'S'. Because
        /// "and" binds tighter than "or", checked users stay visible whatever the text terms say.
        /// </summary>
        internal void SetFilter(List<string> filterUser, List<string> filterParticipant, bool showCheckedAlways)
        {
            try
            {
                this.m_gd.BeginUpdate();
                StringBuilder s = new StringBuilder();

                if (filterUser.Count > 0)
                {
                    foreach (var item in filterUser)
                    {
                        if (s.Length > 0)
                        {
                            s.Append(" and ");
                        }

                        s.AppendFormat("(Name like '%{0}%')", EscapeCriteriaValue(item));
                    }
                }

                if (filterParticipant.Count > 0)
                {
                    foreach (var item in filterParticipant)
                    {
                        if (s.Length > 0)
                        {
                            s.Append(" and ");
                        }

                        s.AppendFormat("(ParticipantName like '%{0}%')", EscapeCriteriaValue(item));
                    }
                }

                if (showCheckedAlways)
                {
                    if (s.Length > 0)
                    {
                        s.Append(" or ");
                    }

                    // A bool formats as True here, which the criteria parser reads as a boolean
                    // literal.
                    s.AppendFormat("UserSelected = {0}", showCheckedAlways);

                }

                //Нельзя отобразить пользователя-сервер
                if (s.Length > 0)
                {
                    // Wrapping everything so far in parentheses makes the server-user exclusion
                    // apply to the "or" branch as well.
                    s.Insert(0, "(").Append(") and ");
                }

                s.AppendFormat("Code <> '{0}'", EscapeCriteriaValue(Convert.ToString(_options.ServerUserCode)));

                // The grid applies this filter to its rows, so m_gv.RowCount can fall below the
                // collection's Count. That difference drives the caption.
                this.m_gv.ActiveFilterString = s.ToString();
            }
            finally
            {
                this.m_gd.EndUpdate();
            }


        }

        public void SetSelected(global::DevExpress.Xpo.XPCollection<global::DRAMEVAN.Reporting.Client.DataSource.User> selectedUsers)
        {
            _selectedUsers = selectedUsers;
            // RefreshData makes the grid request the unbound column values again, so the
            // checkboxes match the new collection.
            this.m_gv.RefreshData();
        }

        /// <summary>
        /// If 3 of 10 users pass the grid filter, the caption reads "Список пользователей (найдено
        /// 3 из 10)". If all rows are visible, it shows only the count. It throws if the data
        /// source is not an XPCollection&lt;User&gt;.
        /// </summary>
        public void RefreshGridCaption()
        {
            if (this.m_gd.DataSource != null)
            {
                XPCollection<User> col = m_gd.DataSource as XPCollection<User>;
                if (col == null)
                {
                    throw new NullReferenceException("Список пользователей не задан");
                }

                if (this.m_gv.RowCount < col.Count)
                {
                    m_group.Text = string.Format("{0} (найдено {1:d} из {2:d})", "Список пользователей", m_gv.RowCount, col.Count);
                    return;
                }

                this.m_group.Text = string.Format("{0} ({1:d})", "Список пользователей", col.Count);
            }
        }
        #endregion

        #region События
        public event EventHandler UserReceiversStateChanged = null;
        /// <summary>
        /// Raised only when an add or remove actually changed _selectedUsers.
        /// </summary>
        private void _OnUserReceiversStateChanged()
        {
            if (UserReceiversStateChanged != null)
            {
                UserReceiversStateChanged(this, EventArgs.Empty);
            }
        }

        private void m_gv_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // On a read, a row is checked when its Guid is found in _selectedUsers. If the row is
            // not a User, Value is left unset.
            if (e.Column.FieldName.Equals("UserSelected") && e.IsGetData)
            {
                User user = e.Row as User;

                if (user != null)
                {
                    //Если пользователь найден в списке выбранных
                    if (_selectedUsers != null && _selectedUsers.Lookup(user.Guid) != null)
                    {
                        e.Value = true;
                        return;
                    }
                    else
                    {
                        e.Value = false;
                        return;
                    }
                }
            }
            else if (e.Column.FieldName.Equals("UserSelected") && e.IsSetData)
            {
                if ((bool)e.Value)
                {
                    // For set requests the handler resolves the row through the list-source index,
                    // which GetRowHandle turns into a grid row handle.
                    User user = m_gv.GetRow(m_gv.GetRowHandle(e.ListSourceRowIndex)) as User;
                    // Skipping users already present avoids adding the same user twice and raising
                    // a change event when nothing changed.
                    if (user != null && _selectedUsers != null && _selectedUsers.Lookup(user.Guid) == null)
                    {
                        _selectedUsers.Add(user);
                        _OnUserReceiversStateChanged();
                    }
                }
                else
                {
                    User user = m_gv.GetRow(m_gv.GetRowHandle(e.ListSourceRowIndex)) as User;
                    if (user != null && _selectedUsers != null)
                    {
                        // Removes the instance held by _selectedUsers, found by Guid, because it
                        // may be a different object from the grid row.
                        User existUserLocal = _selectedUsers.Lookup(user.Guid);
                        if (existUserLocal != null)
                        {
                            _selectedUsers.Remove(existUserLocal);
                            _OnUserReceiversStateChanged();
                        }
                    }
                }
            }
        }

        private void m_gv_RowCountChanged(object sender, EventArgs e)
        {
            // Row count changes whenever filtering changes, so the "found N of M" caption stays
            // current.
            RefreshGridCaption();
        }

        public delegate void UserSelectedStateChangedEventHandler(object sender, UserSelectedStateChangedEventArgs e);
        public event UserSelectedStateChangedEventHandler UserSelectedStateChanged = null;

        private void m_gv_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // This event carries the row's new checkbox value to subscribers. It is raised from
            // the grid's value-changed notification, not from the add or remove, so it does not
            // depend on _selectedUsers having actually changed.
            if (e.Column.FieldName == "UserSelected")
            {
                User row = m_gv.GetRow(e.RowHandle) as User;
                if(row == null)
                {
                    return;
                }
                
                UserSelectedStateChanged?.Invoke(this, new UserSelectedStateChangedEventArgs(row, (bool)e.Value));
            }
        }

        #endregion
    }
}
