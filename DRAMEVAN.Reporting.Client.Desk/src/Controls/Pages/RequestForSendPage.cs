/*
 * Shows a request's details in read-only editors above a response panel, and sends the selected
 * responses when the right button is pressed. Init stores the page data, runs the base
 * initialization and then reapplies any filter saved in the session. ShowRequest fills the editors
 * from Request. OnRightButtonClick passes each selected row to _SendResponse, which checks the
 * comment, the expired-request permission and the files, commits through _SaveData and then opens
 * the upload form. _errMessage is shared state: every failed send overwrites it, and the click
 * handler shows it only when a single response was selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Controls;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal class RequestForSendPage : BaseRequestForSendPage
    {
        /// <summary>
        /// Kept so that OnRightButtonClick can call Init again with the same data after a send.
        /// </summary>
        private object _pageData;

        private System.ComponentModel.IContainer components;
        private LayoutControl m_layout;
        private TextEdit m_edtName;
        private TextEdit m_edtState;
        private TextEdit m_edtEndDate;
        private MemoEdit m_edtDescription;
        private LayoutControlGroup m_layoutRoot;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem4;
        private LayoutControlItem layoutControlItem5;
        private TextEdit m_edtServer;
        private LayoutControlItem m_lciServer;

        /// <summary>
        /// Static, so all instances share one item. It is the key under which
        /// PageHelper.AllPagesFilterParams stores this page's filter, so a saved filter is found
        /// again whenever the page is initialized.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(
            "RequestForSendPage", "Мониторинг",
            "Создайте, пожалуйста, новый ответ на запрос или выберите ранее отправленный ответ для отправки изменений.",
            Resources.mail_up_64);

        /// <summary>
        /// Text of the most recent failure. _SendResponse sets it before each false return, and
        /// OnRightButtonClick reads it only when exactly one response was processed.
        /// </summary>
        private string _errMessage = "";

        /// <summary>
        /// Every instance returns the same static item, so they all read the same session filter.
        /// </summary>
        internal override NavigationItem ThisNavItem { get { return NavItem; } }
        /// <summary>
        /// Selects the "response to a request" branch of each message that _SaveData and
        /// _SendResponse build.
        /// </summary>
        internal override bool IsRequest { get { return true; } }

        
        public RequestForSendPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filter values saved in the session for this page replace the defaults. Without them the
        /// panel filter is left untouched, and the defaults of "ALLA" and an unbounded date range
        /// go unused.
        /// </summary>
        internal override void Init(object pageData)
        {
            _pageData = pageData;

            // The base overload runs with the same data before the session filter is applied, so
            // SetFilter below acts on what it set up.
            Init(pageData, true);

            List<string> states = new List<string> { "ALLA" };

            DateTime end = DateTime.MaxValue;
            DateTime start = DateTime.MinValue;

            // сначала пытаюсь взять параметры фильтра из сессии
            if (PageHelper.AllPagesFilterParams.ContainsKey(ThisNavItem))
            {
                if (PageHelper.AllPagesFilterParams[ThisNavItem].ContainsKey("start"))
                {
                    start = PageHelper.AllPagesFilterParams[ThisNavItem]["start"].RelayValue.ToDateTime();
                }
                if (PageHelper.AllPagesFilterParams[ThisNavItem].ContainsKey("end"))
                {
                    end = PageHelper.AllPagesFilterParams[ThisNavItem]["end"].RelayValue.ToDateTime();
                }
                if (PageHelper.AllPagesFilterParams[ThisNavItem].ContainsKey("states"))
                {
                    // The cast throws if the stored value is not a List<string>.
                    states = (List<string>)PageHelper.AllPagesFilterParams[ThisNavItem]["states"].RelayValue;
                }
                // Example: if the session holds only "start", the panel gets ["ALLA"], that start
                // date and DateTime.MaxValue as the end.
                m_responsePanel.SetFilter(states, start, end);
            }

            m_btnRight.Text = "Отправить";
            // Recomputed on every Init, including the reload after sending, because row states may
            // have changed.
            _UpdateRightButton();
        }

        protected override void ShowRequest()
        {
            // Request is the request the base page has already loaded.
            m_edtName.Text = Request.Name;
            m_edtDescription.Text = Request.Description;
            m_edtEndDate.Text = Request.EndDateDescription;
            m_edtState.Text = Request.GetStateName("Регулятором".ToLower());
            m_edtServer.Text = Request.ServerName;

            // выводим состояние мониторинга
            m_edtState.Text = Request.GetStateName("Регулятором".ToLower());
            
            // The tooltip is added only when a state comment exists; otherwise any earlier tooltip
            // stays in place.
            if (!Request.StateComment.IsEmpty()) m_edtState.SuperTip = _CreateSuperTip("Состояние мониторинга", Request.StateComment, Resources.comments_32);
        }

        protected override void FilterRequestResponses(ref Request request)
        {
            // No page-specific rule is added, so the panel shows whatever the default filter
            // keeps.
            DefaultFilterRequestResponses(ref request);
        }
        
        /// <summary>
        /// Attached to the name, state, end date and description editors, but not to the server
        /// editor.
        /// </summary>
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            OnTextEditEnter(sender);
        }

        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                // Editing is turned off only at run time. In the designer, both this step and the
                // caption change are skipped.
                EditorHelpers.EnableEditControl(false, m_edtName, m_edtDescription, m_edtEndDate, m_edtState, m_edtServer);
                _ViewCustomizations();
            }
        }

        private void _ViewCustomizations()
        {
            m_lciServer.Text = "Регулятор";
        }

        
        /// <summary>
        /// Each selected response is sent in turn and one failure does not stop the rest. Only the
        /// last error text survives, which is why a batch with failures asks the user to retry one
        /// at a time.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            // Example: three selected with one failure gives the warning box; three selected with
            // three failures gives the error box; one selected with one failure shows _errMessage.
            int allErrors = 0;
            int allResponses = 0;
            foreach (Response response in m_responsePanel.GetSelectedRows())
            {
                allResponses++;
                if (!_SendResponse(response)) allErrors++;
            }
            
            // The page is reloaded before the summary so the list shows states after sending. An
            // empty selection shows no message.
            Init(_pageData);
            
            if (allResponses > 0)
            {
                if (allErrors > 0)
                {
                    if (allResponses > 1)
                    {
                        if (allResponses == allErrors) MsgBox.ShowErrorBox(this, "Все ответы не удалось отправить! Чтобы узнать подробности, отправляйте ответы по одному.");
                        else MsgBox.ShowWarningBox(this, "Не все ответы удалось отправить! Чтобы узнать подробности, отправляйте ответы по одному.");
                    }
                    else MsgBox.ShowErrorBox(this, "Ответ не удалось отправить!\n\n" + _errMessage);
                }
                else MsgBox.ShowInfoBox(this, allResponses > 1 ? "Все ответы успешно отправлены." : "Ответ успешно отправлен.");
            }
        }

        /// <summary>
        /// Commits the unit of work only when a transaction is open and the response has content,
        /// giving it a Guid and attaching it to the request first. An empty new response rolls back
        /// instead. It never returns false; failures are logged, shown and rethrown.
        /// </summary>
        private bool _SaveData(Response response)
        {
            // With no open transaction nothing is committed or rolled back, and the method still
            // returns true.
            if (Uow.InTransaction)
            {
                if (!response.IsNewAndEmpty())
                {
                    try
                    {
                        if (string.IsNullOrEmpty(response.Guid))
                        {
                            response.Guid = Guid.NewGuid().ToString("D");
                        }
                        if (!Request.Responses.Contains(response))
                        {
                            Request.Responses.Add(response);
                        }
                        // The state is adjusted before the commit, so the change is saved in the
                        // same transaction.
                        response.AdjustState(false);
                        // Locking is turned off before the commit, so the save does not check for
                        // concurrent changes.
                        Uow.LockingOption = LockingOption.None;
                        Uow.CommitTransaction();
                    }
                    catch (Exception e)
                    {
                        ApplicationLogger.Error(Errors.FormatError(e));
                        MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении " + (IsRequest ? "ответа на запрос." : "заявления."), e);
                        throw;
                    }
                    return true;
                }
                // Discards the pending changes of a response that is new and has no content.
                Uow.RollbackTransaction();
            }
            return true;
        }

        /// <summary>
        /// Sends the response to the server flagged as expired and marks it "EXPR", which blocks
        /// later sends until permission arrives. The new server timestamp and status are kept only
        /// on the local object until _SaveData commits them.
        /// </summary>
        private void _UploadExpiredResponse(Form parentForm, Response response)
        {
            // new Guid throws a FormatException if either stored string is not in a valid Guid
            // format.
            ResponseInfo remoteResponse = new ResponseInfo()
            {
                ResponseId = new Guid(response.Guid),
                RequestId = new Guid(response.Request.Guid),
                Comments = response.Comments,
                Expired = true
            };
            // This call runs first; if it throws, the status is not changed to "EXPR".
            response.ServerTimeStamp = MainForm.Global.ServerManager.UploadResponse(_GetServerId(response), remoteResponse);
            response.AskForRespondStatus = "EXPR";
            // _SendResponse passes null here, so inside a batch this message is not shown.
            if (parentForm != null) MsgBox.ShowInfoBox(parentForm, "Разрешение на отправку ответа на запрос с истекшим сроком запрошено.\r\n\r\nОжидайте решения администратора.");
        }

        /// <summary>
        /// The server id comes from the owning request's ServerGuid. A response with no request
        /// throws instead of sending to an unknown server.
        /// </summary>
        private string _GetServerId(Response response)
        {
            Request request = response.Request;
            if (request == null) throw new Exception("Не найден запрос, которому принадлежит ответ");
            return request.ServerGuid;
        }

        /// <summary>
        /// Returns true only when the upload form ran without an exception. The checks run in a
        /// fixed order, and the first that fails sets _errMessage and returns false.
        /// </summary>
        private bool _SendResponse(Response response)
        {
            Request request = response.Request;
            // Nothing in OnRightButtonClick catches this, so it ends the whole batch before the
            // page is reloaded.
            if (request == null) throw new Exception("Не найден запрос для ответа");
            
            // This reads the comment flag from the page's Request, not from response.Request, and
            // Trim throws if Comments is null.
            if (response.Comments.Trim() == string.Empty && Request.CommentRequired)
            {
                _errMessage = "При ответе на данн" + (IsRequest ? "ый запрос" : "ое заявление") + " необходимо добавить комментарий.";
                return false;
            }

            // Only an expired request that asks for permission goes through the gate; otherwise an
            // overdue response falls through to the file checks. A response still marked "EXPR" is
            // held back until the administrator decides.
            if (request.EndDate < MainForm.GetServerDate(request) && request.AskForPermssionIfExpired)
            {
                // запрашиваем разрешение на отправку по запросу с истекшим сроком
                if (response.SendPermissionRequired)
                {
                    try
                    {
                        // A null form suppresses the info box, since this runs inside a batch loop
                        // and the outcome reaches the user through _errMessage instead.
                        _UploadExpiredResponse(null, response);
                        // Even a successful permission request returns false below, so it counts
                        // as a failure in the batch summary. A single selection sees the
                        // "permission requested" text as its error message.
                        if (!_SaveData(response)) return false;
                        _errMessage = "Разрешение на отправку ответа на запрос с истекшим сроком запрошено.\r\n\r\nОжидайте решения администратора.";
                    }
                    catch (Exception e)
                    {
                        ApplicationLogger.Error(Errors.FormatError(e));
                        // The exception message becomes the error text shown for a single
                        // selection.
                        _errMessage = e.Message;
                    }
                    return false;
                }
                // Reached only when no new permission request is needed, so a response waiting for
                // a decision stays blocked.
                if (response.AskForRespondStatus == "EXPR")
                {
                    _errMessage =
                        "Разрешение на отправку ответа по истекшему запросу запрошено, но еще не получено.\r\n\r\nДождитесь разрешения администратора.";
                    return false;
                }
            }

            // A response with no files is rejected before the per-file checks.
            if (!response.Files.Any())
            {
                _errMessage = "Нельзя отправить " + (IsRequest ? "ответ на запрос, в который" : "заявление, в которое") + " не загружены файлы.";
                return false;
            }

            // True when at least one file is in "SIGN". Example: a "SIGN" file plus a file in some
            // other non-empty state sets it to true, and the upload goes ahead.
            bool unloadedFilesOnly = false;
            foreach (ResponseFile file in response.Files)
            {
                FileVersion version = file.RecentFileVersion;
                // A file with no version or an empty state counts as not loaded. An "ADDD" state
                // below means loaded but unsigned; either one blocks sending.
                if (version == null || version.RecentState == "")
                {
                    _errMessage = "Нельзя отправить " + (IsRequest ? "ответ на запрос" : "заявление") + ", так как не все файлы загружены.";
                    return false;
                }
                if (version.RecentState == "ADDD")
                {
                    _errMessage = string.Format("Нельзя отправить " + (IsRequest ? "ответ на запрос" : "заявление") + ", так как файл '{0}' не подписан.", version.FileName);
                    return false;
                }
                // Only files in state "SIGN" trigger an upload. If every file has some other
                // non-empty state, nothing is uploaded and the response is reported as already
                // sent.
                unloadedFilesOnly |= version.RecentState == "SIGN";
            }
            // The response is committed before the upload form opens, so the upload works on saved
            // data. An exception from _SaveData counts as a failure of this response only.
            try
            {
                // Any file that is not loaded or not signed has already returned false, so only a
                // response that passed every check is committed.
                if (!_SaveData(response)) return false;
            }
            catch (Exception e)
            {
                // There is no logging here because _SaveData has already logged the error and
                // shown a box before rethrowing.
                _errMessage = e.Message;
                return false;
            }
            if (unloadedFilesOnly)
            {
                try
                {
                    // response.Guid is set at this point, because _SaveData assigns one when it is
                    // empty.
                    UploadResponseForm.Execute(ParentForm, response.Guid, true);
                    return true;
                }
                catch (Exception e)
                {
                    ApplicationLogger.Error(Errors.FormatError(e));
                    _errMessage = e.Message;
                    return false;
                }
            }
            
            // Reached when every file has a non-empty state other than "SIGN" and "ADDD". This
            // counts as a failure in the batch summary.
            _errMessage = IsRequest ? "Ответ на запрос уже был отправлен ранее." : "Заявление уже было отправлено ранее.";
            return false;
        }
        
        /// <summary>
        /// Wired to the panel in InitializeComponent, so the button follows every change of
        /// selection.
        /// </summary>
        private void m_responsePanel_SelectionChanged(object sender, EventArgs e)
        {
            _UpdateRightButton();
        }

        private void _UpdateRightButton()
        {
            // The button is enabled only when at least one selected response is in state "SIGN"
            // and the request is not "CNCL".
            if (m_responsePanel.GetSelectedRows().Any(response => response.State == "SIGN" && Request.RequestStatus != "CNCL"))
            {
                m_btnRight.Enabled = true;
                return;
            }
            m_btnRight.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Every BeginInit and SuspendLayout at the top is paired with an EndInit
        /// and ResumeLayout at the bottom. It also places the layout in the inherited m_panelTop
        /// and subscribes to the panel's SelectionChanged. The EditValue texts are placeholders
        /// that ShowRequest overwrites for the server, name, state, end date and description.
        /// </summary>
        private void InitializeComponent()
        {
            m_layout = new LayoutControl();
            m_edtServer = new TextEdit();
            m_edtName = new TextEdit();
            m_edtState = new TextEdit();
            m_edtEndDate = new TextEdit();
            m_edtDescription = new MemoEdit();
            m_layoutRoot = new LayoutControlGroup();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlItem5 = new LayoutControlItem();
            m_lciServer = new LayoutControlItem();
            layoutControlItem4 = new LayoutControlItem();
            layoutControlItem3 = new LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(m_panelTop)).BeginInit();
            m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
            m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
            m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_layout)).BeginInit();
            m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtEndDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
            SuspendLayout();
            // 
            // m_panelTop
            // 
            m_panelTop.Controls.Add(m_layout);
            // 
            // m_responsePanel
            // 
            m_responsePanel.SelectionChanged += new EventHandler(m_responsePanel_SelectionChanged);
            // 
            // m_layout
            // 
            m_layout.AllowCustomization = false;
            m_layout.Controls.Add(m_edtServer);
            m_layout.Controls.Add(m_edtName);
            m_layout.Controls.Add(m_edtState);
            m_layout.Controls.Add(m_edtEndDate);
            m_layout.Controls.Add(m_edtDescription);
            m_layout.Dock = DockStyle.Fill;
            m_layout.Location = new Point(0, 0);
            m_layout.Name = "m_layout";
            m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            m_layout.OptionsView.HighlightFocusedItem = true;
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new Size(896, 111);
            m_layout.TabIndex = 4;
            m_layout.Text = "layoutControl1";
            // 
            // m_edtServer
            // 
            m_edtServer.EditValue = "Региональный сервер";
            m_edtServer.Location = new Point(658, 4);
            m_edtServer.Name = "m_edtServer";
            m_edtServer.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtServer.Properties.Appearance.Options.UseFont = true;
            m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            m_edtServer.Size = new Size(234, 22);
            m_edtServer.StyleController = m_layout;
            m_edtServer.TabIndex = 10;
            // 
            // m_edtName
            // 
            m_edtName.EditValue = "";
            m_edtName.Location = new Point(87, 4);
            m_edtName.Name = "m_edtName";
            m_edtName.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtName.Properties.Appearance.Options.UseFont = true;
            m_edtName.Size = new Size(458, 22);
            m_edtName.StyleController = m_layout;
            m_edtName.TabIndex = 7;
            m_edtName.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtState
            // 
            m_edtState.EditValue = "На заполнение";
            m_edtState.Location = new Point(87, 82);
            m_edtState.Name = "m_edtState";
            m_edtState.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtState.Properties.Appearance.Options.UseFont = true;
            m_edtState.Properties.Appearance.Options.UseTextOptions = true;
            m_edtState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            m_edtState.Size = new Size(317, 22);
            m_edtState.StyleController = m_layout;
            m_edtState.TabIndex = 6;
            m_edtState.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtEndDate
            // 
            m_edtEndDate.EditValue = "06.03.2009, осталось 355 дн.";
            m_edtEndDate.Location = new Point(460, 82);
            m_edtEndDate.Name = "m_edtEndDate";
            m_edtEndDate.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtEndDate.Properties.Appearance.Options.UseFont = true;
            m_edtEndDate.Properties.Appearance.Options.UseTextOptions = true;
            m_edtEndDate.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            m_edtEndDate.Size = new Size(432, 22);
            m_edtEndDate.StyleController = m_layout;
            m_edtEndDate.TabIndex = 6;
            m_edtEndDate.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtDescription
            // 
            m_edtDescription.EditValue = "";
            m_edtDescription.Location = new Point(87, 34);
            m_edtDescription.Name = "m_edtDescription";
            m_edtDescription.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDescription.Properties.Appearance.Options.UseFont = true;
            m_edtDescription.Size = new Size(805, 40);
            m_edtDescription.StyleController = m_layout;
            m_edtDescription.TabIndex = 4;
            m_edtDescription.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_layoutRoot
            // 
            m_layoutRoot.AllowDrawBackground = false;
            m_layoutRoot.AllowHide = false;
            m_layoutRoot.AppearanceGroup.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new BaseLayoutItem[] {
                layoutControlItem1,
                layoutControlItem5,
                m_lciServer,
                layoutControlItem4,
                layoutControlItem3});
            m_layoutRoot.Location = new Point(0, 0);
            m_layoutRoot.Name = "m_layoutRoot";
            m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutRoot.Size = new Size(896, 111);
            m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = m_edtDescription;
            layoutControlItem1.CustomizationFormText = "Название:";
            layoutControlItem1.Location = new Point(0, 30);
            layoutControlItem1.MaxSize = new Size(0, 48);
            layoutControlItem1.MinSize = new Size(100, 48);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem1.Size = new Size(896, 48);
            layoutControlItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem1.Text = "Описание";
            layoutControlItem1.TextSize = new Size(75, 20);
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = m_edtName;
            layoutControlItem5.CustomizationFormText = "Название:";
            layoutControlItem5.Location = new Point(0, 0);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem5.Size = new Size(549, 30);
            layoutControlItem5.Text = "Мониторинг";
            layoutControlItem5.TextSize = new Size(75, 20);
            // 
            // m_lciServer
            // 
            m_lciServer.Control = m_edtServer;
            m_lciServer.CustomizationFormText = "Регулятор:";
            m_lciServer.Location = new Point(549, 0);
            m_lciServer.Name = "m_lciServer";
            m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciServer.Size = new Size(347, 30);
            m_lciServer.Text = "Регулятор";
            m_lciServer.TextSize = new Size(97, 20);
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = m_edtState;
            layoutControlItem4.CustomizationFormText = "Состояние:";
            layoutControlItem4.Location = new Point(0, 78);
            layoutControlItem4.MaxSize = new Size(0, 30);
            layoutControlItem4.MinSize = new Size(195, 30);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem4.Size = new Size(408, 33);
            layoutControlItem4.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem4.Text = "Состояние";
            layoutControlItem4.TextAlignMode = TextAlignModeItem.CustomSize;
            layoutControlItem4.TextSize = new Size(75, 20);
            layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = m_edtEndDate;
            layoutControlItem3.CustomizationFormText = "Срок:";
            layoutControlItem3.Location = new Point(408, 78);
            layoutControlItem3.MaxSize = new Size(0, 30);
            layoutControlItem3.MinSize = new Size(300, 30);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem3.Size = new Size(488, 33);
            layoutControlItem3.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem3.Text = "Срок";
            layoutControlItem3.TextAlignMode = TextAlignModeItem.CustomSize;
            layoutControlItem3.TextSize = new Size(40, 20);
            layoutControlItem3.TextToControlDistance = 8;
            // 
            // RequestForSendPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Name = "RequestForSendPage";
            ((System.ComponentModel.ISupportInitialize)(m_panelTop)).EndInit();
            m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
            m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_layout)).EndInit();
            m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtEndDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
            ResumeLayout(false);
        }
    }
}
