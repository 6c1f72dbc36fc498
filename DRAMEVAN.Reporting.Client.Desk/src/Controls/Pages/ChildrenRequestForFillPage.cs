/*
 * Displays one request as read-only fields for one participant and lets the user move on to that
 * participant's responses. Init stores the participant id from RequestPageData and then hands the
 * same data to the base page. ShowRequest copies the name, description, deadline, regulator,
 * periodicity and state from the base-held _request into the editors. At run time, OnLoad locks
 * every editor and sets the regulator caption. The "Контролировать" right button then navigates to
 * ChildrenResponsesListPage with the request Guid and the stored participant id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.XtraEditors.SearchControls;
using System.Runtime.InteropServices;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Layout.Export;
using DevExpress.XtraRichEdit;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DevExpress.XtraTabbedMdi;
using DRAMEVAN.Tools.Crypto;
using System.Media;
using DevExpress.Utils;
using PELMEDOR.Tools.Client;
using DevExpress.XtraLayout.Customization;
using DRAMEVAN.Tools.Client.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Страница просмотра запроса вышестоящей организации
    /// </summary>
    internal class ChildrenRequestForFillPage : BaseRequestForFillPage
    {
        /// <summary>
        /// Stays null unless something assigns it, since InitializeComponent here never does;
        /// Dispose checks for null before releasing it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Fills m_panelTop and holds all six editors plus the groups button, each positioned by a
        /// layout item under m_layoutRoot rather than by its own Location.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraEditors.TextEdit m_edtName;
        private DevExpress.XtraEditors.TextEdit m_edtState;
        private DevExpress.XtraEditors.TextEdit m_edtEndDate;
        private DevExpress.XtraEditors.MemoEdit m_edtDescription;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        /// <summary>
        /// Shows _request.ServerName, but its layout item is captioned as the regulator, so users
        /// see the server under the regulator label.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit m_edtServer;
        /// <summary>
        /// Layout item around m_edtServer; its caption is set again in _ViewCustomizations, so
        /// changing the designer text alone has no effect at run time.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlItem m_lciServer;
        /// <summary>
        /// Starts with the designer value "Единовременный", which ShowRequest keeps whenever the
        /// request's Periodicity is empty.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit m_edtPeriodicity;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        /// <summary>
        /// No Click handler is attached in this class, and its layout item is hidden on every
        /// ShowRequest.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton m_sbtnEditGroups;
        /// <summary>
        /// Wraps m_sbtnEditGroups; making it visible again also means giving the button a handler.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlItem m_lcReceverGroups;

        /// <summary>
        /// One shared navigation item for all instances; the caption text and icon shown in
        /// navigation come from here.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(
            "ChildrenRequestForFillPage",
            "Мониторинг дочерней организации",
            "Выберите, пожалуйста, шаблон или дополнительные материалы для просмотра или нажмите кнопку \"Контролировать\" для согласования отчетности.",
            Properties.Resources.invoice_down_64);

        /// <summary>
        /// Элемент навигации страницы
        /// </summary>
        internal override NavigationItem ThisNavItem
        {
            // Every instance returns the same static item, so all pages of this kind share one
            // navigation caption, hint and icon.
            get { return ChildrenRequestForFillPage.NavItem; }
        }

        /// <summary>
        /// Это запрос
        /// </summary>
        internal override bool IsRequest
        {
            get { return true; }
        }

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        internal override void Init(object pageData)
        {
            // ParticipantGuid must be taken from the page data before base.Init runs; pageData
            // must be a RequestPageData or the cast throws.
            ParticipantGuid = ((RequestPageData)pageData).ParticipantGuid;

            base.Init(pageData);
        }

        /// <summary>
        /// Показать запрос
        /// </summary>
        protected override void ShowRequest()
        {
            // Each field is overwritten on every call, so the same page instance can be reused for
            // another request; _request must already be set by the base class when this runs.
            m_edtName.Text = _request.Name;
            m_edtDescription.Text = _request.Description;
            m_edtEndDate.Text = _request.EndDateDescription;
            m_edtServer.Text = _request.ServerName;
            // When the request has no periodicity the field keeps its current text, which at first
            // display is the designer default "Единовременный"; only a non-empty Periodicity
            // replaces it with PeriodicityName.
            m_edtPeriodicity.Text = Utils.IsEmpty(_request.Periodicity) ? m_edtPeriodicity.Text : _request.PeriodicityName;
            // The state name is built with the regulator wording passed in lower case, so the
            // state reads relative to the regulator rather than the participant.
            m_edtState.Text = _request.GetStateName("Регулятором".ToLower());

            // The tooltip is only set, never cleared, so if ShowRequest runs again for a request
            // with an empty comment the previous request's tooltip stays on the state field.
            if (!Utils.IsEmpty(_request.StateComment))
            {
                // The tooltip's title is fixed, its body is the state comment and it has a
                // comments icon; for example, a StateComment of "returned for revision" appears
                // only when hovering over the state field.
                m_edtState.SuperTip = _CreateSuperTip(
                    "Состояние мониторинга",
                    _request.StateComment,
                    Properties.Resources.comments_32);
            }

            // The receiver groups item is hidden every time a request is shown, so the groups
            // button never appears on this page even though the designer adds it to the layout.
            m_lcReceverGroups.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        }

        /// <summary>
        /// Вход в поле по клику
        /// </summary>
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            // Shared by the name, state, deadline and description fields; the base class decides
            // what entering a field does.
            OnTextEditEnter(sender);
        }

        /// <summary>
        /// Правая кнопка
        /// </summary>
        protected override void OnRightButtonClick()
        {
            // The responses list is opened for the same request and participant, so both _request
            // and ParticipantGuid must be set before the right button can be used.
            MainForm.Global.NavigateTo(ChildrenResponsesListPage.NavItem, true, new RequestPageData(_request.Guid, ParticipantGuid));
        }

        /// <summary>
        /// Загрузка страницы
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Base loading runs first, so anything the base class sets up on load is in place
            // before the editors are disabled.
            base.OnLoad(e);
            if (!DesignMode)
            {
                // Fields are made read-only at load rather than in the designer, and only at run
                // time, so the designer can still edit them.
                EditorHelpers.EnableEditControl(false, m_edtName, m_edtDescription, m_edtEndDate, m_edtState, m_edtServer, m_edtPeriodicity);
                _ViewCustomizations();
            }
        }

        /// <summary>
        /// Переименовать надпись "Сервер" - в "Регулятор"
        /// </summary>
        private void _ViewCustomizations()
        {
            // The caption is set again at run time so that the regulator wording holds even if the
            // designer text for this item changes.
            m_lciServer.Text = "Регулятор";
        }

        ///<summary>
        /// Конструктор. 
        /// </summary>
        public ChildrenRequestForFillPage()
        {
            // The base constructor runs before this body, so the m_panelTop, m_panelContent and
            // m_panelButtons panels used by InitializeComponent already exist when it adds
            // m_layout and relabels m_btnRight.
            InitializeComponent();
        }

        /// <summary>
        /// Очистка ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Own components are released only on an explicit dispose; base.Dispose is called in
            // both cases so the base panels are cleaned up too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Auto-generated Code

        /// <summary>
        /// Загрузка компонентов  формы
        /// </summary>
        private void InitializeComponent()
        {
            m_layout = new DevExpress.XtraLayout.LayoutControl();
            m_sbtnEditGroups = new DevExpress.XtraEditors.SimpleButton();
            m_edtPeriodicity = new DevExpress.XtraEditors.TextEdit();
            m_edtName = new DevExpress.XtraEditors.TextEdit();
            m_edtState = new DevExpress.XtraEditors.TextEdit();
            m_edtEndDate = new DevExpress.XtraEditors.TextEdit();
            m_edtServer = new DevExpress.XtraEditors.TextEdit();
            m_edtDescription = new DevExpress.XtraEditors.MemoEdit();
            m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            m_lciServer = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            m_lcReceverGroups = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(m_panelTop)).BeginInit();
            m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
            m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
            m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_layout)).BeginInit();
            m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_edtPeriodicity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtEndDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lcReceverGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
            SuspendLayout();
            // 
            // m_panelTop
            // 
            m_panelTop.Controls.Add(m_layout);
            // 
            // m_btnRight
            // 
            m_btnRight.Text = "Контролировать";
            // 
            // m_layout
            // 
            m_layout.AllowCustomization = false;
            m_layout.Controls.Add(m_sbtnEditGroups);
            m_layout.Controls.Add(m_edtPeriodicity);
            m_layout.Controls.Add(m_edtName);
            m_layout.Controls.Add(m_edtState);
            m_layout.Controls.Add(m_edtEndDate);
            m_layout.Controls.Add(m_edtServer);
            m_layout.Controls.Add(m_edtDescription);
            m_layout.Dock = DockStyle.Fill;
            m_layout.Location = new Point(0, 0);
            m_layout.Name = "m_layout";
            m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(47, 170, 250, 350);
            m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.CustomSize;
            m_layout.OptionsView.HighlightFocusedItem = true;
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new Size(896, 127);
            m_layout.TabIndex = 4;
            m_layout.Text = "layoutControl1";
            // 
            // m_sbtnEditGroups
            // 
            m_sbtnEditGroups.Image = Properties.Resources.file_text_ok_16;
            m_sbtnEditGroups.Location = new Point(866, 98);
            m_sbtnEditGroups.Name = "m_sbtnEditGroups";
            m_sbtnEditGroups.Size = new Size(26, 22);
            m_sbtnEditGroups.StyleController = m_layout;
            m_sbtnEditGroups.TabIndex = 10;
            m_sbtnEditGroups.ToolTip = "Назначить видимость текущего запроса сотрудникам конкретных отделов";
            m_sbtnEditGroups.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Information;
            m_sbtnEditGroups.ToolTipTitle = "Видимость запроса";
            // 
            // m_edtPeriodicity
            // 
            m_edtPeriodicity.EditValue = "Единовременный";
            m_edtPeriodicity.Location = new Point(381, 98);
            m_edtPeriodicity.Name = "m_edtPeriodicity";
            m_edtPeriodicity.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtPeriodicity.Properties.Appearance.Options.UseFont = true;
            m_edtPeriodicity.Properties.Appearance.Options.UseTextOptions = true;
            m_edtPeriodicity.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            m_edtPeriodicity.Size = new Size(124, 22);
            m_edtPeriodicity.StyleController = m_layout;
            m_edtPeriodicity.TabIndex = 9;
            // 
            // m_edtName
            // 
            m_edtName.EditValue = "Предложения по увеличению предельных индексов - 2009";
            m_edtName.Location = new Point(87, 4);
            m_edtName.Name = "m_edtName";
            m_edtName.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtName.Properties.Appearance.Options.UseFont = true;
            m_edtName.Size = new Size(469, 22);
            m_edtName.StyleController = m_layout;
            m_edtName.TabIndex = 7;
            m_edtName.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtState
            // 
            m_edtState.EditValue = "На заполнение";
            m_edtState.Location = new Point(87, 98);
            m_edtState.Name = "m_edtState";
            m_edtState.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtState.Properties.Appearance.Options.UseFont = true;
            m_edtState.Properties.Appearance.Options.UseTextOptions = true;
            m_edtState.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            m_edtState.Size = new Size(178, 22);
            m_edtState.StyleController = m_layout;
            m_edtState.TabIndex = 6;
            m_edtState.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtEndDate
            // 
            m_edtEndDate.EditValue = "06.03.2009, осталось 35 дн.";
            m_edtEndDate.Location = new Point(561, 98);
            m_edtEndDate.Name = "m_edtEndDate";
            m_edtEndDate.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtEndDate.Properties.Appearance.Options.UseFont = true;
            m_edtEndDate.Properties.Appearance.Options.UseTextOptions = true;
            m_edtEndDate.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            m_edtEndDate.Size = new Size(234, 22);
            m_edtEndDate.StyleController = m_layout;
            m_edtEndDate.TabIndex = 6;
            m_edtEndDate.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtServer
            // 
            m_edtServer.EditValue = "Региональный сервер";
            m_edtServer.Location = new Point(669, 4);
            m_edtServer.Name = "m_edtServer";
            m_edtServer.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtServer.Properties.Appearance.Options.UseFont = true;
            m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            m_edtServer.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            m_edtServer.Size = new Size(223, 22);
            m_edtServer.StyleController = m_layout;
            m_edtServer.TabIndex = 8;
            // 
            // m_edtDescription
            // 
            m_edtDescription.Location = new Point(87, 34);
            m_edtDescription.Name = "m_edtDescription";
            m_edtDescription.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDescription.Properties.Appearance.Options.UseFont = true;
            m_edtDescription.Size = new Size(805, 56);
            m_edtDescription.StyleController = m_layout;
            m_edtDescription.TabIndex = 4;
            m_edtDescription.UseOptimizedRendering = true;
            m_edtDescription.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_layoutRoot
            // 
            m_layoutRoot.AllowDrawBackground = false;
            m_layoutRoot.AllowHide = false;
            m_layoutRoot.AppearanceGroup.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            m_layoutRoot.AppearanceGroup.Options.UseTextOptions = true;
            m_layoutRoot.AppearanceGroup.TextOptions.HAlignment = HorzAlignment.Far;
            m_layoutRoot.AppearanceItemCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = HorzAlignment.Far;
            m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, layoutControlItem4, layoutControlItem5, m_lciServer, layoutControlItem2, m_lcReceverGroups, layoutControlItem3 });
            m_layoutRoot.Location = new Point(0, 0);
            m_layoutRoot.Name = "m_layoutRoot";
            m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutRoot.Size = new Size(896, 127);
            m_layoutRoot.Text = "m_layoutRoot";
            m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = m_edtDescription;
            layoutControlItem1.CustomizationFormText = "Название";
            layoutControlItem1.Location = new Point(0, 30);
            layoutControlItem1.MaxSize = new Size(0, 64);
            layoutControlItem1.MinSize = new Size(100, 34);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem1.Size = new Size(896, 64);
            layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            layoutControlItem1.Text = "Описание";
            layoutControlItem1.TextSize = new Size(75, 16);
            layoutControlItem1.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = m_edtState;
            layoutControlItem4.CustomizationFormText = "Состояние";
            layoutControlItem4.Location = new Point(0, 94);
            layoutControlItem4.MaxSize = new Size(0, 30);
            layoutControlItem4.MinSize = new Size(195, 30);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem4.Size = new Size(269, 33);
            layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            layoutControlItem4.Text = "Состояние";
            layoutControlItem4.TextSize = new Size(75, 16);
            layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = m_edtName;
            layoutControlItem5.CustomizationFormText = "Мониторинг";
            layoutControlItem5.Location = new Point(0, 0);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem5.Size = new Size(560, 30);
            layoutControlItem5.Text = "Мониторинг";
            layoutControlItem5.TextSize = new Size(75, 16);
            layoutControlItem5.TextToControlDistance = 8;
            // 
            // m_lciServer
            //
            m_lciServer.AppearanceItemCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            m_lciServer.AppearanceItemCaption.Options.UseFont = true;
            m_lciServer.AppearanceItemCaption.Options.UseTextOptions = true;
            m_lciServer.AppearanceItemCaption.TextOptions.HAlignment = HorzAlignment.Far;
            m_lciServer.Control = m_edtServer;
            m_lciServer.CustomizationFormText = "Регулятор";
            m_lciServer.Location = new Point(560, 0);
            m_lciServer.Name = "m_lciServer";
            m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciServer.Size = new Size(336, 30);
            m_lciServer.Text = "Регулятор";
            m_lciServer.TextSize = new Size(97, 16);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = m_edtPeriodicity;
            layoutControlItem2.CustomizationFormText = "Периодичность";
            layoutControlItem2.Location = new Point(269, 94);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem2.Size = new Size(240, 33);
            layoutControlItem2.Text = "Периодичность";
            layoutControlItem2.TextSize = new Size(100, 20);
            // 
            // m_lcReceverGroups
            // 
            m_lcReceverGroups.Control = m_sbtnEditGroups;
            m_lcReceverGroups.CustomizationFormText = "Отделы";
            m_lcReceverGroups.Location = new Point(799, 94);
            m_lcReceverGroups.Name = "m_lcReceverGroups";
            m_lcReceverGroups.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lcReceverGroups.Size = new Size(97, 33);
            m_lcReceverGroups.Text = "Отделы";
            m_lcReceverGroups.TextSize = new Size(55, 20);
            m_lcReceverGroups.TextToControlDistance = 8;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = m_edtEndDate;
            layoutControlItem3.CustomizationFormText = "Срок";
            layoutControlItem3.Location = new Point(509, 94);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem3.Size = new Size(290, 33);
            layoutControlItem3.Text = "Срок";
            layoutControlItem3.TextSize = new Size(40, 16);
            layoutControlItem3.TextToControlDistance = 8;
            // 
            // ChildrenRequestForFillPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Name = "ChildrenRequestForFillPage";
            ((System.ComponentModel.ISupportInitialize)(m_panelTop)).EndInit();
            m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
            m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_layout)).EndInit();
            m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_edtPeriodicity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtEndDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lcReceverGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
            ResumeLayout(false);

        }
        #endregion
    }
}
