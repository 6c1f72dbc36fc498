/*
 * Displays Response objects in a layout grid on top of BaseObjectDocList, supplying the field
 * names, filter formats, icons and row colours that the base class asks for through its overrides.
 * Init must run first. It reads the user-view setting to choose the display-name field, renames
 * some responders to "Я", and then passes the collection to InitList. Later, SetFilter narrows
 * that same bound collection by state and date. The styling and check-box overrides read each
 * Response's State to pick colours and to decide which rows may be checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public class ResponseDocList : BaseObjectDocList
    {
        /// <summary>
        /// Stays false until Init passes true; it is the only value ShowCheckBoxColumn returns, so
        /// it controls both check-box behaviour and the selected-row colour branch in
        /// ApplyCustomFieldValueStyle.
        /// </summary>
        bool _showCheckBoxColumn = false;
        /// <summary>
        /// Defaults to true but is overwritten on every Init call from the global
        /// ShowResponsesFromAll setting, inverted.
        /// </summary>
        private bool _showResponder = true;

        #region Filter
        /// <summary>
        /// The {0} placeholder sits between % wildcards, so the typed text matches anywhere inside
        /// DisplayName.
        /// </summary>
        private const string MyFilterStringFormat = "(DisplayName like '%{0}%')";

        protected override string ListCaption
        {
            get { return "Список ответов по запросу"; }
        }

        protected override string FilterStringFormat
        {
            get { return MyFilterStringFormat; }
        }

        /// <summary>
        /// Picks the field from _showResponder, so its value depends on the last Init call;
        /// RowFilterFormatForSearch reuses it, which keeps search and display on the same field.
        /// </summary>
        protected override string DisplayNameFieldName
        {
            get
            {
                return _showResponder
                       ? "MainFileNamesWithResponder"
                       : "MainFileNames";
            }
        }

        protected override bool ShowCheckBoxColumn
        {
            get { return _showCheckBoxColumn; }
        }


        protected override string DisplayStateNameFieldName
        {
            get
            {
                return "DisplayStateName";
            }
        }

        protected override string DisplayStateDateFieldName
        {
            get
            {
                return "StateDate";
            }
        }

        protected override string SortFieldName
        {
            get { return "StateDatePersistent"; }
        }
        #endregion //Filter

        /// <summary>
        /// Both flags are assigned before InitList runs, so any read of ShowCheckBoxColumn or
        /// DisplayNameFieldName made during InitList already sees the new values.
        /// </summary>
        internal void Init(XPCollection<Response> docs, bool showCheckBoxColumn = false)
        {
            _showCheckBoxColumn = showCheckBoxColumn;
            _showResponder = !AppSettings.Global.UserView.ShowResponsesFromAll;

            // A response is relabelled when its responder guid is empty or equals the all-zero
            // GUID text, when its responder login is empty, or when that login matches the server
            // manager's login. This changes ResponderName on the objects themselves, not only on
            // screen.
            foreach (var response
                in docs.Where(
                    response => string.IsNullOrEmpty(response.ResponderGuid)
                                || response.ResponderGuid == "00000000-0000-0000-0000-000000000000"
                                || string.IsNullOrEmpty(response.ResponderLogin)
                                || response.ResponderLogin == MainForm.Global.ServerManager.Login))
                response.ResponderName = "Я";

            InitList(docs);
        }

        private static readonly System.Drawing.Color ApprovedColor = System.Drawing.Color.FromArgb(0xD9, 0xF6, 0xD9);
        private static readonly System.Drawing.Color ErrorsColor = System.Drawing.Color.FromArgb(0xF6, 0xDC, 0xDC);

        /// <summary>
        /// Returns null for anything that is not a Response. The default branch means an unlisted
        /// state still gets the star image; it shares that image with ADDD, INCM, NSNT and SIGN.
        /// </summary>
        protected override System.Drawing.Image GetObjectImage(XPCustomObject obj)
        {
            Response response = obj as Response;
            if (response == null)
                return null;
            switch (response.State)
            {
                case "ADDD":
                    return Properties.Resources.symbol_star_20_75_col;
                case "INCM":
                case "NSNT":
                case "SIGN":
                    return Properties.Resources.symbol_star_20_75_col;
                case "WSGN":
                    return Properties.Resources.symbol_exclamation_20_75_col;
                case "SENT":
                case "RECV":
                case "PROC":
                case "PRDN":
                    return Properties.Resources.symbol_ok_20_75_col;
                case "APPR":
                    return Properties.Resources.symbol_ok_20_75_col;
                case "ERRS":
                case "RJCT":
                    return Properties.Resources.symbol_exclamation_20_75_col;
                default:
                    return Properties.Resources.symbol_star_20_75_col;
            }
        }

        /// <summary>
        /// Colour precedence works in three steps. First, in check-box mode a selected row gets
        /// _selectedBackColor and stops there. Next, the focused row gets a stronger tint for APPR
        /// or ERRS/RJCT, or _focusedBackColor otherwise. Finally, other rows get the lighter static
        /// tint, and states other than those three leave the appearance unchanged.
        /// </summary>
        protected override void ApplyCustomFieldValueStyle(XPCustomObject doc, LayoutViewFieldValueStyleEventArgs e)
        {
            Response response = doc as Response;
            if (response == null)
            {
                base.ApplyCustomFieldValueStyle(doc, e);
                return;
            }
            if (ShowCheckBoxColumn)
            {
                object row1 = m_gv.GetRow(e.RowHandle);
                if (IsRowSelected(row1))
                {
                    e.Appearance.BackColor = _selectedBackColor;
                    return;
                }
            }
            if (e.RowHandle == m_gv.FocusedRowHandle)
            {
                System.Drawing.Color titleColor = _focusedBackColor;
                switch (response.State)
                {
                    case "APPR":
                        titleColor = System.Drawing.Color.FromArgb(0xA3, 0xE8, 0xA3);
                        break;
                    case "ERRS":
                    case "RJCT":
                        titleColor = System.Drawing.Color.FromArgb(0xF0, 0xA9, 0xA9);
                        break;
                }
                e.Appearance.BackColor = titleColor;
                // The focused colour is also copied onto the column's editor appearance when an
                // editor is set, so the cell editor shows the same background.
                if (e.Column.ColumnEdit != null)
                {
                    e.Column.ColumnEdit.Appearance.BackColor = titleColor;
                }
            }
            else
            {
                switch (response.State)
                {
                    case "APPR":
                        e.Appearance.BackColor = ApprovedColor;
                        break;
                    case "ERRS":
                    case "RJCT":
                        e.Appearance.BackColor = ErrorsColor;
                        break;
                }
            }
        }



        protected override string GetObjectGuid(XPCustomObject obj)
        {
            Response response = obj as Response;
            if (response == null)
                return null;
            return response.Guid;
        }

        public Response GetCurrentFocusedResponse()
        {
            return m_gv.GetFocusedRow() as Response;
        }

        /// <summary>
        /// Returns null when the bound data source is not an XPBaseCollection.
        /// </summary>
        public XPBaseCollection CurrentItems
        {
            get
            {
                return m_gv.DataSource as XPBaseCollection;
            }
        }

        /// <summary>
        /// Builds a left-nested OR chain. For example, ["A","B","C"] becomes ((State = A OR State =
        /// B) OR State = C), and a single state gives just State = A. A null or empty list throws
        /// ArgumentException.
        /// </summary>
        private CriteriaOperator _GetStateFilter(List<string> states)
        {
            if (states == null || states.Count == 0)
                throw new ArgumentException("Не указано ни одного состояния для фильтра");
            CriteriaOperator stateFilter;
            if (states.Count == 1)
            {
                stateFilter = new BinaryOperator("State", states[0], BinaryOperatorType.Equal);
            }
            else
            {
                stateFilter = new BinaryOperator("State", states[0], BinaryOperatorType.Equal);
                for (int i = 1; i < states.Count; i++)
                {
                    var filter = new BinaryOperator("State", states[i], BinaryOperatorType.Equal);
                    stateFilter = new GroupOperator(GroupOperatorType.Or, stateFilter, filter);
                }
            }
            return stateFilter;
        }

        /// <summary>
        /// Each space-separated word becomes an OR of five Like checks on StateHtmlName,
        /// ResponderName, StateDate, Comments and FileNameList, and the words are then OR-ed
        /// together. For example, "abc def" matches a row containing either word in any of those
        /// fields. Blank or whitespace-only input yields null.
        /// </summary>
        private CriteriaOperator _GetCommonTextFilter(string textFilter)
        {
            var filters = textFilter.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var commonTextFilters = new List<CriteriaOperator>();
            foreach (var strFilter in filters)
            {
                var filterStr = "%" + strFilter + "%";
                var rightFilter = new FunctionOperator("Like", new OperandProperty("StateHtmlName"), new OperandValue(filterStr));
                var rightFilter2 = new FunctionOperator("Like", new OperandProperty("ResponderName"), new OperandValue(filterStr));
                var rightFilter3 = new FunctionOperator("Like", new OperandProperty("StateDate"), new OperandValue(filterStr));
                var rightFilter4 = new FunctionOperator("Like", new OperandProperty("Comments"), new OperandValue(filterStr));
                var rightFilter5 = new FunctionOperator("Like", new OperandProperty("FileNameList"), new OperandValue(filterStr));
                commonTextFilters.Add(new GroupOperator(GroupOperatorType.Or, rightFilter, rightFilter2, rightFilter3, rightFilter4, rightFilter5));
            }
            if (!commonTextFilters.Any())
                return null;
            else
                return new GroupOperator(GroupOperatorType.Or, commonTextFilters);
        }

        /// <summary>
        /// Both bounds are inclusive, so a StateDate equal to start or end passes.
        /// </summary>
        private CriteriaOperator _GetDateIntervalFilter(DateTime start, DateTime end)
        {
            var leftFilter = new BinaryOperator("StateDate", start, BinaryOperatorType.GreaterOrEqual);
            var rightFilter = new BinaryOperator("StateDate", end, BinaryOperatorType.LessOrEqual);
            return new GroupOperator(GroupOperatorType.And, leftFilter, rightFilter);
        }

        /// <summary>
        /// Replaces the Filter of the bound collection itself and returns that same object, or null
        /// when nothing suitable is bound. For example, ["SIGN"] with a date range gives State =
        /// SIGN AND (StateDate &gt;= start AND StateDate &lt;= end). The finally block calls
        /// EndUpdate on both the null return and an exception from _GetStateFilter.
        /// </summary>
        internal XPBaseCollection SetFilter(List<string> states, DateTime startDate, DateTime endDate)
        {
            try
            {
                m_gd.BeginUpdate();

                var result = m_gv.DataSource as XPBaseCollection;

                if (result == null)
                    return null;

                var stateFilter = _GetStateFilter(states);;
                var dateFilter = _GetDateIntervalFilter(startDate, endDate);
                // Объединяем фильтры
                var filter = new GroupOperator(GroupOperatorType.And, stateFilter, dateFilter);
                result.Filter = filter;

                return result;
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// With _showResponder true the format becomes "(MainFileNamesWithResponder like '{0}' OR
        /// DisplayStateName LIKE '{0}' OR StateDate LIKE '{0}' OR ResponderName LIKE '{0}')".
        /// Unlike MyFilterStringFormat it adds no % around {0}.
        /// </summary>
        protected override string RowFilterFormatForSearch
        {
            get
            {
                return "(" + DisplayNameFieldName + " like '{0}'"
                       + " OR " + DisplayStateNameFieldName + " LIKE '{0}'"
                       + " OR " + DisplayStateDateFieldName + " LIKE '{0}'"
                       + " OR ResponderName LIKE '{0}'"
                       + ")";
            }
        }

        #region Selectable

        /// <summary>
        /// Only a Response in state SIGN can be checked, and only while its Request's RequestStatus
        /// is not CNCL; anything else, including non-Response items, returns false.
        /// </summary>
        protected override bool ItemCanBeChecked(object item)
        {
            Response response = item as Response;
            if (response == null)
                return false;
            if (response.Request.RequestStatus == "CNCL")
                return false;
            return response.State == "SIGN";
        }
        #endregion


        public ResponseDocList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, not from a finalizer,
        /// before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ResponseDocList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ResponseDocList";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
