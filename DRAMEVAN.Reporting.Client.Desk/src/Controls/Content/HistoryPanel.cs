/*
 * Shows history items as cards in a DevExpress layout view, fills each item's description from an
 * info provider, and lets callers filter the list by time range, item type and connected servers.
 * Init must come first: it writes the descriptions, then binds the collection. SetFilter and Count
 * read that collection back from the view, so before Init the filter does nothing and the count is
 * zero. A double click on the focused card raises FocusedRowDoubleClick, then HistoryItemClick
 * with the item's id and its group's server id. The focused card is drawn with colors set in
 * OnLoad and kept in static fields that every panel shares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Reporting.Client.API.DataSource.HistoryDataEngine;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.LookAndFeel;
using UserLookAndFeel = DevExpress.LookAndFeel.UserLookAndFeel;
using DevExpress.XtraGrid.Views.Base;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public class HistoryPanel : XtraUserControl
    {
        public HistoryPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Клик по элементу истории
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void HistoryItemClickEventHandler(object sender, HistoryItemClickEventArgs e);

        /// <summary>
        /// Клик по элементу истории
        /// </summary>
        public event HistoryItemClickEventHandler HistoryItemClick;

        /// <summary>
        /// Raised on a double click over the focused card, before HistoryItemClick. It carries no
        /// data, so handlers read the item through GetFocusedHistoryItem.
        /// </summary>
        public event EventHandler FocusedRowDoubleClick;
        private void _OnFocusedRowDoubleClick()
        {
            FocusedRowDoubleClick?.Invoke(this, EventArgs.Empty);

            // The focused item is looked up only when HistoryItemClick has subscribers. Its Guid
            // and its group's ServerGuid become the event's ItemId and ServerId.
            if (HistoryItemClick != null)
            {
                var historyItem = GetFocusedHistoryItem();
                var historyItemGuid = historyItem.Guid;
                var historyItemServerGuid = historyItem.HistoryGroup.ServerGuid;
                HistoryItemClick(this, new HistoryItemClickEventArgs
                    (new HistoryItemButtonData(historyItemGuid, historyItemServerGuid)));
            }
        }

        /// <summary>
        /// Устанавливает доступные списку типы истории
        /// </summary>
        /// <param name="historyItems"></param>
        internal void Init(XPCollection<HistoryItem> historyItems)
        {
            if (historyItems == null)
            {
                throw new ArgumentException("historyItems");
            }

            // Descriptions are written into the items before binding, so the list shows them from
            // its first display.
            _SetDescriptions(historyItems);

            InitList(historyItems);
        }

        /// <summary>
        /// Возвращает элемент истории, выбранный в списке
        /// </summary>
        /// <returns></returns>
        public HistoryItem GetFocusedHistoryItem()
        {
            // Gives null when the focused row is not a HistoryItem, because the cast uses as.
            return m_gv.GetFocusedRow() as HistoryItem;
        }

        #region Формирование списка

        /// <summary>
        /// Формирование списка элементов истории.
        /// </summary>
        /// <param name="historyItems"></param>
        protected void InitList(XPCollection<HistoryItem> historyItems)
        {
            if (historyItems == null)
            {
                throw new ArgumentException("Не указаны данные списка.");
            }

            try
            {
                // BeginUpdate, with EndUpdate in finally, batches the rebinding into one refresh
                // and takes the grid out of update mode even if binding throws.
                m_gd.BeginUpdate();
                // These field names replace the DisplayName, DisplayState and DisplayDescription
                // bindings set in InitializeComponent. The timestamp column, captioned StateName
                // at design time, now shows TimestampValue.
                m_colEventName.FieldName = "HistoryItemTypeValue";
                m_colEventTimestamp.FieldName = "TimestampValue";
                m_colEventDescription.FieldName = "Description";
                m_gd.DataSource = historyItems;
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        #endregion

        #region Переопределенные методы

        /// <summary>
        /// 1. Выбирает цвета выделения для элементов списка.
        /// 2. Устанавливает цвет элементов списка с учетом тем
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                // The colors go into static fields, so each panel's load resets them for every
                // HistoryPanel in the process.
                _focusedBackColor = Color.FromArgb(197, 220, 244);
                _focusedForeColor = Color.DarkBlue;
                // Only under the WindowsXP style is the view background taken from the skin's
                // Control color. Other styles keep the view's own background.
                if (UserLookAndFeel.Default.ActiveStyle == ActiveLookAndFeelStyle.WindowsXP)
                {
                    //Управление цветами тем осуществляется на уровне приложения
                    //Управление цветом данного компонента осуществляется с учетом управления окружающих компонентов
                    var skinDefault = CommonSkins.GetSkin(UserLookAndFeel.Default);
                    m_gv.Appearance.ViewBackground.BackColor = skinDefault.Colors.GetColor(CommonColors.Control);
                }
            }
        }

        #endregion

        /// <summary>
        /// Количество элементов в списке.
        /// </summary>
        public int Count
        {
            get
            {
                // Zero before Init binds a collection, because the data source is then not an
                // XPBaseCollection.
                return (m_gv.DataSource as XPBaseCollection)?.Count ?? 0;
            }
        }

        /// <summary>
        /// Установка фильтров для списка элементов истории
        /// </summary>
        internal void SetFilter(
            long startTimestamp = Int64.MinValue, 
            long endTimestamp = Int64.MaxValue, 
            string entity = null)
        {
            // The defaults span the whole long range and add no type test, so a call with no
            // arguments filters only by server.
            try
            {
                m_gd.BeginUpdate();

                var dataSource = (m_gv.DataSource as XPBaseCollection);
                // With no collection bound there is nothing to filter. The return still passes
                // through finally, so EndUpdate balances BeginUpdate.
                if (dataSource == null)
                {
                    return;
                }
                // Only servers marked connected are kept, so items from other servers drop out of
                // the list.
                var serverIds = MainForm.Global.ServerManager.ServersList
                        .Where(s => s.IsConnected).Select(s => s.ServerId).ToArray();

                string strEntity = "";
                // A null or unknown entity leaves strEntity empty and adds no type condition.
                // RESP_ACPT selects the RESP_ACPT, RESP_RJCT and RESP_ERRS types together.
                if (entity == "MESG_GOT")
                    strEntity = "[<HistoryItem>HistoryItemType] = 'MESG_GOT'";
                else if (entity == "RQST_GOT")
                    strEntity = "[<HistoryItem>HistoryItemType] = 'RQST_GOT'";
                else if (entity == "RESP_ACPT")
                    strEntity = "([<HistoryItem>HistoryItemType] = 'RESP_ACPT' or " +
                        "[<HistoryItem>HistoryItemType] = 'RESP_RJCT' or " +
                        "[<HistoryItem>HistoryItemType] = 'RESP_ERRS')";

                // Example: entity MESG_GOT with range 100 to 200 gives the type test joined by
                // "and" to Timestamp >= 100 and Timestamp <= 200. The two bounds are passed as
                // parameters, not pasted into the text.
                var timestampCondition = DevExpress.Data.Filtering.CriteriaOperator.Parse(
                    strEntity + (strEntity == "" ? "" : " and ") +
                    "[<HistoryItem>Timestamp] >= ? and [<HistoryItem>Timestamp] <= ?",
                    startTimestamp, endTimestamp);
                var serverIdsCondition = new DevExpress.Data.Filtering.InOperator("<HistoryItem>ServerGuid", serverIds);
                // An item stays only if it meets the type and time criteria and its ServerGuid is
                // among the connected servers.
                var filter = new DevExpress.Data.Filtering.GroupOperator(
                    DevExpress.Data.Filtering.GroupOperatorType.And,
                    timestampCondition, serverIdsCondition);
                // The filter is set on the collection itself and replaces any filter from an
                // earlier call.
                dataSource.Filter = filter;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failure while building the criteria
                // leaves the previous filter in place.
                ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// Установка описаний для элементов истории
        /// </summary>
        /// <param name="historyItems"></param>
        private void _SetDescriptions(XPCollection<HistoryItem> historyItems)
        {
            // A new HistoryDataManager over the global data access is created on each call and
            // serves only this loop.
            var engine = new HistoryDataManager(MainForm.Global.DataAccess);

            foreach (var item in historyItems)
            {
                IHistoryItemInfoProvider infoProvider = engine.GetHistoryItemInfoProvider(item);
                // Items for which no provider is found keep their current Description.
                if (infoProvider != null)
                {
                    item.Description = infoProvider.GetDescription();      
                }
            }
        }

        /// <summary>
        /// Оповещение о двойном щелчке по элементу списка.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_gv_DoubleClick(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates, so it is converted to grid client
            // coordinates before the hit test.
            LayoutViewHitInfo hitInfo = m_gv.CalcHitInfo(m_gd.PointToClient(Cursor.Position));
            // A double click on empty space, or on a card other than the focused one, raises
            // nothing.
            if (hitInfo.InCard && hitInfo.RowHandle == m_gv.FocusedRowHandle)
            {
                _OnFocusedRowDoubleClick();
            }
        }

        /// <summary>
        /// Устанавливает текст заголовка группы
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text)
        {
            m_group.Text = text;
        }

        void m_gv_CustomFieldValueStyle(object sender, LayoutViewFieldValueStyleEventArgs e)
        {
            // Rows that are not XPCustomObject get no custom style. The rest go to the virtual
            // hook, which subclasses can override.
            var doc = m_gv.GetRow(e.RowHandle) as XPCustomObject;
            if (doc == null)
            {
                return;
            }

            ApplyCustomFieldValueStyle(doc, e);
        }

        /// <summary>
        /// Установка стилей для отдельных элементов в записи
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="e"></param>
        protected virtual void ApplyCustomFieldValueStyle(XPCustomObject doc, LayoutViewFieldValueStyleEventArgs e)
        {
            // Only the focused card is restyled: every field gets the focused back color, and the
            // event name field also gets the focused fore color.
            if (e.RowHandle == m_gv.FocusedRowHandle)
            {
                if (e.Column == m_colEventName)
                {
                    e.Appearance.ForeColor = _focusedForeColor;
                }
                e.Appearance.BackColor = _focusedBackColor;
            }

        }

        #region Реализация IDispose

        protected override void Dispose(Boolean disposing)
        {
            // The components container is disposed only on an explicit dispose, and only when it
            // exists.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Инициализация компоненты

        /// <summary>
        /// Группа с заголовком, содержащая список элементов истории
        /// </summary>
        private GroupControl m_group;
        /// <summary>
        /// Список элементов истории
        /// </summary>
        private GridControl m_gd;
        /// <summary>
        /// Отображение списка элементов истории
        /// </summary>
        protected LayoutView m_gv;
        /// <summary>
        /// Название события истории
        /// </summary>
        private LayoutViewColumn m_colEventName;
        /// <summary>
        /// Название состояния информационного элемента истории
        /// </summary>
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item1;
        /// <summary>
        /// Дата/время появления события истории
        /// </summary>
        private LayoutViewColumn m_colEventTimestamp;
        /// <summary>
        /// Описание состояния информационного элемента истории
        /// </summary>
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item2;
        /// <summary>
        /// The column that InitList binds to the item's Description. Its Item3 field sits below the
        /// name and time fields on the card.
        /// </summary>
        private LayoutViewColumn m_colEventDescription;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item3;
        /// <summary>
        /// Редактор изображений списка
        /// </summary>
        private RepositoryItemPictureEdit m_edtImage;
        /// <summary>
        /// The template card that places Item1 and Item2 side by side at the top and Item3 beneath
        /// them, for every history item.
        /// </summary>
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;

        private IContainer components;

        /// <summary>
        /// Метод инициализации
        /// </summary>
        private void InitializeComponent()
        {
            this.m_group = new DevExpress.XtraEditors.GroupControl();
            this.m_gd = new DevExpress.XtraGrid.GridControl();
            this.m_gv = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.m_colEventName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colEventTimestamp = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item2 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colEventDescription = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item3 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.m_edtImage = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).BeginInit();
            this.m_group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_group
            // 
            this.m_group.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_group.AppearanceCaption.Options.UseFont = true;
            this.m_group.Controls.Add(this.m_gd);
            this.m_group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_group.Location = new System.Drawing.Point(0, 0);
            this.m_group.Name = "m_group";
            this.m_group.Size = new System.Drawing.Size(792, 319);
            this.m_group.TabIndex = 0;
            this.m_group.Text = "(список)";
            // 
            // m_gd
            // 
            this.m_gd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_gd.Location = new System.Drawing.Point(2, 24);
            this.m_gd.MainView = this.m_gv;
            this.m_gd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_gd.Name = "m_gd";
            this.m_gd.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_edtImage});
            this.m_gd.Size = new System.Drawing.Size(788, 293);
            this.m_gd.TabIndex = 1;
            this.m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gv});
            // 
            // m_gv
            // 
            this.m_gv.Appearance.FocusedCardCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_gv.Appearance.FocusedCardCaption.Options.UseBackColor = true;
            this.m_gv.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_gv.CardHorzInterval = 0;
            this.m_gv.CardMinSize = new System.Drawing.Size(380, 50);
            this.m_gv.CardVertInterval = 1;
            this.m_gv.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.m_colEventName,
            this.m_colEventTimestamp,
            this.m_colEventDescription});
            this.m_gv.FieldCaptionFormat = "{0}";
            this.m_gv.GridControl = this.m_gd;
            this.m_gv.Name = "m_gv";
            this.m_gv.OptionsBehavior.AllowExpandCollapse = false;
            this.m_gv.OptionsBehavior.AllowRuntimeCustomization = false;
            this.m_gv.OptionsBehavior.AutoPopulateColumns = false;
            this.m_gv.OptionsBehavior.Editable = false;
            this.m_gv.OptionsBehavior.ScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.m_gv.OptionsBehavior.UseTabKey = false;
            this.m_gv.OptionsCustomization.AllowFilter = false;
            this.m_gv.OptionsCustomization.AllowSort = false;
            this.m_gv.OptionsCustomization.ShowGroupCardCaptions = false;
            this.m_gv.OptionsCustomization.ShowGroupCardIndents = false;
            this.m_gv.OptionsCustomization.ShowGroupCards = false;
            this.m_gv.OptionsCustomization.ShowGroupFields = false;
            this.m_gv.OptionsCustomization.ShowGroupHiddenItems = false;
            this.m_gv.OptionsCustomization.ShowGroupLayout = false;
            this.m_gv.OptionsCustomization.ShowGroupLayoutTreeView = false;
            this.m_gv.OptionsCustomization.ShowGroupView = false;
            this.m_gv.OptionsCustomization.ShowResetShrinkButtons = false;
            this.m_gv.OptionsCustomization.ShowSaveLoadLayoutButtons = false;
            this.m_gv.OptionsFilter.AllowColumnMRUFilterList = false;
            this.m_gv.OptionsFilter.AllowFilterEditor = false;
            this.m_gv.OptionsFilter.AllowMRUFilterList = false;
            this.m_gv.OptionsItemText.TextToControlDistance = 0;
            this.m_gv.OptionsMultiRecordMode.StretchCardToViewWidth = true;
            this.m_gv.OptionsSingleRecordMode.StretchCardToViewWidth = true;
            this.m_gv.OptionsView.AllowHotTrackFields = false;
            this.m_gv.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialCards;
            this.m_gv.OptionsView.ShowCardCaption = false;
            this.m_gv.OptionsView.ShowCardExpandButton = false;
            this.m_gv.OptionsView.ShowCardLines = false;
            this.m_gv.OptionsView.ShowFieldHints = false;
            this.m_gv.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.m_gv.OptionsView.ShowHeaderPanel = false;
            this.m_gv.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.Column;
            this.m_gv.TemplateCard = this.layoutViewCard1;
            this.m_gv.CustomFieldValueStyle += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldValueStyleEventHandler(this.m_gv_CustomFieldValueStyle);
            this.m_gv.DoubleClick += new System.EventHandler(this.m_gv_DoubleClick);
            // 
            // m_colEventName
            // 
            this.m_colEventName.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.m_colEventName.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colEventName.AppearanceCell.Options.UseFont = true;
            this.m_colEventName.AppearanceCell.Options.UseForeColor = true;
            this.m_colEventName.AppearanceCell.Options.UseTextOptions = true;
            this.m_colEventName.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colEventName.FieldName = "DisplayName";
            this.m_colEventName.LayoutViewField = this.Item1;
            this.m_colEventName.Name = "m_colEventName";
            this.m_colEventName.OptionsColumn.AllowFocus = false;
            // 
            // Item1
            // 
            this.Item1.EditorPreferredWidth = 169;
            this.Item1.ImageToTextDistance = 0;
            this.Item1.Location = new System.Drawing.Point(0, 0);
            this.Item1.MaxSize = new System.Drawing.Size(0, 34);
            this.Item1.MinSize = new System.Drawing.Size(1, 34);
            this.Item1.Name = "Item1";
            this.Item1.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.Item1.Size = new System.Drawing.Size(1, 34);
            this.Item1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.Item1.TextSize = new System.Drawing.Size(0, 0);
            this.Item1.TextToControlDistance = 0;
            this.Item1.TextVisible = false;
            // 
            // m_colEventTimestamp
            // 
            this.m_colEventTimestamp.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colEventTimestamp.AppearanceCell.ForeColor = System.Drawing.Color.Green;
            this.m_colEventTimestamp.AppearanceCell.Options.UseFont = true;
            this.m_colEventTimestamp.AppearanceCell.Options.UseForeColor = true;
            this.m_colEventTimestamp.AppearanceCell.Options.UseTextOptions = true;
            this.m_colEventTimestamp.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_colEventTimestamp.Caption = "StateName";
            this.m_colEventTimestamp.FieldName = "DisplayState";
            this.m_colEventTimestamp.LayoutViewField = this.Item2;
            this.m_colEventTimestamp.Name = "m_colEventTimestamp";
            this.m_colEventTimestamp.OptionsColumn.AllowFocus = false;
            // 
            // Item2
            // 
            this.Item2.EditorPreferredWidth = 149;
            this.Item2.Location = new System.Drawing.Point(1, 0);
            this.Item2.MaxSize = new System.Drawing.Size(150, 34);
            this.Item2.MinSize = new System.Drawing.Size(50, 34);
            this.Item2.Name = "Item2";
            this.Item2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 1, 0, 0);
            this.Item2.Size = new System.Drawing.Size(50, 34);
            this.Item2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item2.TextSize = new System.Drawing.Size(0, 0);
            this.Item2.TextToControlDistance = 0;
            this.Item2.TextVisible = false;
            // 
            // m_colEventDescription
            // 
            this.m_colEventDescription.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colEventDescription.AppearanceCell.Options.UseForeColor = true;
            this.m_colEventDescription.AppearanceCell.Options.UseTextOptions = true;
            this.m_colEventDescription.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colEventDescription.Caption = "DisplayDescription";
            this.m_colEventDescription.FieldName = "DisplayDescription";
            this.m_colEventDescription.LayoutViewField = this.Item3;
            this.m_colEventDescription.Name = "m_colEventDescription";
            this.m_colEventDescription.OptionsColumn.AllowFocus = false;
            // 
            // Item3
            // 
            this.Item3.EditorPreferredWidth = 300;
            this.Item3.Location = new System.Drawing.Point(0, 34);
            this.Item3.MaxSize = new System.Drawing.Size(0, 16);
            this.Item3.MinSize = new System.Drawing.Size(1, 16);
            this.Item3.Name = "Item3";
            this.Item3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 1, -1, 0);
            this.Item3.Size = new System.Drawing.Size(51, 16);
            this.Item3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item3.TextSize = new System.Drawing.Size(0, 0);
            this.Item3.TextToControlDistance = 0;
            this.Item3.TextVisible = false;
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "layoutViewTemplateCard";
            this.layoutViewCard1.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.GroupBordersVisible = false;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.Item1,
            this.Item2,
            this.Item3});
            this.layoutViewCard1.Name = "layoutViewTemplateCard";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 0, 1, 0);
            this.layoutViewCard1.Spacing = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewCard1.Text = "TemplateCard";
            // 
            // m_edtImage
            // 
            this.m_edtImage.Name = "m_edtImage";
            // 
            // HistoryPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_group);
            this.Name = "HistoryPanel";
            this.Size = new System.Drawing.Size(792, 319);
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).EndInit();
            this.m_group.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// These are static, so all panels share one pair of focused colors. Both are set in OnLoad
        /// and read in ApplyCustomFieldValueStyle.
        /// </summary>
        private static Color _focusedBackColor;
        private static Color _focusedForeColor;
    }
}
