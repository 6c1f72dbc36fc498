/*
 * Shows one request together with several of its responses on one page, each response carrying a
 * single main file, and drives a two-step sign-then-send workflow through one bottom-right button.
 * ShowResponse fills read-only request fields and merges the responses' comments into one box.
 * SaveResponseParameters writes that box back into every response, and _SaveData commits the unit
 * of work. UpdateBottomRightButton sets the button's label, image and enabled state from the most
 * recent file version states of all responses. A click either signs every unsigned file and saves
 * (hashing, signing, compressing and preparing the chunked transfer in _SignFileContent), or, once
 * nothing needs signing, saves, checks the required comment, and passes the Guids of signed
 * responses to the upload form before reloading server data. Every state check goes through
 * _GetSingleResponseFile, which throws unless each response has exactly one main file.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Columns;

    using DevExpress.Xpo;
    using DevExpress.XtraEditors.Controls;

    using DRAMEVAN.Reporting.Client.Desk.Forms;
    using RemoteServer = DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
    using DRAMEVAN.Reporting.Client.API.Misc;
    using DRAMEVAN.Reporting.Client.DataSource;
    using DRAMEVAN.Tools.Common.Helpers;
    using Logging = DRAMEVAN.Tools.Common.Helpers.Logging;
    using DRAMEVAN.Tools.Common.FileManagement;
    using DevExpress.XtraLayout;
    using DRAMEVAN.Tools.Client.Helpers;
    using DRAMEVAN.Tools.Client.Helpers.AppHelpers.Print;
    using DRAMEVAN.Reporting.Client.API.DataSource;

    using DRAMEVAN.Reporting.Client.Proxy;

    /// <summary>
    /// Overrides the base page's display, save and right-button hooks so that they act on all
    /// responses in _responses together.
    /// </summary>
    internal class BaseMultipleResponsesPage : BaseResponsePage
    {
        protected DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        protected DevExpress.XtraLayout.LayoutControl m_layout;
        protected DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        protected DevExpress.XtraEditors.TextEdit m_edtRequestName;
        protected DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        protected DevExpress.XtraEditors.MemoEdit m_edtRequestDescription;
        protected DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        protected DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        protected DevExpress.XtraEditors.TextEdit m_edtEndDate;
        protected DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        /// <summary>
        /// The one comments editor for all responses; its trimmed text is copied into each response
        /// on save, and the send path later reads it back from the responses.
        /// </summary>
        protected DevExpress.XtraEditors.MemoEdit m_edtComments;
        protected DevExpress.XtraLayout.LayoutControlItem m_lciComments;
        protected DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        /// <summary>
        /// Shows the request's server name; the designer disables it, and OnLoad relabels its
        /// layout item.
        /// </summary>
        private TextEdit m_edtServer;
        private LayoutControlItem m_lciServer;

        /// <summary>
        /// Fills the header editors from _request and the comment box from _responses, with no null
        /// check on _responses, so the collection must be set before this runs. Example: comments
        /// "A", "", "A" and "B" show as two lines, A and B, because empty comments are dropped and
        /// duplicates appear once; on save, that two-line text goes into all four responses.
        /// </summary>
        protected override void ShowResponse()
        {
            m_edtRequestName.Text = _request.Name;
            m_edtRequestDescription.Text = _request.Description;
            m_edtEndDate.Text = _request.EndDateDescription;
            // The responses share one comment: the box starts with what they hold, so saving keeps it.
            m_edtComments.Text = string.Join(Environment.NewLine, _responses.Select(r => r.Comments).Where(c => !string.IsNullOrEmpty(c)).Distinct());

            m_edtServer.Text = _request.ServerName;
        }

        /// <summary>
        /// Overridden with an empty body, so this page adds no state updates of its own to the base
        /// class's.
        /// </summary>
        protected override void UpdateStates()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first; the DesignMode check after it keeps the runtime setup
            // below out of the designer.
            base.OnLoad(e);

            if (DesignMode)
            {
                return;
            }

            // The "\r\n" splits the caption over two lines; string.Format with no arguments
            // returns the text unchanged.
            m_lciComments.Text = string.Format("Комментарии\r\nк ответам:");

            // The request name, description and end date become read-only, which leaves the
            // comment box as the only enabled editor in the top layout.
            EditorHelpers.EnableEditControl(false, m_edtRequestName, m_edtRequestDescription, m_edtEndDate);

            // Starts in the same orange that UpdateBottomRightButton gives the sign state,
            // matching the designer's "Подписать" caption.
            m_btnRight.BackColor = Color.DarkOrange;

            // Focus goes to the base page's file list rather than to the header editors.
            this.m_responseFiles.Focus();


            _ViewCustomizations();
        }


        /// <summary>
        /// The single comment text is copied into every response, with trailing whitespace removed.
        /// The comparison avoids touching responses whose comment is already equal.
        /// </summary>
        protected override void SaveResponseParameters()
        {
            foreach (Response response in _responses)
            {
                if (response.Comments != m_edtComments.Text.TrimEnd())
                {
                    response.Comments = m_edtComments.Text.TrimEnd();
                }
            }
        }


        protected override bool _SaveData()
        {
            // The comment box is copied into the responses before anything else, even when no
            // transaction is open, so the in-memory responses carry the current text either way.
            SaveResponseParameters();

            // Nothing is saved or checked unless the unit of work is in a transaction; in that
            // case the method still returns true.
            if (Uow.InTransaction)
            {
                // CheckData from the base page can veto the save; then nothing is committed, and
                // false tells the send path to stop.
                if (!CheckData())
                {
                    return false;
                }

                try
                {
                    foreach (Response response in _responses)
                    {
                        // A response gets a Guid the first time it is saved, since the send list
                        // identifies responses by Guid.
                        if (string.IsNullOrEmpty(response.Guid))
                        {
                            response.Guid = Guid.NewGuid().ToString("D");
                        }

                        // A response not yet in the request's collection is attached so that the
                        // commit stores the link; a response already present is not added twice.
                        if (!_request.Responses.Contains(response))
                        {
                            _request.Responses.Add(response);
                        }

                        // Locking is switched off before the commit.
                        Uow.LockingOption = LockingOption.None;

                        response.AdjustState(false);
                    }

                    // One commit covers all responses; if it throws, the catch below logs and
                    // reports the error.
                    Uow.CommitTransaction();

                }
                catch (Exception ex)
                {
                    Logging.ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении " + (IsRequest ? "ответов на запрос." : "заявлениий."), ex);
                    // The error is logged and shown here, then rethrown, so the send path logs and
                    // reports it a second time.
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Three outcomes, checked in this order: with no responses the button is disabled; any
        /// "ADDD" file turns it into the orange sign button; otherwise it is the send button,
        /// enabled only while some file is not yet sent or received. Because both checks call
        /// _GetSingleResponseFile, a response without exactly one main file makes this method
        /// throw.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            if (_responses == null || _responses.Count == 0)
            {
                m_btnRight.Enabled = false;
                return;
            }

            if (_IsShouldBeSigned())
            {
                m_btnRight.Enabled = true;

                m_btnRight.Text = "Подписать";
                m_btnRight.BackColor = Color.DarkOrange;
                m_btnRight.Image = null;
            }
            else 
            {
                // Example: file states SIGN and SENT give false here, so the button stays enabled;
                // SENT and RECV give true, and the button is disabled.
                if (!_IsAllSended())
                {
                    m_btnRight.Enabled = true;

                    m_btnRight.Text = "Отправить...";
                    m_btnRight.Image = Properties.Resources.symbol_upload_20_75;
                    m_btnRight.BackColor = RightBottomButtonBackColor;
                }
                else
                {
                    // The button is disabled, yet its text and image are still set, so it keeps
                    // reading as the send button.
                    m_btnRight.Enabled = false;

                    m_btnRight.Text = "Отправить...";
                    m_btnRight.Image = Properties.Resources.symbol_upload_20_75;
                    m_btnRight.BackColor = RightBottomButtonBackColor;
                }
            }
        }


        private bool _IsShouldBeSigned()
        {
            // "ADDD" marks a file that has been loaded but not signed yet. One such file is enough
            // to keep the page in signing mode.
            return _responses.Select(_GetSingleResponseFile).Any(rf => rf.RecentFileVersionState == "ADDD");
        }

        private bool _IsAllSended()
        {
            // "SENT" and "RECV" both count as sent, so the send button is disabled only when every
            // file is in one of those two states.
            return _responses.Select(_GetSingleResponseFile).All(rf => rf.RecentFileVersionState == "SENT" || rf.RecentFileVersionState == "RECV");
        }

        /// <summary>
        /// Every response on this page must carry exactly one file and it must be the main file;
        /// anything else throws. The state checks and the button logic depend on this rule.
        /// </summary>
        private ResponseFile _GetSingleResponseFile(Response response)
        {
            // A null file list, zero or two files, or a single file not marked as main all fail
            // this check.
            if (response.Files == null ||
                response.Files.Count != 1 ||
                !response.Files[0].IsMainFile)
            {
                throw new Exception("При отправке набора шаблонов у запроса должен быть один главный файл");
            }

            return response.Files[0];
        }


        protected override void OnRightButtonClick()
        {
            // Without this guard an empty list would make _IsShouldBeSigned false and go straight
            // to the send branch.
            if (_responses == null || _responses.Count == 0)
            {
                MsgBox.ShowErrorBox(ParentForm, "Нельзя отправить " + (IsRequest ? "ответы на запрос, в которых" : "заявления, в которых") + " нет загруженых файлов.");
                return;
            }

            // Signing and sending are separate clicks: while any file still needs signing, this
            // click only signs, and sending waits for the next click.
            if (_IsShouldBeSigned())
            {
                try
                {
                    // The wait cursor is set back to the default only after the save and the file
                    // list refresh succeed.
                    Cursor.Current = Cursors.WaitCursor;


                    foreach (var response in _responses)
                    {
                        var responseFile = _GetSingleResponseFile(response);

                        if (responseFile.RecentFileVersionState == "ADDD")
                        {
                            // Signing works on the most recent version of the file; earlier
                            // versions are left as they are.
                            FileVersion version = responseFile.RecentFileVersion;

                            _SignFileContent(version);

                            // AdjustState(false) runs after the signing call even if
                            // _SignFileContent returned early and left the version unsigned.
                            response.AdjustState(false);
                        }
                    }

                    // Saved at once: a data update reloads the page from the store, and would drop
                    // the signatures and hashes.
                    _SaveData();

                    // The file list is refreshed once after the loop so that it shows the new
                    // states.
                    m_responseFiles.ShowMultipleFiles(_responses);

                    Cursor.Current = Cursors.Default;
                }
                catch (Exception ex)
                {
                    Logging.ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при подписании файлов.", ex);
                }
            }
            else 
            {
                try
                {
                    // Save first so that the shared comment and the new Guids are stored before
                    // the responses are gathered for upload.
                    if (!_SaveData())
                    {
                        return;
                    }

                    // The list holds Guids, which _SaveData assigns when they are missing, rather
                    // than the response objects.
                    var responsesToSend = new List<string>();

                    foreach (var response in _responses)
                    {
                        // Any response with an empty comment stops the whole send when the request
                        // requires a comment; because all responses share one comment, checking
                        // one of them covers them all.
                        if (response.Comments.Trim() == string.Empty && _request.CommentRequired)
                        {
                            MsgBox.ShowWarningBox(
                                ParentForm,
                                "При ответе на данн" + (IsRequest ? "ый запрос" : "ое заявление") + " необходимо добавить комментарий.");
                            return;
                        }

                        // Only signed files are queued for upload; responses in other states are
                        // skipped.
                        if (_GetSingleResponseFile(response).RecentFileVersionState == "SIGN")
                        {
                            responsesToSend.Add(response.Guid);
                        }
                    }

                    // The upload form receives only the Guids collected above, so it gets an empty
                    // list if no file is in the "SIGN" state.
                    UploadResponsesForm.Execute(ParentForm, responsesToSend);

                    // Reload the data that the server changed after the upload.
                    ProcessDataUpdates(RemoteServer.UpdateType.ServerRelated);
                }
                catch (Exception ex)
                {
                    Logging.ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при отправке " + (IsRequest ? "ответа на запрос." : "заявления."), ex);
                }
            }

            // Runs after either branch, including after a caught error, so the button reflects
            // whatever states were reached; the early returns above skip it.
            UpdateBottomButtons();
        }



        /// <summary>
        /// Called for each "ADDD" version from the signing loop. It changes only fv, its transfer
        /// and the transfer store, and leaves the commit to the caller's _SaveData.
        /// </summary>
        private void _SignFileContent(FileVersion fv)
        {
            // Only versions still in the "ADDD" state are signed, so a version that is already
            // signed is never signed twice.
            if (fv == null || fv.RecentState != "ADDD")
            {
                return;
            }


            // The server is looked up from the version, so that server's certificate credentials
            // and system time drive both the check and the signature.
            var server = MainForm.GetServer(PageHelper.GetServerId(fv));

            // A failed certificate check returns quietly, leaving the version unsigned; the caller
            // goes on with the next response.
            if (!CryptoHelper.CheckCertificate(ParentForm, true, server.ClientCertificateCredentials, server.SysTime))
            {
                return;
            }

            // The content must already be in the local persistent store; otherwise the method does
            // nothing and the version stays unsigned.
            if (fv.IsContentLoaded)
            {
                byte[] content = MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(fv.Guid);

                // The hash and the signature cover the raw content, while the transfer hash
                // further down covers the compressed bytes, so the two hashes differ for the same
                // file.
                var contentHash = Hashing.GetHash(content);
                // Servers that allow signing without a certificate get an empty signature array
                // rather than null.
                var certSignature = server.CanSignWithoutCert
                    ? new byte[] { }
                    : CryptoHelper.SignContent(content, server.ClientCertificateCredentials);
                // The content is compressed once, and those bytes feed the transfer store, the
                // part count and the transfer hash.
                var contentZipped = Compression.CompressData(content);

                // The zipped content goes to the transfer store under the transfer's own Guid; the
                // persistent store keeps the uncompressed original.
                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(fv.Transfer.Guid, contentZipped);

                fv.Signature = certSignature;

                // The part size is read from the global settings at signing time, so a later
                // change to the setting affects only versions signed after it.
                fv.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                // Whole parts plus one for any remainder, so a partial last part is still counted.
                // Example: 2,500,000 zipped bytes with a part size of 1,000,000 give 2 + 1 = 3
                // parts. A part size of zero would throw a divide-by-zero here.
                fv.Transfer.TotalPartsCount = (contentZipped.Length / fv.Transfer.PartSize) + ((contentZipped.Length % fv.Transfer.PartSize) > 0 ? 1 : 0);
                // Reset the progress and ticket so that a re-sign starts the upload from the first
                // part.
                fv.Transfer.DonePartsCount = 0;
                fv.Transfer.Ticket = string.Empty;
                fv.Transfer.Hash = Hashing.GetHash(contentZipped);

                fv.Hash = contentHash;

                // The version moves to the "SIGN" state only through this history entry, and only
                // when the content is loaded; with no content nothing is signed and the state
                // stays "ADDD".
                var fsh = new FileStateHistory(Uow)
                              {
                                  State = "SIGN",
                                  StateDate = MainForm.GetServerTime(_request),
                                  Comments = string.Empty
                              };
                // The history entry is added last, after every transfer field has been filled.
                fv.StateHistory.Add(fsh);
            }
        }


        /// <summary>
        /// Sets only the server caption, to the same text the designer already gives it.
        /// </summary>
        private void _ViewCustomizations()
        {
            m_lciServer.Text = "Регулятор"; 
        }


        /// <summary>
        /// The designer-built controls are created here; the runtime setup waits for OnLoad.
        /// </summary>
        public BaseMultipleResponsesPage()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal; the base class then
            // disposes the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseMultipleResponsesPage));
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
            this.m_edtRequestDescription = new DevExpress.XtraEditors.MemoEdit();
            this.m_edtRequestName = new DevExpress.XtraEditors.TextEdit();
            this.m_edtComments = new DevExpress.XtraEditors.MemoEdit();
            this.m_edtEndDate = new DevExpress.XtraEditors.TextEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciComments = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.m_lciServer = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciComments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.Controls.Add(this.m_layout);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = null;
            this.m_btnRight.Text = "Подписать";
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.CustomizationFormText = "Название:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(896, 30);
            this.layoutControlItem5.Text = "Мониторинг:";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem5.TextToControlDistance = 8;
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtServer);
            this.m_layout.Controls.Add(this.m_edtRequestDescription);
            this.m_layout.Controls.Add(this.m_edtRequestName);
            this.m_layout.Controls.Add(this.m_edtComments);
            this.m_layout.Controls.Add(this.m_edtEndDate);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 159);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtServer
            // 
            this.m_edtServer.EditValue = "Региональный сервер";
            this.m_edtServer.Enabled = false;
            this.m_edtServer.Location = new System.Drawing.Point(631, 4);
            this.m_edtServer.Name = "m_edtServer";
            this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServer.Properties.Appearance.Options.UseFont = true;
            this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtServer.Size = new System.Drawing.Size(261, 22);
            this.m_edtServer.StyleController = this.m_layout;
            this.m_edtServer.TabIndex = 10;
            // 
            // m_edtRequestDescription
            // 
            this.m_edtRequestDescription.EditValue = resources.GetString("m_edtRequestDescription.EditValue");
            this.m_edtRequestDescription.Location = new System.Drawing.Point(97, 34);
            this.m_edtRequestDescription.Name = "m_edtRequestDescription";
            this.m_edtRequestDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestDescription.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestDescription.Size = new System.Drawing.Size(795, 40);
            this.m_edtRequestDescription.StyleController = this.m_layout;
            this.m_edtRequestDescription.TabIndex = 6;
            this.m_edtRequestDescription.UseOptimizedRendering = true;
            // 
            // m_edtRequestName
            // 
            this.m_edtRequestName.EditValue = "Предложения по увеличению предельных индексов - 2009";
            this.m_edtRequestName.Location = new System.Drawing.Point(97, 4);
            this.m_edtRequestName.Name = "m_edtRequestName";
            this.m_edtRequestName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestName.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestName.Size = new System.Drawing.Size(421, 22);
            this.m_edtRequestName.StyleController = this.m_layout;
            this.m_edtRequestName.TabIndex = 8;
            // 
            // m_edtComments
            // 
            this.m_edtComments.EditValue = resources.GetString("m_edtComments.EditValue");
            this.m_edtComments.Location = new System.Drawing.Point(97, 112);
            this.m_edtComments.Name = "m_edtComments";
            this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtComments.Properties.Appearance.Options.UseFont = true;
            this.m_edtComments.Size = new System.Drawing.Size(795, 43);
            this.m_edtComments.StyleController = this.m_layout;
            this.m_edtComments.TabIndex = 5;
            this.m_edtComments.UseOptimizedRendering = true;
            // 
            // m_edtEndDate
            // 
            this.m_edtEndDate.EditValue = "06.03.2009, осталось 355 дн.";
            this.m_edtEndDate.Location = new System.Drawing.Point(97, 82);
            this.m_edtEndDate.Name = "m_edtEndDate";
            this.m_edtEndDate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtEndDate.Properties.Appearance.Options.UseFont = true;
            this.m_edtEndDate.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtEndDate.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtEndDate.Size = new System.Drawing.Size(359, 22);
            this.m_edtEndDate.StyleController = this.m_layout;
            this.m_edtEndDate.TabIndex = 9;
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceGroup.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceGroup.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.m_lciComments,
            this.layoutControlItem4,
            this.emptySpaceItem1,
            this.m_lciServer});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 159);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtRequestName;
            this.layoutControlItem1.CustomizationFormText = "Мониторинг:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(522, 30);
            this.layoutControlItem1.Text = "Мониторинг";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(85, 20);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.m_edtRequestDescription;
            this.layoutControlItem2.CustomizationFormText = "Описание:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(896, 48);
            this.layoutControlItem2.Text = "Описание";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(85, 20);
            // 
            // m_lciComments
            // 
            this.m_lciComments.Control = this.m_edtComments;
            this.m_lciComments.CustomizationFormText = "Комментарии:";
            this.m_lciComments.Location = new System.Drawing.Point(0, 108);
            this.m_lciComments.Name = "m_lciComments";
            this.m_lciComments.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciComments.Size = new System.Drawing.Size(896, 51);
            this.m_lciComments.Text = "Комментарии";
            this.m_lciComments.TextSize = new System.Drawing.Size(85, 20);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtEndDate;
            this.layoutControlItem4.CustomizationFormText = "Срок:";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 78);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(460, 30);
            this.layoutControlItem4.Text = "Срок";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(85, 20);
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1.Location = new System.Drawing.Point(460, 78);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(436, 30);
            this.emptySpaceItem1.Text = "emptySpaceItem1";
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // m_lciServer
            // 
            this.m_lciServer.Control = this.m_edtServer;
            this.m_lciServer.CustomizationFormText = "Администрация:";
            this.m_lciServer.Location = new System.Drawing.Point(522, 0);
            this.m_lciServer.Name = "m_lciServer";
            this.m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciServer.Size = new System.Drawing.Size(374, 30);
            this.m_lciServer.Text = "Регулятор";
            this.m_lciServer.TextSize = new System.Drawing.Size(97, 20);
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.CustomizationFormText = "Администрация:";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 78);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(160, 30);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(160, 30);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(160, 30);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.Text = "Администрация:";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem6.TextToControlDistance = 8;
            // 
            // BaseMultipleResponsesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "BaseMultipleResponsesPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciComments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        /// <summary>
        /// Designer component container. InitializeComponent here does not create it, so it may
        /// stay null, which the check in Dispose allows for.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
