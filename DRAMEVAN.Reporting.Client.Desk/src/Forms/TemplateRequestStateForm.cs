/*
 * Shows a modal form that tabulates which report templates were requested and what status each
 * reporting period has, either for one region's children or for one grouped child organization
 * across regions, for a chosen periodicity and year. Execute builds the form, and _LoadData
 * creates the periodicity and year check buttons, fills the navigation bar with regions and
 * children, and then fills the grid for the first region. Every grid fill goes through
 * _fillAction. A region click installs a closure for _ProcessRegionChange and a child click
 * installs one for _FillRegionTemplatesState; year, periodicity and refresh rerun whatever closure
 * is current with the new _currentYear and _currentPeriodicity. Both fill methods rebuild the
 * banded view from scratch, pairing DataTable columns from _CreatePeriodicityColumns with bands
 * from _GetBandsFromColumns and writing period cells through _FillRowByPeriod. Cells hold
 * SimpleStringItem values whose ID drives the colouring in m_gv_RowCellStyle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.CommonData.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using RENMENO.Tools4.Client.CoreForms.Controls;
using DRAMEVAN.Tools.Common.Data;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;
using Helpers = DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    /// <summary>
    /// форма для предварительного просмотра статистики от родителя
    /// </summary>
    public partial class TemplateRequestStateForm: XtraForm
    {
        #region Поля

        /// <summary>
        /// True while _LoadData builds the buttons. Checking the default year and periodicity fires
        /// their handlers, and this flag makes them skip _fillAction, which is still null at that
        /// point.
        /// </summary>
        private Boolean IsLoadingNow;
        /// <summary>
        /// Parent key of the current region in the form ParticipantGUID_ServerId.
        /// _ProcessRegionChange sets it, and it is used as the ParentGuid filter when that region's
        /// participants are loaded.
        /// </summary>
        private String currentServerparentGuid;
        /// <summary>
        /// Region that the initial closure from _LoadData shows. _RefreshItems resets it to the
        /// first listed server, and _ProcessRegionChange sets it to the region chosen.
        /// </summary>
        private RemoteServerBase _currentServer;


        /// <summary>
        /// Делегат для работы с контрагентом и шаблонами
        /// </summary>
        private Action<Boolean> _fillAction;

        /// <summary>
        /// Selected report year. The starting value is replaced when _makeYearButtons checks a
        /// button, because the check handler writes that button's ID here.
        /// </summary>
        private Int32 _currentYear = 2008;
        /// <summary>
        /// Selected periodicity code: REGU, MONT, QUAR, HFYR or YEAR, as set by the periodicity
        /// buttons. Both fill methods pass it to _CreatePeriodicityColumns and _FillRowByPeriod.
        /// </summary>
        private String _currentPeriodicity = "REGU";
        /// <summary>
        /// Guid of the first child found by _RefreshItems. _FillChildrenNavList compares it with
        /// the first child of the list it receives.
        /// </summary>
        private String _currentChildId = String.Empty;
        /// <summary>
        /// The year and periodicity check buttons are kept in lists so each handler can uncheck
        /// every button except the one just checked, making each list act as a single choice.
        /// </summary>
        private List<BarCheckItem> _yearChecks = new List<BarCheckItem>();
        private List<BarCheckItem> _periodicityChecks = new List<BarCheckItem>();
        /// <summary>
        /// Two units of work. _uow loads template requests, templates and statuses;
        /// _messagesDataUow serves the Participant queries in _RefreshItems and
        /// _ProcessRegionChange. Both are created as field initializers, before InitializeComponent
        /// runs, so MainForm.Global.DataAccess must already be available when the form is
        /// constructed.
        /// </summary>
        private UnitOfWork _uow = MainForm.Global.DataAccess.CreateUnitOfWork();
        private UnitOfWork _messagesDataUow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();
        /// <summary>
        /// Parent name with the word "Администрация" removed. It is cut out of child names so that
        /// they display shorter.
        /// </summary>
        private String _parentUserName = "";
        /// <summary>
        /// Servers with at least one child, as found by _RefreshItems. The first one becomes the
        /// default region.
        /// </summary>
        private List<RemoteServerBase> _servers = new List<RemoteServerBase>();
        /// <summary>
        /// Maps TaxCode followed by KppCode to the list of Participant records sharing those codes,
        /// so one navigation item can stand for a child that appears under several parents.
        /// _FillChildrenNavList fills it and _FillRegionTemplatesState reads it; no code here
        /// clears it.
        /// </summary>
        private Hashtable childrenTable = new Hashtable();
       
        #endregion
        public TemplateRequestStateForm()
        {
            // Builds the designer layout. The ribbon groups, nav groups and grid hold no data
            // until _LoadData runs.
            InitializeComponent();
        }

        /// <summary>
        /// производит загрузку данных
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static Boolean Execute(IWin32Window owner)
        {
            // The wait cursor is set while the data loads. ShowDialog returns only after the user
            // closes the form.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The using block disposes the form and its components once the dialog closes, and
                // also when an exception leaves the block.
                using (TemplateRequestStateForm frm = new TemplateRequestStateForm())
                {
                    // Data is loaded before ShowDialog, so the grid is already filled when the
                    // form appears. _LoadData reports its own errors, so the catch below sees
                    // failures from the constructor or from the dialog itself.
                    frm._LoadData();
                    frm.ShowDialog();
                    // True means the dialog was shown and then closed, not that any data was
                    // found.
                    return true;
                }
            }
            catch (Exception exc)
            {
                // The failure is logged and then shown against the caller's window, since the form
                // itself may never have been created.
                Helpers.ApplicationLogger.Error(Errors.FormatError(exc));
                MsgBox.ShowErrorBox(owner,"Ошибка при открытии формы статистики обработки запросов.", exc);
            }
            return false;
        }

        /// <summary>
        /// Подготавливает данные для загрузки на основные вкладки
        /// </summary>
        private void _LoadData()
        {
            try
            {
               
                // Set before the buttons are made, because checking the default buttons fires
                // their handlers, and those must not call _fillAction before it is assigned below.
                IsLoadingNow = true;
                // Periodicity comes first so the REGU default is in place; the year buttons then
                // select the current calendar year if it is listed.
                _makePeriodicityButtons(); // формируем кнопки с периодичностью
                _makeYearButtons();  // формируем кнопки с фильтрами по годам
                // Reads the servers and children and sets _currentServer to the first region. An
                // exception here, such as no region or no child, skips the first fill and ends in
                // the message box below.
                _RefreshItems();  // обновляем список регионов и дочерних
               // From here on, year and periodicity changes refill the grid.
               IsLoadingNow = false;

               
                // The closure reads the _currentServer field each time it runs, so after
                // _RefreshItems it shows the first region again.
                _fillAction = (passed) =>
                {
                    _ProcessRegionChange(_currentServer);
                };
               
                // First grid fill, using the first region, the REGU periodicity and the selected
                // year.
                _fillAction(true);
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so Execute still shows the form, possibly
                // without statistics in the grid.
                Helpers.ApplicationLogger.Error(Errors.FormatError(ex));
                MessageBox.Show("Внутренняя ошибка. Закройте окно и запустите приложение снова");
            }
            
        }

        /// <summary>
        /// Обновить список регионов и дочерних участников
        /// </summary>
        private void _RefreshItems()
        {
         
                // регионы
                _servers = MainForm.Global.ServerManager.ServersList.FindAll(rsb => rsb.ChildCount > 0);
                
                // Only servers with a positive ChildCount count as regions. Without any region the
                // form has nothing to show, so this throws.
                if (_servers.Count == 0)
                {
                    throw new InvalidOperationException("Не обнаружено ни одного региона для родительского. Работа невозможна");
                }

                // The first region becomes current on every call, including a refresh.
                _currentServer = _servers[0];
                // Example: a description "Администрация N" yields "N", and Trim removes the space
                // left behind.
                _parentUserName = _currentServer.UserDescription.Replace("Администрация", "").Trim();

               

                // дочерние участники
                List<String> parentGuids = _servers.ConvertAll(s => string.Format("{1}_{0}", s.ServerId, s.ParticipantGUID));
                
                // добавили условие проверки ParentGuid через все возможные идентификаторы родителя через ServerID
                XPCollection<Participant> children = new XPCollection<Participant>(_messagesDataUow, new InOperator("ParentGuid", parentGuids)); // всех дочерних
                // Each parent key has the form ParticipantGUID_ServerId, because the format
                // "{1}_{0}" puts the second argument first; participant g on server 5 gives g_5.
                // The query finds every Participant whose ParentGuid matches any of these keys. An
                // empty result makes this index throw.
                _currentChildId = children[0].Guid;
                
                // BeginInit and EndInit batch the nav bar changes. Items.Clear drops the old items
                // before both groups are refilled.
                m_navViewTypes.BeginInit();
                m_navViewTypes.Items.Clear();
                // Regions are listed before children, and each fill method clears its own group's
                // links first.
                _FillRegionNavList(_servers, m_navViewTypes, m_navRegions);
                _FillChildrenNavList(children, m_navViewTypes, m_navChildrentItems);
                m_navViewTypes.EndInit();
                m_navViewTypes.Refresh();
            
        }

        #region Методы работы с вьюшками
        /// <summary>
        /// Производит заполнение списка лет
        /// </summary>
        private void _makeYearButtons()
        {
            
            // Only these five years are offered. Each item's ID is the year as a number and its
            // Name is the caption.
            List<SimpleIntItem> items = new List<SimpleIntItem>
            {
                new SimpleIntItem(2008,"2008"),
                new SimpleIntItem(2009,"2009"),
                new SimpleIntItem(2010,"2010"),
                new SimpleIntItem(2011,"2011"),
                new SimpleIntItem(2012,"2012")
            };

            // Each button is registered in ribbon.Items before its link is added to the report
            // year group.
            foreach (var item in items)
            {
                BarCheckItem btn = new BarCheckItem();
                ribbon.Items.Add(btn);
                btn.Caption = item.Name;
                btn.Tag = item;
                btn.Glyph = Resources.calendar_64;
                btn.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                btn.RibbonStyle = RibbonItemStyles.Large;
                // CheckedChanged does the selection work. On a click, the ItemClick handler sets
                // the button's Checked to true, which raises _newYearCheck when the button was not
                // already checked.
                btn.CheckedChanged += _newYearCheck;
                btn.ItemClick += (sender, e) => { (e.Item as BarCheckItem).Checked = true; };
                _yearChecks.Add(btn);
                m_ribReportYear.ItemLinks.Add(btn);
            }
            // Checks the button whose ID equals the current calendar year, or the last button
            // (2012) when that year is not listed. IsLoadingNow is true during this call, so it
            // only sets _currentYear.
            BarCheckItem yearCheck = _yearChecks.Find(itm=>((itm.Tag as SimpleIntItem).ID == DateTime.Now.Year));
            (yearCheck ?? _yearChecks[_yearChecks.Count - 1]).Checked = true;
        }

        /// <summary>
        /// Обработчик нажатия лет
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _newYearCheck(object sender, ItemClickEventArgs e)
        {
            // Unchecking also raises CheckedChanged, but only the change that turns a button on is
            // acted on.
            if (((BarCheckItem) e.Item).Checked)
            {
                // The year comes from the SimpleIntItem stored in the button's Tag.
                _currentYear = ((SimpleIntItem) e.Item.Tag).ID;
                foreach (var check in _yearChecks)
                {
                    // Unchecking the other buttons raises this handler for each of them with
                    // Checked false, and those calls return without doing any work.
                    if (check != (BarCheckItem) e.Item)
                    {
                        check.Checked = false;
                    }
                }
                // Reruns the current view, whether a region or a child, with the new year.
                if (!IsLoadingNow)
                {
                   _fillAction(true);
                }
            }
        }

        /// <summary>
        /// заполняет кнопки периодичности
        /// </summary>
        private void _makePeriodicityButtons()
        {
            // These codes must match the cases in _CreatePeriodicityColumns and _FillRowByPeriod.
            // The Name is only the caption.
            List<SimpleStringItem> items = new List<SimpleStringItem>
            {
                new SimpleStringItem("REGU","Единовременная"),
                new SimpleStringItem("MONT","Ежемесячная"),
                new SimpleStringItem("QUAR","Ежеквартальная"),
                new SimpleStringItem("HFYR", "Полугодовая"),
                new SimpleStringItem("YEAR","Годовая")
            };
            foreach (var item in items)
            {
                BarCheckItem btn = new BarCheckItem();
                ribbon.Items.Add(btn);
                btn.Caption = item.Name;
                btn.Tag = item;
                btn.Glyph = Resources.calendar_32;
                btn.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                btn.RibbonStyle = RibbonItemStyles.Large;
                // Uses the same single-choice handling as the year buttons, through
                // _periodicityCheck.
                btn.CheckedChanged += _periodicityCheck;
                btn.ItemClick += (sender, e) => { (e.Item as BarCheckItem).Checked = true; };
                _periodicityChecks.Add(btn);
                m_ribPeriodicity.ItemLinks.Add(btn);
            }
            // The first button, REGU, is the default, matching the starting value of
            // _currentPeriodicity.
            _periodicityChecks[0].Checked = true;
        }

        /// <summary>
        /// Обработчик нажатия на кнопку периодичности
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _periodicityCheck(object sender, ItemClickEventArgs e)
        {
            // Same logic as _newYearCheck, applied to the periodicity buttons.
            if (((BarCheckItem)e.Item).Checked)
            {
                _currentPeriodicity = ((SimpleStringItem) e.Item.Tag).ID;
                foreach (var check in _periodicityChecks)
                {
                    if (check != (BarCheckItem)e.Item)
                    {
                        check.Checked = false;
                    }
                }
                if (!IsLoadingNow)
                {
                    // Refills the current view with the new periodicity. This changes both the
                    // period columns and which requests are loaded.
                    this._fillAction(true);
                }
            }
        }

        /// <summary>
        /// Добавляет в список все записи о регионах
        /// </summary>
        /// <param name="servers">Список регионов</param>
        /// <param name="barControl">Бар со списками регионов и организаций</param>
        /// <param name="barGroup">Группа кнопок в Bar-е - регионы</param>
        private void _FillRegionNavList(List<RemoteServerBase> servers, NavBarControl barControl, NavBarGroup barGroup)
        {
            try
            {
                // A null or empty list is reported in a message box, and then the form is closed.
                if (Utils.IsNull(servers) || servers.Count == 0)
                {
                    throw new Exception("Серверы отсутствуют");
                }
                barGroup.ItemLinks.Clear();

                foreach (RemoteServerBase server in servers)
                {
                    // Each item shows ServerName and keeps the server in its Tag for the click
                    // handler.
                    NavBarItem itm = new NavBarItem(server.ServerName);
                    itm.Tag = server;
                    itm.SmallImage = Resources.statistics_16;
                    // A click makes this region the target of _fillAction, so later year,
                    // periodicity or refresh actions reload this region. The server comes from the
                    // item's Tag, not from _currentServer.
                    itm.LinkClicked += (sender, e) =>
                                           {
                                               RemoteServerBase srv = (RemoteServerBase)((NavBarItem)sender).Tag;
                                               _fillAction = (passed) =>
                                               {
                                                   _ProcessRegionChange(srv);
                                               };
                                               _fillAction(true);

                                           };
                    barControl.Items.Add(itm);
                    barGroup.ItemLinks.Add(itm);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(this, ex);
                Close();
            }
        }

        /// <summary>
        /// Список дочерних организаций, которые можно выбрать
        /// </summary>
        /// <param name="children"></param>
        /// <param name="barControl"></param>
        /// <param name="barGroup"></param>
        private void _FillChildrenNavList(XPCollection<Participant> children, NavBarControl barControl, NavBarGroup barGroup)
        {
            try
            {
                // A null collection is reported in a message box. Unlike the region list, the form
                // stays open.
                if (Utils.IsNull(children))
                {
                    throw new Exception("Список ДЗО пуст!");
                }

                barGroup.ItemLinks.Clear();

                foreach (var child in children)
                {
             
                    // Children are grouped by TaxCode followed by KppCode; for example, TaxCode
                    // 7700 and KppCode 01 give the key 770001. Records with equal codes under
                    // different parents therefore share one item.
                    String childKey = String.Concat(child.TaxCode, child.KppCode);
                    // A Guid already in the group is skipped, so repeated refreshes do not add the
                    // same record twice.
                    if (childrenTable.ContainsKey(childKey))
                    {
                        var cs = (List<Participant>)childrenTable[childKey];
                        Participant found = cs.Find(p => p.Guid == child.Guid);
                        if (Utils.IsNull(found))
                        {
                            ((List<Participant>)childrenTable[childKey]).Add(child);
                        }
                    }
                    else
                    {
                        // A new key starts a list with one element.
                        childrenTable.Add(
                            childKey,
                            new List<Participant>
                                {
                                    child
                                });
                    }
                }

                // Creates one item per key. Keys from earlier calls remain in the table and are
                // listed again.
                foreach (Object key in childrenTable.Keys)
                {
                    // The first participant of each group supplies the caption, with the parent
                    // name removed.
                    Participant child = ((List<Participant>) childrenTable[key])[0];
                    NavBarItem itm = new NavBarItem(child.Name.Replace(_parentUserName, "").Trim());
                    // Tag holds the grouping key, not a Guid. The click handler passes it to
                    // _FillRegionTemplatesState, which looks it up in childrenTable.
                    itm.Tag = key;
                    itm.SmallImage = Resources.star_yellow_16;
                    itm.LinkClicked+=(sender, e) =>
                                         {
                                             // Despite its name, this string is the
                                             // TaxCode+KppCode key taken from Tag.
                                             String childGUID = (e.Link.Item.Tag).ToString();
                                             // After this, year, periodicity and refresh actions
                                             // show this child across regions. The closure
                                             // captures the key but reads _currentPeriodicity and
                                             // _currentYear each time it runs.
                                             _fillAction = (passed) =>
                                                               {
                                                                   _FillRegionTemplatesState(childGUID, _currentPeriodicity, _currentYear);
                                                               };
                                             _fillAction(true);
                                         };
                    barControl.Items.Add(itm);
                    barGroup.ItemLinks.Add(itm);
                    
                }
                if (_currentChildId != children[0].Guid)
                {
                    _FillParticipantTemplatesState(new XPCollection<Participant>(_uow, new BinaryOperator("ParentGuid", currentServerparentGuid)), _currentPeriodicity, _currentYear);
                    _currentChildId = children[0].Guid;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(this, ex);
            }
            

        }

        /// <summary>
        /// Заполняет список шаблонов для филиалов
        /// </summary>
        /// <param name="participants"></param>
        /// <param name="periodicity"></param>
        /// <param name="year"></param>
        private void _FillParticipantTemplatesState(XPCollection<Participant> participants, String periodicity, Int32 year)
        {
            try
            {
              
                // An empty participant list shows an info box and leaves the grid as it was.
                if ((participants.Count > 0))
                {
                    // The caption takes the region name from the first participant's ServerName.
                    m_grpStateReport.Text = @"Статистика сбора отчетности по региону: " + participants[0].ServerName;
                    // BeginUpdate on both the grid and the view holds redrawing until the rebuild
                    // is done. The bands and columns are cleared every time, so any earlier
                    // layout, including the designer's, is dropped.
                    m_gd.BeginUpdate();
                    m_gv.BeginUpdate();
                    m_gv.Bands.Clear();
                    m_gv.Columns.Clear();
                    // The period columns are created first because their bands are needed below,
                    // and their count sets how many cells _FillRowByPeriod writes.
                    DataColumn[] tableColumns = _CreatePeriodicityColumns(periodicity, year);


                    // колонки
                    BandedGridColumn partGridCol = m_gv.Columns.Add();
                    // FieldName must equal a DataTable column name for binding. ToUpper gives
                    // PARTICIPANT_NAME, the name used for the table below.
                    partGridCol.FieldName = "participant_name".ToUpper();
                    partGridCol.Caption = ".".ToUpper();
                    partGridCol.Visible = true;
                    // GroupIndex 0 groups rows by participant. The group rows use the view's group
                    // format and cannot be collapsed.
                    partGridCol.GroupIndex = 0;

                    BandedGridColumn templGridCol = m_gv.Columns.Add();
                    templGridCol.FieldName = "Template_name".ToUpper();
                    templGridCol.Caption = "Template_name".ToUpper();
                    templGridCol.Visible = true;

                    BandedGridColumn oktmoCol = m_gv.Columns.Add();
                    oktmoCol.FieldName = "Oktmo_name".ToUpper();
                    oktmoCol.Caption = "ОКТМО".ToUpper();
                    oktmoCol.Visible = true;
                    // Merging is turned off for OKTMO so that equal adjacent codes stay in
                    // separate cells. Template names can still merge, because AllowCellMerge is on
                    // for the view.
                    oktmoCol.OptionsColumn.AllowMerge = DefaultBoolean.False;

                    // полосы
                    GridBand[] bands = this._GetBandsFromColumns(tableColumns);
                    // Band order sets the on-screen order: participant, template, OKTMO, then the
                    // period band.
                    GridBand partGridBand = m_gv.Bands.Add();
                    partGridBand.Caption = "Фиилал / Дочерняя  организация";
                    partGridBand.Columns.Add(partGridCol);
                    partGridBand.MinWidth = 200;
                    partGridBand.OptionsBand.ShowInCustomizationForm = false;
                    partGridBand.Width = 200;


                    GridBand templGridBand = m_gv.Bands.Add();
                    templGridBand.Caption = "Название отчетности";
                    templGridBand.Columns.Add(templGridCol);
                    templGridBand.MinWidth = 100;
                    templGridBand.OptionsBand.ShowInCustomizationForm = false;
                    templGridBand.Width = 100;

                    GridBand templateOktmoBand = m_gv.Bands.Add();
                    templateOktmoBand.Caption = "ОКТМО";
                    templateOktmoBand.Columns.Add(oktmoCol);
                    templateOktmoBand.MinWidth = 50;
                    templateOktmoBand.OptionsBand.ShowInCustomizationForm = false;
                    templateOktmoBand.Width = 50;


                    // The period band is a parent whose children are the per-period bands. The
                    // name per_band lets m_gv_MouseDown leave its headers out of click sorting.
                    GridBand perBand = m_gv.Bands.Add();
                    perBand.Caption = String.Format("Отчетные периоды {0} года", year);
                    perBand.Name = "per_band";
                    perBand.MinWidth = 500;
                    perBand.OptionsBand.ShowInCustomizationForm = false;
                    perBand.Children.AddRange(bands);
                    perBand.AppearanceHeader.Options.UseTextOptions = true;
                    perBand.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                    // The period grid columns were created outside the view, so they are added to
                    // m_gv.Columns here. They come after the three fixed columns, which is why the
                    // alignment loop below starts at index 3.
                    foreach (GridBand gband in bands)
                    {
                        foreach (BandedGridColumn gridCol in gband.Columns)
                        {
                            m_gv.Columns.Add(gridCol);
                        }
                    }


                    // The table's column order matches the row indexes used later: 0 is
                    // participant, 1 is template, 2 is OKTMO, and the period columns start at
                    // index 3, where _FillRowByPeriod writes.
                    DataTable table = new DataTable();
                    table.Columns.Add("participant_name".ToUpper(), typeof (String)).Caption = ".";
                    table.Columns.Add("Template_name".ToUpper(), typeof (String)).Caption = "Название шаблона";
                    table.Columns.Add("OKTMO_NAME", typeof (String)).Caption = "ОКТМО";
                    table.Columns.AddRange(tableColumns);
                    // проверяем строки
                   
                    foreach (var child in participants)
                    {
                        if (child != null)
                        {
                            // Requests are filtered by participant and periodicity only. The year
                            // is applied later, when statuses are matched to period dates.
                            XPCollection<TemplateRequest> reqs =
                                new XPCollection<TemplateRequest>(_uow, new GroupOperator(
                                                                            GroupOperatorType.And,
                                                                            new BinaryOperator("ParticipantID", child.Guid),
                                                                            new BinaryOperator("Periodicity", periodicity)));
                            foreach (TemplateRequest  req in reqs)
                            {
                               
                                // Requests whose template cannot be loaded are left out of the
                                // table.
                                Template tmpl = MainForm.Global.DataAccess.LoadObject<Template>(_uow, req.TemplateID);
                                if (!Utils.IsNull(tmpl))
                                {
                                    // The statuses of one request are grouped by OKTMO, giving one
                                    // table row per participant, template and OKTMO. The key
                                    // appends "O" to the code, so a null OKTMO still produces the
                                    // key "O".
                                    Dictionary<String, List<TemplateRequestStatus>> oktmoDict = new Dictionary<string, List<TemplateRequestStatus>>();
                                    foreach (TemplateRequestStatus stat in req.StatusCollection)
                                    {
                                        if (!oktmoDict.ContainsKey(stat.OKTMO + "O"))
                                        {
                                            oktmoDict.Add(stat.OKTMO + "O", new List<TemplateRequestStatus>());
                                        }
                                        oktmoDict[stat.OKTMO + "O"].Add(stat);

                                    }
                                    foreach (String oktmo in oktmoDict.Keys)
                                    {


                                        // Only the first three cells are set here, each as a
                                        // SimpleStringItem with an ID and a display text. The
                                        // displayed OKTMO is the key with every "O" character
                                        // removed.
                                        DataRow dr = table.Rows.Add(new Object[]
                                                                        {
                                                                            new SimpleStringItem(child.Guid, child.Name.Replace(_parentUserName, "").Trim()),
                                                                            new SimpleStringItem(tmpl.Guid, String.Format("{0} ({1})", tmpl.Name, tmpl.Code)),
                                                                            new SimpleStringItem(oktmo, oktmo.Replace("O","")),

                                                                        });

                                        // Fills the cells from index 3 according to the
                                        // periodicity, using only this OKTMO's statuses.
                                        this._FillRowByPeriod(dr, oktmoDict[oktmo], periodicity, year, tmpl);
                                    }
                                }
                            }
                        }
                    }
                    // The grid binds to a new DataView over the freshly built table.
                    m_gd.DataSource = new DataView(table);
                    for (Int32 i = 3; i < m_gv.Columns.Count; i++)
                    {
                        m_gv.Columns[i].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                        m_gv.Columns[i].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                    }
                    m_gv.EndUpdate();
                    m_gd.EndUpdate();
                    m_gd.Refresh();
                }
                else
                {
                    MsgBox.ShowInfoBox(this, "Список филиалов пуст!");
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(this, "Ошибка обработки статистики!", ex);
            }
        }

        /// <summary>
        /// Заполняет список шаблонов для дочернего участника
        /// </summary>
        /// <param name="childKey"></param>
        /// <param name="periodicity"></param>
        /// <param name="year"></param>
        private void _FillRegionTemplatesState(String childKey, String periodicity, Int32 year)
        {
            try
            {
                
                // Looks up the group built by _FillChildrenNavList. An unknown key gives null,
                // which leads to the info box below.
                List<Participant> childList = (List<Participant>)childrenTable[childKey];
                if (( childList != null) && childList.Count > 0)
                {
                    // The caption uses the first participant's full name, without removing the
                    // parent name.
                    m_grpStateReport.Text = @"Статистика сбора отчетности по филиалу: " + childList[0].Name;
                    m_gd.BeginUpdate();
                    m_gv.BeginUpdate();
                    // Rebuilds the view the same way as _FillParticipantTemplatesState, but groups
                    // rows by region instead of by participant.
                    m_gv.Bands.Clear();
                    m_gv.Columns.Clear();
                    DataColumn[] tableColumns = _CreatePeriodicityColumns(periodicity, year);


                    // колонки
                    BandedGridColumn regionGridCol = m_gv.Columns.Add();
                    regionGridCol.FieldName = "REGION_NAME";
                    regionGridCol.Caption = "Регион";
                    regionGridCol.Visible = true;
                    // Rows are grouped by the REGION_NAME cell, which holds the participant's
                    // server.
                    regionGridCol.GroupIndex = 0;

                    BandedGridColumn templGridCol = m_gv.Columns.Add();
                    templGridCol.FieldName = "Template_name".ToUpper();
                    templGridCol.Caption = "Название шаблона".ToUpper();
                    templGridCol.Visible = true;

                    BandedGridColumn oktmoCol = m_gv.Columns.Add();
                    oktmoCol.FieldName = "Oktmo_name".ToUpper();
                    oktmoCol.Caption = "ОКТМО".ToUpper();
                    oktmoCol.Visible = true;
                    oktmoCol.OptionsColumn.AllowMerge = DefaultBoolean.False;

                    // полосы
                    GridBand[] bands = this._GetBandsFromColumns(tableColumns);
                    GridBand regionGridBand = m_gv.Bands.Add();
                    regionGridBand.Caption = "Регион";
                    regionGridBand.Columns.Add(regionGridCol);
                    regionGridBand.MinWidth = 200;
                    regionGridBand.OptionsBand.ShowInCustomizationForm = false;
                    regionGridBand.Width = 200;

                    GridBand templGridBand = m_gv.Bands.Add();
                    templGridBand.Caption = "Название отчетности";
                    templGridBand.Columns.Add(templGridCol);
                    templGridBand.MinWidth = 100;
                    templGridBand.OptionsBand.ShowInCustomizationForm = false;
                    templGridBand.Width = 100;

                    GridBand templateOktmoBand = m_gv.Bands.Add();
                    templateOktmoBand.Caption = "ОКТМО";
                    templateOktmoBand.Columns.Add(oktmoCol);
                    templateOktmoBand.MinWidth = 50;
                    templateOktmoBand.OptionsBand.ShowInCustomizationForm = false;
                    templateOktmoBand.Width = 50;

                    GridBand perBand = m_gv.Bands.Add();
                    perBand.Caption = String.Format("Отчетные периоды {0} года", year);
                    perBand.Name = "per_band";
                    perBand.MinWidth = 500;
                    perBand.OptionsBand.ShowInCustomizationForm = false;
                    perBand.Children.AddRange(bands);
                    perBand.AppearanceHeader.Options.UseTextOptions = true;
                    perBand.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                    foreach (GridBand gband in bands)
                    {
                        foreach (BandedGridColumn gridCol in gband.Columns)
                        {
                            m_gv.Columns.Add(gridCol);
                        }
                    }


                    DataTable table = new DataTable();
                    // TEMPLATE_NAME and OKTMO_NAME match the upper-cased field names of the grid
                    // columns above.
                    table.Columns.Add("REGION_NAME", typeof(String)).Caption = "Регион";
                    table.Columns.Add("TEMPLATE_NAME", typeof (String)).Caption = "Название шаблона";
                    table.Columns.Add("OKTMO_NAME", typeof(String)).Caption = "ОКТМО";
                    table.Columns.AddRange(tableColumns);
                    // проверяем строки

                    foreach (var child in childList)
                    {
                        if (child != null)
                        {
                            // Requests are narrowed to the participant's own server, the
                            // periodicity and the participant's Guid, so each group member
                            // contributes only its own requests.
                            XPCollection<TemplateRequest> reqs = new XPCollection<TemplateRequest>(_uow, 
                                                                new GroupOperator(GroupOperatorType.And,
                                                                new BinaryOperator("ServerGuid", child.ServerGuid),
                                                                new BinaryOperator("Periodicity", periodicity),
                                                                new BinaryOperator("ParticipantID", child.Guid)));
                            foreach (TemplateRequest req in reqs)
                            {

                                Template tmpl = MainForm.Global.DataAccess.LoadObject<Template>(_uow, req.TemplateID);

                                if (!Utils.IsNull(tmpl))
                                {
                                    Dictionary<String, List<TemplateRequestStatus>> oktmoDict = new Dictionary<string, List<TemplateRequestStatus>>();
                                    foreach (TemplateRequestStatus stat in req.StatusCollection)
                                    {
                                        if (!oktmoDict.ContainsKey(stat.OKTMO + "O"))
                                        {
                                            oktmoDict.Add(stat.OKTMO + "O", new List<TemplateRequestStatus>());
                                        }
                                        oktmoDict[stat.OKTMO + "O"].Add(stat);

                                    }
                                    foreach (String oktmo in oktmoDict.Keys)
                                    {
                                        // The row layout matches the participant view, with the
                                        // server's Guid and name in place of the participant.
                                        DataRow dr = table.Rows.Add(new Object[]
                                                                {
                                                                    new SimpleStringItem(child.ServerGuid, child.ServerName),
                                                                    new SimpleStringItem(tmpl.Guid, String.Format("{0} ({1})", tmpl.Name, tmpl.Code)),
                                                                    new SimpleStringItem(oktmo,oktmo.Replace("O","")),
                                                                });
                                        
                                        this._FillRowByPeriod(dr, oktmoDict[oktmo], periodicity, year, tmpl);                                  
                                        
                                    }
                                }
                            }
                        }
                    }
                    m_gd.DataSource = new DataView(table);
                    for (Int32 i = 3; i < m_gv.Columns.Count; i++)
                    {
                        m_gv.Columns[i].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                        m_gv.Columns[i].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                    }
                    m_gv.EndUpdate();
                    m_gd.EndUpdate();
                    m_gd.Refresh();
                }
                else
                {
                    MsgBox.ShowInfoBox(this, "Филиал не найден!");
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(this, "Ошибка обработки статистики!", ex);
            }
        }
        #endregion // Работа с вьюшками

        /// <summary>
        /// Формирует кучку полос из массива колонок
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private GridBand[] _GetBandsFromColumns(DataColumn[] columns)
        {
            // Creates one band holding one grid column for each DataColumn, in the same order,
            // which keeps grid columns aligned with table columns.
            List<GridBand> bands = new List<GridBand>();
            foreach (DataColumn col in columns)
            {
                BandedGridColumn gridColumn = new BandedGridColumn();
                // FieldName binds the column to the DataTable column. The readable text, such as a
                // month name, goes on the band caption, because the view hides column headers.
                gridColumn.FieldName = col.ColumnName;
                gridColumn.Caption = col.ColumnName;
                gridColumn.Visible = true;
                gridColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
                GridBand band = new GridBand();
                band.Caption = col.Caption;
                band.AppearanceHeader.Options.UseTextOptions = true;
                band.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                band.OptionsBand.ShowInCustomizationForm = false;
                band.Columns.Add(gridColumn);
                // The column is both added to band.Columns and given OwnerBand. The caller must
                // still add these columns to the view's Columns.
                gridColumn.OwnerBand = band;
                bands.Add(band);
            }
            return bands.ToArray();
        }

        /// <summary>
        /// Заполняет полосы в зависимости от периодичности
        /// </summary>
        /// <param name="dr">Строка для заполнения</param>
        /// <param name="statColl">Коллекция статусов</param>
        /// <param name="periodicity">Периодичность</param>
        /// <param name="year">Год</param>
        private void _FillRowByPeriod(DataRow dr,List<TemplateRequestStatus> statColl, String periodicity, Int32 year, Template tmpl)
        {
            // Cells are written from index 3, one for each period column that
            // _CreatePeriodicityColumns makes for the same periodicity. Where several statuses
            // match a period, the last one in the list wins.
            switch (periodicity)
            {
                case "REGU":
                    try
                    {
                        String currStat = "";
                        foreach (TemplateRequestStatus stat in statColl)
                        {
                            // A one-time request keeps its status in the entry whose InstantDate
                            // is DateTime.MinValue. Without such an entry the cell shows RQSD.
                            if (stat.InstantDate == DateTime.MinValue)
                            {
                                currStat = stat.Status;
                            }
                        }
                        if (Utils.IsEmpty(currStat))
                        {
                            dr[3] = new SimpleStringItem("RQSD", "Запрошен");
                        }
                        else
                        {
                            dr[3] = this._createStringItem(currStat);
                        }
                    }
                    catch { }
                    break;
                case "MONT":
                    // Writes twelve monthly cells. A month counts only if its first day lies
                    // within the template's StartDate to EndDate range; otherwise the cell shows X
                    // with an empty ID.
                    for (Int32 i = 0; i < 12; i++)
                    {
                        // Example: i = 2 gives the first day of month 3 and writes cell 5, the
                        // MONT_3 column.
                        DateTime instDate = new DateTime(year, i + 1, 1);
                     
                        String currStat = ""; 
                        if (tmpl.StartDate <= instDate && tmpl.EndDate >= instDate)
                        {
                            foreach (TemplateRequestStatus stat in statColl)
                            {
                                // The status date must equal the first day of the month exactly.
                                if (stat.InstantDate == instDate)
                                {
                                    currStat = stat.Status;
                                }
                            }
                            if (Utils.IsEmpty(currStat))
                            {
                                // отсутствие статуса
                                if (DateTime.Now.AddMonths(-1) >= instDate)
                                {
                                    // No status, with at least one month passed since the month
                                    // began, means NRCV. For example, the January cell becomes
                                    // NRCV from the first of February of that year onward and
                                    // shows RQSD before that.
                                    dr[3 + i] = new SimpleStringItem("NRCV", "Не предоставлен");
                                }
                                else
                                {
                                    dr[3 + i] = new SimpleStringItem("RQSD", "Запрошен");
                                }
                            }
                            else
                            {
                                // A status that was found is turned into an item whose text comes
                                // from ResponseStates.
                                dr[3 + i] = this._createStringItem(currStat);
                            }
                        }
                        else
                        {
                            // период вне диапазона
                            dr[3 + i] = new SimpleStringItem("", "X");
                        }

                    }
                    break;
                case "QUAR":
                    // Writes four quarter cells starting at months 1, 4, 7 and 10. A missing
                    // status becomes NRCV once three months have passed since the quarter began.
                    for (Int32 i = 0; i < 4; i++)
                    {
                        // Example: i = 3 gives month 10 and writes cell 6, the QUAR_4 column.
                        DateTime instDate = new DateTime(year, (i * 3) + 1, 1);
                        String currStat = "";
                        if (tmpl.StartDate <= instDate && tmpl.EndDate >= instDate)
                        {
                            foreach (TemplateRequestStatus stat in statColl)
                            {
                                if (stat.InstantDate == instDate)
                                {
                                    currStat = stat.Status;
                                }
                            }
                            if (Utils.IsEmpty(currStat))
                            {
                                // отсутствие статуса
                                if (DateTime.Now.AddMonths(-3) >= instDate)
                                {
                                    dr[3 + i] = new SimpleStringItem("NRCV", "Не предоставлен");
                                }
                                else
                                {
                                    dr[3 + i] = new SimpleStringItem("RQSD", "Запрошен");
                                }
                            }
                            else
                            {
                                dr[3 + i] = this._createStringItem(currStat);
                            }
                        }
                        else
                        {
                            // период вне диапазона
                            dr[3 + i] = new SimpleStringItem("", "X");
                        }

                    }
                    break;
                case "HFYR":
                    // Writes two half-year cells starting at months 1 and 7, using a six-month
                    // threshold for NRCV.
                    for (Int32 i = 0; i < 2; i++)
                    {
                        // Example: i = 1 gives month 7 and writes cell 4, the HFYR_2 column.
                        DateTime instDate = new DateTime(year, (i * 6) + 1, 1);
                        String currStat = "";
                        if (tmpl.StartDate <= instDate && tmpl.EndDate >= instDate)
                        {
                            foreach (TemplateRequestStatus stat in statColl)
                            {
                                if (stat.InstantDate == instDate)
                                {
                                    currStat = stat.Status;
                                }
                            }
                            if (Utils.IsEmpty(currStat))
                            {
                                // отсутствие статуса
                                if (DateTime.Now.AddMonths(-6) >= instDate)
                                {
                                    dr[3 + i] = new SimpleStringItem("NRCV", "Не предоставлен");
                                }
                                else
                                {
                                    dr[3 + i] = new SimpleStringItem("RQSD", "Запрошен");
                                }
                            }
                            else
                            {
                                dr[3 + i] = this._createStringItem(currStat);
                            }
                        }
                        else
                        {
                            // период вне диапазона
                            dr[3 + i] = new SimpleStringItem("", "X");
                        }

                    }
                    // 2 последние колонки - полугодие
                    break;
                case "YEAR":
                    try
                    {
                        // The year cell uses the first day of the year for both the template range
                        // and the overdue check. It accepts a status dated either the first or the
                        // last day of the year.
                        DateTime instDate = new DateTime(year, 1, 1);
                        String currStat = "";
                        if (tmpl.StartDate <= instDate && tmpl.EndDate >= instDate)
                        {
                            foreach (TemplateRequestStatus stat in statColl)
                            {
                                if (stat.InstantDate == new DateTime(year, 1, 1) ||
                                    stat.InstantDate == new DateTime(year, 12, 31))
                                {
                                    currStat = stat.Status;
                                }
                            }
                            if (Utils.IsEmpty(currStat))
                            {
                                // отсутствие статуса
                                if (DateTime.Now.AddMonths(-12) >= instDate)
                                {
                                    // The cell becomes NRCV once twelve months have passed since
                                    // the year began, that is, from the first day of the next
                                    // year.
                                    dr[3] = new SimpleStringItem("NRCV", "Не предоставлен");
                                }
                                else
                                {
                                    dr[3] = new SimpleStringItem("RQSD", "Запрошен");
                                }
                            }
                            else
                            {
                                dr[3] = this._createStringItem(currStat);
                            }
                        }
                        else
                        {
                            dr[3] = new SimpleStringItem("", "X");
                        }

                    }
                    catch { }
                    break;
                default:
                    // Any code other than the five known ones throws, and both fill methods catch
                    // this and show an error box.
                    throw new Exception("Передан неверный тип периодичности");

            }
        }

        /// <summary>
        /// Производит создание состояния
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private SimpleStringItem _createStringItem(String status)
        {
            // The ID keeps the raw code that m_gv_RowCellStyle uses for colouring. The display
            // text comes from ResponseStates.GetState.
            return new SimpleStringItem(
                status,
                ResponseStates.GetState(status, ""));
        }

        /// <summary>
        /// отделяем производства колонок
        /// в зависимости от периодичности
        /// </summary>
        /// <param name="periodicity"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        private DataColumn[] _CreatePeriodicityColumns(String periodicity, Int32 year)
        {
            List<DataColumn> columns = new List<DataColumn>();
            // Column names and counts must match _FillRowByPeriod. REGU and YEAR give one column
            // each, MONT gives twelve (MONT_1 to MONT_12), QUAR four and HFYR two. An unknown code
            // gives an empty array.
            switch (periodicity)
            {
                case "REGU":
                    // Cells are typed as SimpleStringItem so that the style handler can read each
                    // status ID.
                    DataColumn col = new DataColumn("REGU", typeof(SimpleStringItem));
                    col.Caption = "Статус";
                    columns.Add(col);

                    break;
                case "MONT":
                    for (Int32 i = 0; i < 12; i++)
                    {
                        col = new DataColumn(String.Format("{0}_{1}", "MONT", i + 1), typeof(SimpleStringItem));
                        DateTime month = new DateTime(year, i + 1, 1);
                        // Month captions come from the "MMMM" format of the current culture, which
                        // gives the full month name.
                        col.Caption = month.ToString("MMMM");
                        columns.Add(col);
                    }
                    break;
                case "QUAR":
                    for (Int32 i = 0; i < 4; i++)
                    {
                        // Produces the names QUAR_1 to QUAR_4, with captions such as "1 квартал".
                        col = new DataColumn(String.Format("{0}_{1}", "QUAR", (i + 1), year), typeof(SimpleStringItem));
                        col.Caption = String.Format("{0} квартал", (i + 1), year);
                        columns.Add(col);
                    }
                    break;
                case "HFYR":
                    for (Int32 i = 0; i < 2; i++)
                    {
                        col = new DataColumn(String.Format("{0}_{1}", "HFYR", (i + 1), year), typeof(SimpleStringItem));
                        col.Caption = String.Format("{0} полугодие", (i + 1), year);
                        columns.Add(col);
                    }
                    break;
                case "YEAR":
                    col = new DataColumn("YEAR", typeof(SimpleStringItem));
                    col.Caption = "Год";
                    columns.Add(col);
                    break;

            }
            return columns.ToArray();
            
        }

        /// <summary>
        /// Обрабатывает переключение регионов
        /// </summary>
        /// <param name="server"></param>
        private void _ProcessRegionChange(RemoteServerBase server)
        {
            // A null server changes nothing, so the grid and the current region stay as they were.
            if (server == null)
            {
                return;
            }
            _currentServer = server;
            // Uses the same ParticipantGUID_ServerId form as the parent keys in _RefreshItems, and
            // stores it for use as the ParentGuid filter.
            currentServerparentGuid = String.Format(@"{1}_{0}", server.ServerId, server.ParticipantGUID);
            // Loads the region's direct children through _messagesDataUow, then refills the grid
            // with the current periodicity and year.
            _FillParticipantTemplatesState(new XPCollection<Participant>(_messagesDataUow, new BinaryOperator("ParentGuid", currentServerparentGuid)),
                _currentPeriodicity, _currentYear);
        }

        /// <summary>
        /// Закрытие приложения
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnExitApp_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Раскраска по статусам
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_gv_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            // Only cells holding a SimpleStringItem are styled, and that includes the fixed text
            // columns. Their IDs, which are Guids and OKTMO keys, match no case and get the
            // default white and black.
            SimpleStringItem item = e.CellValue as SimpleStringItem;
            if (item != null)
            {
                switch (item.ID)
                {
                    // APPR gets a light green background with green text.
                    case "APPR":
                        e.Appearance.BackColor = Color.FromArgb(231, 255, 231);
                        e.Appearance.ForeColor = Color.FromArgb(0, 204, 0);
                        break;
                    case "RJCT":
                    // RJCT and NRCV share one pink scheme.
                    case "NRCV":
                        e.Appearance.BackColor = Color.FromArgb(255, 231, 231);
                        e.Appearance.ForeColor = Color.FromArgb(255, 102, 204);
                        break;
                    case "RQSD":
                        e.Appearance.BackColor = Color.FromArgb(255, 255, 153);
                        e.Appearance.ForeColor = Color.FromArgb(0, 102, 255);
                        break;
                    case "DWNL":
                        e.Appearance.BackColor = Color.LightCyan;
                        e.Appearance.ForeColor = Color.FromArgb(0, 102, 255);
                        break;
                    case "ERRS":
                        e.Appearance.BackColor = Color.Red;
                        e.Appearance.ForeColor = Color.White;
                        break;
                    // X cells, which mark periods outside a template's range, have an empty ID and
                    // fall through to here.
                    default:
                        e.Appearance.BackColor = Color.White;
                        e.Appearance.ForeColor = Color.Black;
                        break;
                }



            }
        }

        /// <summary>
        /// Никакой пользователь не может закрыть группу
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_gv_GroupRowCollapsing(object sender, RowAllowEventArgs e)
        {
            // Together with AutoExpandAllGroups, this keeps every group open.
            e.Allow = false;
        }


        /// <summary>
        /// Экспорт
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnExport_ItemClick(object sender, ItemClickEventArgs e)
        {
          
                // The dialog offers only the .xls filter, and nothing is written if the user
                // cancels.
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.FileName = @"Статистика сбора";
                dialog.Title = @"Выберите имя файла для сохранения отчета";
                dialog.Filter = @"Лист Microsoft Excell 97-2003|*.xls";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_gv.ExportToXls(dialog.FileName);
                }
            
        }

        /// <summary>
        /// Загрузка картинок и прочего
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TemplateRequestStateForm_Load(object sender, EventArgs e)
        {
            // Images are set here rather than in the designer. Load runs when ShowDialog displays
            // the form, which is after _LoadData has filled it.
            m_navRegions.LargeImage = Resources.earth_32;
            m_navChildrentItems.LargeImage = Resources.star_24;

            m_btnExitApp.Glyph = Resources.close_24;
            m_btnExport.Glyph = Resources.file_xls_32;
            m_btnRefresh.Glyph = Resources.refresh_32;
            // The window title becomes the entry assembly's title and version, as read by
            // DramevanAssemblyInfo, replacing the designer's text.
            Text = String.Format("{0}. Версия {1}",
                new DramevanAssemblyInfo(Assembly.GetEntryAssembly()).Title,
                new DramevanAssemblyInfo(Assembly.GetEntryAssembly()).Version);
            m_lblCaption.Caption = "Общий свод статистики обработки отчетности";
        }

        /// <summary>
        /// Обновить данные статистики
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Rebuilds the nav lists and resets the current region to the first one, then
            // refills the grid for the current view.
            _RefreshItems();
            // _fillAction still holds the closure of the last selection. The initial closure reads
            // _currentServer and so shows the first region, while a region or child click keeps
            // its captured server or key.
            _fillAction(true);
        }

        /// <summary>
        /// Обработчик на нажатие правой кнопки мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_gv_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                BandedGridViewEx view = sender as BandedGridViewEx;
                if (view != null)
                {
                    Point pt = new Point(e.X, e.Y);
                    // The hit info tells whether the press landed on the band header panel, and on
                    // which band.
                    BandedGridHitInfo hi = m_gv.CalcHitInfo(pt);
                    // Only a left click on a leaf band with a single column sorts, and bands under
                    // per_band are excluded. So only the participant or region, template and OKTMO
                    // headers respond.
                    if ((e.Button & MouseButtons.Left) != 0 && hi.InBandPanel &&
                        hi.Band.Children.Count == 0 && hi.Band.Columns.Count == 1 &&
                        (hi.Band.RootBand.Name != "per_band"))
                    {
                        BandedGridColumn col = hi.Band.Columns[0];
                        try
                        {
                            // The previous order is read before all sort orders are cleared. The
                            // clicked column then flips: Descending becomes Ascending and anything
                            // else becomes Descending, so the first click sorts descending.
                            ColumnSortOrder prevOrder = col.SortOrder;
                            foreach (BandedGridColumn cl in hi.Band.View.Columns)
                            {
                                cl.SortOrder = ColumnSortOrder.None;
                            }
                            col.SortOrder = prevOrder == ColumnSortOrder.Descending
                                                ? ColumnSortOrder.Ascending
                                                : ColumnSortOrder.Descending;
                         }
                        catch
                        {
                            // If changing the sort orders throws, the clicked column is left
                            // unsorted.
                            col.SortOrder = ColumnSortOrder.None;
                        }

                    }
                }
            }
            catch { }
        }
    }
}
