/*
 * Lists a request's responses, lets the user narrow them by state set and date period, and offers
 * buttons to create a response, a response set, or open the request's file repository. Init must
 * run first: it binds a copy of the request's responses to the list, reapplies the remembered
 * state set with an open period, and sets button states. Both the combo box and SetFilter filter
 * through _ApplyFilter, which also stores the filter for the page in
 * PageHelper.AllPagesFilterParams. The panel opens nothing itself; it reports double-clicks,
 * button presses, filter changes and selection changes through events for its host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Панель ответов на запрос: список ответов с отбором по набору состояний ("Все", "Для отправки" и
    /// т.д.) и кнопки создания ответа, набора ответов и перехода в репозиторий файлов запроса. Отбор
    /// запоминается для страницы, переданной в Init (PageHelper.AllPagesFilterParams).
    /// </summary>
    internal class ResponsesPanel : XtraUserControl
    {
        #region Наборы отбора

        /// <summary>
        /// Все ответы.
        /// </summary>
        internal const string AllFilterSet = "ALLA";

        /// <summary>
        /// Набор отбора: код, название и состояния ответов, которые в него входят.
        /// </summary>
        private class FilterSetItem
        {
            internal readonly string Key;
            internal readonly string Caption;
            internal readonly List<string> States;

            internal FilterSetItem(string key, string caption, params string[] states)
            {
                Key = key;
                Caption = caption;
                // The params array is copied into a new list, so the set keeps its own state
                // codes.
                States = new List<string>(states);
            }

            public override string ToString()
            {
                return Caption;
            }
        }

        /// <summary>
        /// Order matters: the constructor selects index 0, so "ALLA" is the default, and SetFilter
        /// takes the first set that matches.
        /// </summary>
        private static readonly FilterSetItem[] _filterSets =
        {
            new FilterSetItem(AllFilterSet, "Все ответы", AllFilterSet),
            // Ответы, файлы которых еще на клиенте: их можно подписать и отправить.
            new FilterSetItem("FSND", "Для отправки", "ADDD", "INCM", "NSNT", "SIGN"),
            new FilterSetItem("SNTD", "Отправленные", "SENT", "WSGN", "RECV", "PROC", "PRDN", "CRDN", "RWRK"),
            new FilterSetItem("APPR", "Принятые", "APPR", "ARCH"),
            new FilterSetItem("RJCT", "Отклоненные", "ERRS", "RJCT")
        };

        #endregion

        #region Поля

        private NavigationItem _navItem;
        private Request _request;
        private bool _allowNew;
        private bool _isChildrenResponces;
        /// <summary>
        /// While true, SelectedIndexChanged on the combo box is ignored, so code can change the
        /// selection without refiltering or raising events.
        /// </summary>
        private bool _preventFilterSetChanging;
        private string _currentFilterSet = AllFilterSet;

        #endregion

        public ResponsesPanel()
        {
            InitializeComponent();

            // Without the guard, selecting index 0 would run the handler before Init, filtering an
            // unbound list and raising FilterSet and SelectionChanged.
            _preventFilterSetChanging = true;
            m_cmbFilterSet.Properties.Items.AddRange(_filterSets);
            m_cmbFilterSet.SelectedIndex = 0;
            _preventFilterSetChanging = false;
        }

        #region Свойства

        /// <summary>
        /// Панель показывает ответы дочерних участников: они только просматриваются, новые ответы и
        /// репозиторий недоступны.
        /// </summary>
        [DefaultValue(false)]
        public bool IsChildrenResponces
        {
            get { return _isChildrenResponces; }
            set
            {
                _isChildrenResponces = value;
                // May run before Init; _UpdateButtons copes because canAdd is false while _request
                // is null.
                _UpdateButtons();
            }
        }

        /// <summary>
        /// Код текущего набора отбора ("ALLA" - все ответы).
        /// </summary>
        internal string CurrentFilterSet
        {
            get { return _currentFilterSet; }
        }

        /// <summary>
        /// Ответы, видимые сейчас в списке (после отбора), в порядке списка.
        /// </summary>
        internal List<Response> CurrentItems
        {
            // Built anew from the list's filtered data on each read, so it reflects whatever
            // filter is applied at that moment.
            get { return m_list.GetFilteredData().OfType<Response>().ToList(); }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Показать ответы запроса request. navItem - страница, для которой запоминается отбор; allowNew -
        /// можно ли создавать ответы; showCheckBoxColumn - выбор нескольких ответов флажками.
        /// </summary>
        internal void Init(NavigationItem navItem, Request request, bool allowNew, bool showCheckBoxColumn)
        {
            if (request == null)
                throw new ArgumentException("Не указан запрос для отображения списка ответов.");

            _navItem = navItem;
            _request = request;
            _allowNew = allowNew;

            // Копия коллекции: отбор списка не должен менять коллекцию ответов самого запроса.
            m_list.Init(new XPCollection<Response>(request.Responses), showCheckBoxColumn);

            // Uses the remembered key, so calling Init again keeps the set the user chose last,
            // but any date period is dropped.
            var item = _filterSets.First(f => f.Key == _currentFilterSet);
            _ApplyFilter(item.States, DateTime.MinValue, DateTime.MaxValue);
            _UpdateButtons();
        }

        /// <summary>
        /// Отобрать ответы в состояниях states ("ALLA" - в любом состоянии) с датой состояния в
        /// [start; end]. Отбор запоминается для страницы; если состояния совпадают с одним из наборов,
        /// он становится текущим.
        /// </summary>
        internal void SetFilter(List<string> states, DateTime start, DateTime end)
        {
            if (states == null || states.Count == 0)
                states = new List<string> { AllFilterSet };

            // A set matches when it has as many states as the argument and none of its states is
            // missing from it, so order does not matter: {"ARCH","APPR"} selects "Принятые". A
            // list with a repeated state, such as {"APPR","APPR"}, has the right count but lacks
            // "ARCH", so nothing matches.
            var item = _filterSets.FirstOrDefault(f => f.States.Count == states.Count && !f.States.Except(states).Any());
            if (item != null)
            {
                _preventFilterSetChanging = true;
                m_cmbFilterSet.SelectedItem = item;
                _preventFilterSetChanging = false;
            }
            // With no match the combo box keeps its old selection while the current set key
            // becomes empty.
            _currentFilterSet = item != null ? item.Key : string.Empty;

            _ApplyFilter(states, start, end);
            // Only FilterSet is raised here; unlike a combo box change, SelectionChanged is not.
            _OnFilterSet();
        }

        /// <summary>
        /// Ответы, отмеченные флажками, а если отмеченных нет - ответ в фокусе.
        /// </summary>
        internal List<Response> GetSelectedRows()
        {
            return m_list.GetSelectedRows().OfType<Response>().ToList();
        }

        private void _ApplyFilter(List<string> states, DateTime start, DateTime end)
        {
            // One "ALLA" anywhere in the list overrides the other codes: every state passes and
            // only the period is filtered.
            if (states.Contains(AllFilterSet))
            {
                // Для всех состояний отбирается только период, а без границ периода отбора нет.
                var collection = m_list.CurrentItems;
                if (collection != null)
                {
                    // MinValue and MaxValue together mean "no period" and clear any earlier
                    // filter. Otherwise StateDate must lie in [start; end], both ends included; if
                    // only one bound is given, the other sentinel still goes into the criteria.
                    collection.Filter = (start == DateTime.MinValue && end == DateTime.MaxValue)
                        ? null
                        : new GroupOperator(GroupOperatorType.And,
                                            new BinaryOperator("StateDate", start, BinaryOperatorType.GreaterOrEqual),
                                            new BinaryOperator("StateDate", end, BinaryOperatorType.LessOrEqual));
                }
            }
            else
            {
                m_list.SetFilter(states, start, end);
            }

            if (_navItem != null)
            {
                // Replaces the page's stored parameters outright. States are copied, so later
                // changes to the caller's list do not alter what is stored.
                PageHelper.AllPagesFilterParams[_navItem] = new Dictionary<string, PageFilterParam>
                {
                    { "states", new PageFilterParam(new List<string>(states)) },
                    { "start", new PageFilterParam(start) },
                    { "end", new PageFilterParam(end) }
                };
            }
        }

        private void _UpdateButtons()
        {
            // Each && below is false while _request is null, so the _request member reads that
            // follow it are never reached before Init.
            bool canAdd = _request != null && _allowNew && !_isChildrenResponces;

            // In the child-responses view the creation buttons are hidden, not just disabled.
            m_btnNewResponse.Visible = !_isChildrenResponces;
            // Запрос с единственным ответом не допускает второго ответа.
            m_btnNewResponse.Enabled = canAdd && !(_request.SingleResponseExpected && _request.Responses.Count > 0);

            // Набор ответов - по одному файлу на ответ, поэтому нужен запрос с одним шаблоном.
            m_btnNewMultipleResponse.Visible = !_isChildrenResponces;
            m_btnNewMultipleResponse.Enabled = canAdd && !_request.SingleResponseExpected
                                               && _request.Templates != null && _request.Templates.Count == 1;

            // The repository button is shown only when local files are in use and the panel is not
            // showing child responses. It is enabled when the request has at least one template.
            m_btnLocalBuffer.Visible = !_isChildrenResponces && ViewCustomizationSettings.IsLocalFilesUsing();
            m_btnLocalBuffer.Enabled = _request != null && _request.Templates != null && _request.Templates.Count > 0;
        }

        #endregion

        #region События

        internal delegate void ResponseClickEventHandler(object sender, ResponseClickEventArgs e);

        internal delegate void LocalBufferClickEventHandler(object sender, LocalBufferClickEventArgs e);

        internal delegate void FilterSetEventHandler(object sender, FilterSetEventArgs e);

        /// <summary>
        /// Выбран ответ или нажата кнопка создания ответа (набора ответов).
        /// </summary>
        internal event ResponseClickEventHandler ResponseClick;

        /// <summary>
        /// Нажата кнопка перехода в репозиторий файлов запроса.
        /// </summary>
        internal event LocalBufferClickEventHandler LocalBufferClick;

        /// <summary>
        /// Сменился набор отбора.
        /// </summary>
        internal event FilterSetEventHandler FilterSet;

        /// <summary>
        /// Изменились отмеченные ответы или ответ в фокусе.
        /// </summary>
        public event EventHandler SelectionChanged;

        private void _OnResponseClick(ResponseButtonDataType type, Response response)
        {
            // Response is null for the two creation buttons; only a double-click passes an actual
            // response.
            ResponseClick?.Invoke(this, new ResponseClickEventArgs(new ResponseButtonData(type, response)));
        }

        private void _OnFilterSet()
        {
            // Called after the filter is applied, so CurrentItems already holds the rows of the
            // new set.
            FilterSet?.Invoke(this, new FilterSetEventArgs(new FilterSetData(_currentFilterSet, CurrentItems)));
        }

        private void _OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void m_cmbFilterSet_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_preventFilterSetChanging)
                return;

            var item = m_cmbFilterSet.SelectedItem as FilterSetItem;
            // SelectedItem is null when nothing is selected, and then the filter is left
            // unchanged.
            if (item == null)
                return;

            _currentFilterSet = item.Key;
            // A set chosen in the combo box always starts with an open period, dropping dates set
            // earlier through SetFilter.
            _ApplyFilter(item.States, DateTime.MinValue, DateTime.MaxValue);
            _OnFilterSet();
            // Changing the set changes the visible rows, so listeners of SelectionChanged are told
            // too.
            _OnSelectionChanged();
        }

        private void m_list_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            var response = m_list.GetCurrentFocusedResponse();
            // A double-click on an area with no focused response raises nothing.
            if (response != null)
                _OnResponseClick(ResponseButtonDataType.Response, response);
        }

        private void m_list_SelectionChanged(object sender, EventArgs e)
        {
            _OnSelectionChanged();
        }

        private void m_btnNewResponse_Click(object sender, EventArgs e)
        {
            _OnResponseClick(ResponseButtonDataType.NewResponse, null);
        }

        private void m_btnNewMultipleResponse_Click(object sender, EventArgs e)
        {
            _OnResponseClick(ResponseButtonDataType.NewMultipleResponse, null);
        }

        private void m_btnLocalBuffer_Click(object sender, EventArgs e)
        {
            // Passes the bound request as it stands; the button is enabled only once a request
            // with templates is set.
            LocalBufferClick?.Invoke(this, new LocalBufferClickEventArgs(_request));
        }

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private PanelControl m_panelTop;
        private LabelControl m_lblFilterSet;
        private ComboBoxEdit m_cmbFilterSet;
        private XtraGlassButton m_btnNewResponse;
        private XtraGlassButton m_btnNewMultipleResponse;
        private XtraGlassButton m_btnLocalBuffer;
        private ResponseDocList m_list;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both FocusedRowChanged and SelectionChanged of the list go to one handler, so
        /// SelectionChanged fires on either. The list is added before the top panel, so in WinForms
        /// z-order the panel is docked first at the top and the list fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_panelTop = new DevExpress.XtraEditors.PanelControl();
            this.m_lblFilterSet = new DevExpress.XtraEditors.LabelControl();
            this.m_cmbFilterSet = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_btnNewResponse = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnNewMultipleResponse = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnLocalBuffer = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_list = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.ResponseDocList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbFilterSet.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panelTop.Controls.Add(this.m_btnLocalBuffer);
            this.m_panelTop.Controls.Add(this.m_btnNewMultipleResponse);
            this.m_panelTop.Controls.Add(this.m_btnNewResponse);
            this.m_panelTop.Controls.Add(this.m_cmbFilterSet);
            this.m_panelTop.Controls.Add(this.m_lblFilterSet);
            this.m_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelTop.Location = new System.Drawing.Point(0, 0);
            this.m_panelTop.Name = "m_panelTop";
            this.m_panelTop.Size = new System.Drawing.Size(896, 34);
            this.m_panelTop.TabIndex = 0;
            // 
            // m_lblFilterSet
            // 
            this.m_lblFilterSet.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblFilterSet.Appearance.Options.UseFont = true;
            this.m_lblFilterSet.Location = new System.Drawing.Point(4, 9);
            this.m_lblFilterSet.Name = "m_lblFilterSet";
            this.m_lblFilterSet.Size = new System.Drawing.Size(60, 16);
            this.m_lblFilterSet.TabIndex = 0;
            this.m_lblFilterSet.Text = "Показать";
            // 
            // m_cmbFilterSet
            // 
            this.m_cmbFilterSet.Location = new System.Drawing.Point(70, 5);
            this.m_cmbFilterSet.Name = "m_cmbFilterSet";
            this.m_cmbFilterSet.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_cmbFilterSet.Properties.Appearance.Options.UseFont = true;
            this.m_cmbFilterSet.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cmbFilterSet.Size = new System.Drawing.Size(200, 22);
            this.m_cmbFilterSet.TabIndex = 1;
            this.m_cmbFilterSet.SelectedIndexChanged += new System.EventHandler(this.m_cmbFilterSet_SelectedIndexChanged);
            // 
            // m_btnNewResponse
            // 
            this.m_btnNewResponse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnNewResponse.BackColor = System.Drawing.Color.Green;
            this.m_btnNewResponse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnNewResponse.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnNewResponse.Image = Resources.symbol_plus_20_75;
            this.m_btnNewResponse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnNewResponse.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnNewResponse.Location = new System.Drawing.Point(396, 3);
            this.m_btnNewResponse.Name = "m_btnNewResponse";
            this.m_btnNewResponse.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnNewResponse.Size = new System.Drawing.Size(160, 28);
            this.m_btnNewResponse.TabIndex = 2;
            this.m_btnNewResponse.Text = "      Новый ответ";
            this.m_btnNewResponse.Click += new System.EventHandler(this.m_btnNewResponse_Click);
            // 
            // m_btnNewMultipleResponse
            // 
            this.m_btnNewMultipleResponse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnNewMultipleResponse.BackColor = System.Drawing.Color.DarkOrange;
            this.m_btnNewMultipleResponse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnNewMultipleResponse.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnNewMultipleResponse.Image = Resources.symbol_folder_20_75;
            this.m_btnNewMultipleResponse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnNewMultipleResponse.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnNewMultipleResponse.Location = new System.Drawing.Point(562, 3);
            this.m_btnNewMultipleResponse.Name = "m_btnNewMultipleResponse";
            this.m_btnNewMultipleResponse.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnNewMultipleResponse.Size = new System.Drawing.Size(160, 28);
            this.m_btnNewMultipleResponse.TabIndex = 3;
            this.m_btnNewMultipleResponse.Text = "      Набор ответов";
            this.m_btnNewMultipleResponse.Click += new System.EventHandler(this.m_btnNewMultipleResponse_Click);
            // 
            // m_btnLocalBuffer
            // 
            this.m_btnLocalBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnLocalBuffer.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnLocalBuffer.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnLocalBuffer.Image = Resources.symbol_document_20_75;
            this.m_btnLocalBuffer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnLocalBuffer.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnLocalBuffer.Location = new System.Drawing.Point(728, 3);
            this.m_btnLocalBuffer.Name = "m_btnLocalBuffer";
            this.m_btnLocalBuffer.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnLocalBuffer.Size = new System.Drawing.Size(164, 28);
            this.m_btnLocalBuffer.TabIndex = 4;
            this.m_btnLocalBuffer.Text = "      " + ViewCustomizationSettings.LocalFiles_Caption;
            this.m_btnLocalBuffer.Click += new System.EventHandler(this.m_btnLocalBuffer_Click);
            // 
            // m_list
            // 
            this.m_list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_list.Location = new System.Drawing.Point(0, 34);
            this.m_list.Name = "m_list";
            this.m_list.Size = new System.Drawing.Size(896, 281);
            this.m_list.TabIndex = 5;
            this.m_list.FocusedRowDoubleClick += new System.EventHandler(this.m_list_FocusedRowDoubleClick);
            this.m_list.FocusedRowChanged += new System.EventHandler(this.m_list_SelectionChanged);
            this.m_list.SelectionChanged += new System.EventHandler(this.m_list_SelectionChanged);
            // 
            // ResponsesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_list);
            this.Controls.Add(this.m_panelTop);
            this.Name = "ResponsesPanel";
            this.Size = new System.Drawing.Size(896, 315);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbFilterSet.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
