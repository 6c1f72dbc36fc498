/*
 * Shows a request's details together with the responses received from child-server participants,
 * narrowed to one participant, and lets the user open one of those responses. Init takes the
 * participant guid from RequestPageData and then hands off to the base page. ShowRequest fills
 * read-only editors from Request and a participant lookup. FilterRequestResponses removes other
 * participants' responses from the request in place. OnLoad locks the editors and puts the
 * response panel into child-response mode, and clicking a response navigates to
 * ChildrenResponsePage with the request and response guids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.DataSource;
using Utils = DRAMEVAN.Tools.Common.Helpers.Utils;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using EditorHelpers = DRAMEVAN.Tools.Client.Helpers.EditorHelpers;
using DRAMEVAN.Reporting.Client.API;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
  /// <summary>
  /// Страница выбора ответа ранее отправленного дочерним сервером.
  /// </summary>
  internal class ChildrenResponsesListPage : BaseRequestForSendPage
  {
    /// <summary>
    /// Страница запроса - выбор полученного у участника запроса.
    /// </summary>
    internal static NavigationItem NavItem = new NavigationItem(
      "ChildrenResponsesListPage", "Выбор ответа", 
      "Выберите ранее отправленный ответ для согласования данных.",
      Properties.Resources.mail_up_64);
    
    /// <summary>
    /// Контейнер компонентов.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Поле ввода идентификатора запроса.
    /// </summary>
    private DevExpress.XtraEditors.TextEdit m_edtName;
    /// <summary>
    /// Поле ввода состояния запроса на регулятора.
    /// </summary>
    private DevExpress.XtraEditors.TextEdit m_edtState;
    /// <summary>
    /// Поле ввода срока исполнения.
    /// </summary>
    private DevExpress.XtraEditors.TextEdit m_edtEndDate;
    /// <summary>
    /// Поле ввода описания.
    /// </summary>
    private DevExpress.XtraEditors.MemoEdit m_edtDescription;
    /// <summary>
    /// Корневая группа расположения.
    /// </summary>
    private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
    /// <summary>
    /// Элемент расположения поля ввода описания.
    /// </summary>
    private DevExpress.XtraLayout.LayoutControlItem m_lciDescription;
    /// <summary>
    /// Элемент отображёния значения состояния регулятора.
    /// </summary>
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
    /// <summary>
    /// Элемент отображения срока.
    /// </summary>
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    /// <summary>
    /// Элемент отображения идентификатора запроса.
    /// </summary>
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;

    /// <summary>
    /// Returns the shared static NavItem, so every instance of this page reports the same
    /// navigation entry.
    /// </summary>
    internal override NavigationItem ThisNavItem
    {
      get { return NavItem; }
    }

    internal override bool IsRequest
    {
      get { return true; }
    }

    /// <summary>
    /// Отобразить страницу.
    /// </summary>
    /// <param name="pageData">Данные страницы.</param>
    internal override void Init(object pageData)
    {
      // pageData must be a RequestPageData, or the cast throws. ShowRequest and
      // FilterRequestResponses both read ParticipantGuid, so it is stored before delegating to
      // base.Init.
      this.ParticipantGuid = ((RequestPageData)pageData).ParticipantGuid;
      base.Init(pageData);
    }

    /// <summary>
    /// Отобразить информацию о запросе.
    /// </summary>
    protected override void ShowRequest()
    {
      // The unit of work lives only for this method; it serves the participant lookup and is
      // disposed when the method ends.
      using (UnitOfWork unitOfWork = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
      {
        XPCollection<Participant> participants = new XPCollection<Participant>(unitOfWork);

        // The participant name comes from looking up ParticipantGuid as a key in the participants
        // collection, so that participant must exist in the messages data.
        m_edtParticipantName.Text = participants.Lookup(this.ParticipantGuid).Name;
        m_edtName.Text = this.Request.Name;

        m_edtDescription.Text = this.Request.Description;
        m_edtEndDate.Text = this.Request.EndDateDescription;
        m_edtState.Text = this.Request.GetStateName("Регулятором".ToLower());
        // A request from the main server shows the fixed label "ФАС"; any other request shows its
        // own ServerName.
        m_edtServer.Text = MainForm.GetServer(this.Request).IsMainServer ? "ФАС" : this.Request.ServerName;
        // When Periodicity is empty, the editor keeps its current text, which at first is the
        // designer default "Единовременный".
        m_edtPeriodicity.Text = Utils.IsEmpty(this.Request.Periodicity) ?
          m_edtPeriodicity.Text : this.Request.PeriodicityName;
        m_edtState.Text = this.Request.GetStateName("Регулятором".ToLower());

        // The tooltip is set only when a state comment exists; otherwise any tooltip already on
        // m_edtState stays as it is.
        if (!Utils.IsEmpty(this.Request.StateComment))
        {
          // Создание подсказки для состояния
          m_edtState.SuperTip = this._CreateSuperTip(
            "Состояние мониторинга", this.Request.StateComment, Properties.Resources.comments_32);
        }
      }
    }

    /// <summary>
    /// Отфильтровать ответы запроса
    /// </summary>
    /// <param name="request">запрос</param>
    protected override void FilterRequestResponses(ref DRAMEVAN.Reporting.Client.DataSource.Request request)
    {
      if (request == null)
        throw new ArgumentException("Не указан запрос для отображения списка ответов.");

      // This unit of work is used only to load User objects for the responses being checked.
      using (UnitOfWork unitOfWork = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
      {
        // The loop walks a ToList copy, so calling Remove on request.Responses inside it does not
        // disturb the enumeration.
        foreach (Response response in request.Responses.ToList())
        {
          // The user key joins the responder guid and the request's server guid with an
          // underscore; for example, responder "a1" on server "s9" gives "a1_s9".
          User user = MainForm.Global.DataAccess.LoadObject<User>(
            unitOfWork, response.ResponderGuid + "_" + request.ServerGuid);

          // A response is removed in two cases: no user was found and the responder guid is filled
          // with a real value, or a user was found whose participant guid is non-empty and differs
          // from ParticipantGuid. Responses with no user and an empty responder guid stay, and so
          // do users with an empty participant guid.
          if ((user == null && 
                !string.IsNullOrEmpty(response.ResponderGuid)
                  && response.ResponderGuid != "00000000-0000-0000-0000-000000000000")
            || 
              (user != null && 
                user.Participant.Guid != ""
                  && this.ParticipantGuid != user.Participant.Guid)
           )
            request.Responses.Remove(response);
        }
      }
    }

    /// <summary>
    /// Обработчик события вхождения фокуса в какое-либо поле редактирования
    /// </summary>
    private void _textEdit_Enter(object sender, EventArgs e)
    {
      // Wired to the Enter event of the name, state, end date and description editors only; the
      // participant, server and periodicity editors do not raise it.
      OnTextEditEnter(sender);
    }

    /// <summary>
    /// Начальная инициализация элемента перед отображением
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // In the designer there is no request data or global state, so initialisation stops after
      // the base call.
      if (DesignMode)
        return;

      // Disables editing in all seven display editors; their values are filled only by
      // ShowRequest.
      EditorHelpers.EnableEditControl(false,
                                m_edtName,
                                m_edtDescription,
                                m_edtEndDate,
                                m_edtState,  
                                m_edtServer,  
                                m_edtPeriodicity,
                                m_edtParticipantName);
      // Представление перед выводом
      this._ViewCustomizations();
    }

    /// <summary>
    /// Логика для представления перед выводом на экран
    /// </summary>
    private void _ViewCustomizations()
    {
      // Sets the server caption at runtime as well, so it does not rely on the designer text
      // alone.
      this.m_lciServer.Text = "Регулятор";
      // Puts the shared response panel into child-response mode for this page.
      this.m_responsePanel.IsChildrenResponces = true;
    }

    /// <summary>
    /// Событие нажатия на ответ/добавление ответа
    /// </summary>
    /// <param name="sender">Объект отправитель события</param>
    /// <param name="e">Данные</param>
    protected override void m_responseList_ResponseClick(object sender, ResponseClickEventArgs e)
    {
      // A click with no response attached passes an empty guid to the next page.
      string responseGuid = e.ResponseData.Response != null ? e.ResponseData.Response.Guid : string.Empty;

      // Only clicks of type Response navigate; any other button type throws, since this page
      // offers no way to add a response.
      if (e.ResponseData.Type == ResponseButtonDataType.Response)
        MainForm.Global.NavigateTo(ChildrenResponsePage.NavItem, true, new ResponsePageData(this.Request.Guid, responseGuid));
      else
        throw new Exception("Неизвестная операция");
    }

    #region Component Designer generated code
    /// <summary>
    /// Конструктор
    /// </summary>
    public ChildrenResponsesListPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Остановка страниицы
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container only on explicit disposal; the base class handles the
      // rest.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_layout = new DevExpress.XtraLayout.LayoutControl();
      this.m_edtParticipantName = new DevExpress.XtraEditors.TextEdit();
      this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
      this.m_edtName = new DevExpress.XtraEditors.TextEdit();
      this.m_edtState = new DevExpress.XtraEditors.TextEdit();
      this.m_edtEndDate = new DevExpress.XtraEditors.TextEdit();
      this.m_edtPeriodicity = new DevExpress.XtraEditors.TextEdit();
      this.m_edtDescription = new DevExpress.XtraEditors.MemoEdit();
      this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
      this.m_lciDescription = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
      this.m_lciServer = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
      ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
      this.m_panelTop.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
      this.m_panelContent.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
      this.m_panelButtons.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
      this.m_layout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtParticipantName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtState.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtPeriodicity.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_lciDescription)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
      this.SuspendLayout();
      // 
      // m_panelTop
      // 
      this.m_panelTop.Controls.Add(this.m_layout);
      this.m_panelTop.Size = new System.Drawing.Size(896, 138);
      // 
      // m_responsePanel
      // 
      this.m_lblDivider.Location = new System.Drawing.Point(4, 142);
      this.m_lblDivider.Size = new System.Drawing.Size(896, 10);
      this.m_responsePanel.Location = new System.Drawing.Point(4, 152);
      this.m_responsePanel.Size = new System.Drawing.Size(896, 280);
      // 
      // m_layout
      // 
      this.m_layout.AllowCustomization = false;
      this.m_layout.Controls.Add(this.m_edtParticipantName);
      this.m_layout.Controls.Add(this.m_edtServer);
      this.m_layout.Controls.Add(this.m_edtName);
      this.m_layout.Controls.Add(this.m_edtState);
      this.m_layout.Controls.Add(this.m_edtEndDate);
      this.m_layout.Controls.Add(this.m_edtPeriodicity);
      this.m_layout.Controls.Add(this.m_edtDescription);
      this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_layout.Location = new System.Drawing.Point(0, 0);
      this.m_layout.MaximumSize = new System.Drawing.Size(896, 140);
      this.m_layout.MinimumSize = new System.Drawing.Size(896, 110);
      this.m_layout.Name = "m_layout";
      this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
      this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
      this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInLayout;
      this.m_layout.OptionsView.HighlightFocusedItem = true;
      this.m_layout.Root = this.m_layoutRoot;
      this.m_layout.Size = new System.Drawing.Size(896, 138);
      this.m_layout.TabIndex = 4;
      this.m_layout.Text = "layoutControl1";
      // 
      // m_edtParticipantName
      // 
      this.m_edtParticipantName.Location = new System.Drawing.Point(87, 4);
      this.m_edtParticipantName.Name = "m_edtParticipantName";
      this.m_edtParticipantName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtParticipantName.Properties.Appearance.Options.UseFont = true;
      this.m_edtParticipantName.Size = new System.Drawing.Size(805, 22);
      this.m_edtParticipantName.StyleController = this.m_layout;
      this.m_edtParticipantName.TabIndex = 12;
      // 
      // m_edtServer
      // 
      this.m_edtServer.EditValue = "Региональный сервер";
      this.m_edtServer.Location = new System.Drawing.Point(658, 34);
      this.m_edtServer.Name = "m_edtServer";
      this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtServer.Properties.Appearance.Options.UseFont = true;
      this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
      this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.m_edtServer.Size = new System.Drawing.Size(234, 22);
      this.m_edtServer.StyleController = this.m_layout;
      this.m_edtServer.TabIndex = 10;
      // 
      // m_edtName
      // 
      this.m_edtName.EditValue = "";
      this.m_edtName.Location = new System.Drawing.Point(87, 34);
      this.m_edtName.Name = "m_edtName";
      this.m_edtName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtName.Properties.Appearance.Options.UseFont = true;
      this.m_edtName.Size = new System.Drawing.Size(458, 22);
      this.m_edtName.StyleController = this.m_layout;
      this.m_edtName.TabIndex = 7;
      this.m_edtName.Enter += new System.EventHandler(this._textEdit_Enter);
      // 
      // m_edtState
      // 
      this.m_edtState.EditValue = "На заполнение";
      this.m_edtState.Location = new System.Drawing.Point(87, 112);
      this.m_edtState.Name = "m_edtState";
      this.m_edtState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtState.Properties.Appearance.Options.UseFont = true;
      this.m_edtState.Properties.Appearance.Options.UseTextOptions = true;
      this.m_edtState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.m_edtState.Size = new System.Drawing.Size(179, 22);
      this.m_edtState.StyleController = this.m_layout;
      this.m_edtState.TabIndex = 6;
      this.m_edtState.Enter += new System.EventHandler(this._textEdit_Enter);
      // 
      // m_edtEndDate
      // 
      this.m_edtEndDate.EditValue = "06.03.2009, осталось 355 дн.";
      this.m_edtEndDate.Location = new System.Drawing.Point(562, 112);
      this.m_edtEndDate.Name = "m_edtEndDate";
      this.m_edtEndDate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtEndDate.Properties.Appearance.Options.UseFont = true;
      this.m_edtEndDate.Properties.Appearance.Options.UseTextOptions = true;
      this.m_edtEndDate.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.m_edtEndDate.Size = new System.Drawing.Size(330, 22);
      this.m_edtEndDate.StyleController = this.m_layout;
      this.m_edtEndDate.TabIndex = 6;
      this.m_edtEndDate.Enter += new System.EventHandler(this._textEdit_Enter);
      // 
      // m_edtPeriodicity
      // 
      this.m_edtPeriodicity.EditValue = "Единовременный";
      this.m_edtPeriodicity.Location = new System.Drawing.Point(382, 112);
      this.m_edtPeriodicity.Name = "m_edtPeriodicity";
      this.m_edtPeriodicity.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtPeriodicity.Properties.Appearance.Options.UseFont = true;
      this.m_edtPeriodicity.Properties.Appearance.Options.UseTextOptions = true;
      this.m_edtPeriodicity.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.m_edtPeriodicity.Size = new System.Drawing.Size(124, 22);
      this.m_edtPeriodicity.StyleController = this.m_layout;
      this.m_edtPeriodicity.TabIndex = 11;
      // 
      // m_edtDescription
      // 
      this.m_edtDescription.EditValue = "";
      this.m_edtDescription.Location = new System.Drawing.Point(87, 64);
      this.m_edtDescription.Name = "m_edtDescription";
      this.m_edtDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtDescription.Properties.Appearance.Options.UseFont = true;
      this.m_edtDescription.Size = new System.Drawing.Size(805, 40);
      this.m_edtDescription.StyleController = this.m_layout;
      this.m_edtDescription.TabIndex = 4;
      this.m_edtDescription.UseOptimizedRendering = true;
      this.m_edtDescription.Enter += new System.EventHandler(this._textEdit_Enter);
      // 
      // m_layoutRoot
      // 
      this.m_layoutRoot.AllowDrawBackground = false;
      this.m_layoutRoot.AllowHide = false;
      this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
      this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
      this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
      this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
      this.m_layoutRoot.GroupBordersVisible = false;
      this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_lciDescription,
            this.layoutControlItem5,
            this.m_lciServer,
            this.layoutControlItem4,
            this.layoutControlItem3,
            this.layoutControlItem2,
            this.layoutControlItem6});
      this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
      this.m_layoutRoot.Name = "m_layoutRoot";
      this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
      this.m_layoutRoot.Size = new System.Drawing.Size(896, 138);
      this.m_layoutRoot.Text = "m_layoutRoot";
      this.m_layoutRoot.TextVisible = false;
      // 
      // m_lciDescription
      // 
      this.m_lciDescription.Control = this.m_edtDescription;
      this.m_lciDescription.CustomizationFormText = "Название:";
      this.m_lciDescription.Location = new System.Drawing.Point(0, 60);
      this.m_lciDescription.MaxSize = new System.Drawing.Size(0, 48);
      this.m_lciDescription.MinSize = new System.Drawing.Size(100, 48);
      this.m_lciDescription.Name = "m_lciDescription";
      this.m_lciDescription.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.m_lciDescription.Size = new System.Drawing.Size(896, 48);
      this.m_lciDescription.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
      this.m_lciDescription.Text = "Описание";
      this.m_lciDescription.TextSize = new System.Drawing.Size(75, 20);
      this.m_lciDescription.TextToControlDistance = 8;
      // 
      // layoutControlItem5
      // 
      this.layoutControlItem5.Control = this.m_edtName;
      this.layoutControlItem5.CustomizationFormText = "Название:";
      this.layoutControlItem5.Location = new System.Drawing.Point(0, 30);
      this.layoutControlItem5.Name = "layoutControlItem5";
      this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem5.Size = new System.Drawing.Size(549, 30);
      this.layoutControlItem5.Text = "Мониторинг";
      this.layoutControlItem5.TextSize = new System.Drawing.Size(75, 20);
      this.layoutControlItem5.TextToControlDistance = 8;
      // 
      // m_lciServer
      // 
      this.m_lciServer.Control = this.m_edtServer;
      this.m_lciServer.CustomizationFormText = "Регулятор:";
      this.m_lciServer.Location = new System.Drawing.Point(549, 30);
      this.m_lciServer.Name = "m_lciServer";
      this.m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.m_lciServer.Size = new System.Drawing.Size(347, 30);
      this.m_lciServer.Text = "Регулятор";
      this.m_lciServer.TextSize = new System.Drawing.Size(97, 20);
      // 
      // layoutControlItem4
      // 
      this.layoutControlItem4.Control = this.m_edtState;
      this.layoutControlItem4.CustomizationFormText = "Состояние:";
      this.layoutControlItem4.Location = new System.Drawing.Point(0, 108);
      this.layoutControlItem4.MaxSize = new System.Drawing.Size(0, 30);
      this.layoutControlItem4.MinSize = new System.Drawing.Size(195, 30);
      this.layoutControlItem4.Name = "layoutControlItem4";
      this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem4.Size = new System.Drawing.Size(270, 30);
      this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
      this.layoutControlItem4.Text = "Состояние";
      this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
      this.layoutControlItem4.TextSize = new System.Drawing.Size(75, 20);
      this.layoutControlItem4.TextToControlDistance = 8;
      // 
      // layoutControlItem3
      // 
      this.layoutControlItem3.Control = this.m_edtEndDate;
      this.layoutControlItem3.CustomizationFormText = "Срок:";
      this.layoutControlItem3.Location = new System.Drawing.Point(510, 108);
      this.layoutControlItem3.MaxSize = new System.Drawing.Size(0, 30);
      this.layoutControlItem3.MinSize = new System.Drawing.Size(300, 30);
      this.layoutControlItem3.Name = "layoutControlItem3";
      this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem3.Size = new System.Drawing.Size(386, 30);
      this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
      this.layoutControlItem3.Text = "Срок";
      this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
      this.layoutControlItem3.TextSize = new System.Drawing.Size(40, 20);
      this.layoutControlItem3.TextToControlDistance = 8;
      // 
      // layoutControlItem2
      // 
      this.layoutControlItem2.Control = this.m_edtPeriodicity;
      this.layoutControlItem2.CustomizationFormText = "Периодичность:";
      this.layoutControlItem2.Location = new System.Drawing.Point(270, 108);
      this.layoutControlItem2.Name = "layoutControlItem2";
      this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem2.Size = new System.Drawing.Size(240, 30);
      this.layoutControlItem2.Text = "Периодичность";
      this.layoutControlItem2.TextSize = new System.Drawing.Size(100, 20);
      // 
      // layoutControlItem6
      // 
      this.layoutControlItem6.Control = this.m_edtParticipantName;
      this.layoutControlItem6.CustomizationFormText = "Участник:";
      this.layoutControlItem6.Location = new System.Drawing.Point(0, 0);
      this.layoutControlItem6.Name = "layoutControlItem6";
      this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem6.Size = new System.Drawing.Size(896, 30);
      this.layoutControlItem6.Text = "Участник";
      this.layoutControlItem6.TextSize = new System.Drawing.Size(75, 20);
      // 
      // ChildrenResponsesListPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "ChildrenResponsesListPage";
      ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
      this.m_panelTop.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
      this.m_panelContent.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
      this.m_panelButtons.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
      this.m_layout.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_edtParticipantName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtState.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtPeriodicity.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_lciDescription)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
    /// <summary>
    /// Поле работы с разметкой
    /// </summary>
    public DevExpress.XtraLayout.LayoutControl m_layout;
    /// <summary>
    /// Поле ввода ответившего участника запроса
    /// </summary>
    private TextEdit m_edtParticipantName;
    /// <summary>
    /// Поле ввода имени сервера запроса
    /// </summary>
    private TextEdit m_edtServer;
    /// <summary>
    /// Поле ввода периодичности запроса
    /// </summary>
    private TextEdit m_edtPeriodicity;
    /// <summary>
    /// Метка, отображаемая над полем ввода периодичности запроса
    /// </summary>
    private LayoutControlItem layoutControlItem2;
    /// <summary>
    /// Метка, отображаемая над полем ввода имени сервера запроса
    /// </summary>
    private LayoutControlItem m_lciServer;
    /// <summary>
    /// Layout item that holds the participant name editor in the top row across the full 896-pixel
    /// width.
    /// </summary>
    private LayoutControlItem layoutControlItem6;
    #endregion



  }
}
