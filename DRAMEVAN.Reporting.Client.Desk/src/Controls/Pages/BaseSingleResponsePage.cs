/*
 * Saves one response or application from the page's unit of work and sends it from the right-hand
 * button. OnRightButtonClick first checks the latest version of every attached file. It then calls
 * _SaveData, which commits the shared Uow transaction only when the response is not new and empty
 * and passes CheckData. Only after a successful save does it open the upload form with the
 * response Guid. IsRequest only switches the message wording between a request response and an
 * application.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraLayout.Customization;
using DevExpress.XtraEditors;


using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using PELMEDOR.Tools.Client.CoreForms;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal class BaseSingleResponsePage: BaseResponsePage
    {
        private System.ComponentModel.IContainer components = null;

        public BaseSingleResponsePage() {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false only when CheckData rejects the data. With no open transaction nothing is
        /// committed, and a new, empty response is rolled back; both cases return true.
        /// </summary>
        protected override bool _SaveData() {
            //сохраняем параметры формы по запросу 
            SaveResponseParameters();
            //если есть какие-то изменения
            if (Uow.InTransaction) {
                if (!_response.IsNewAndEmpty()) {
                    if (!CheckData()) {
                        return false;
                    }
                    //сохраняем ответ на запрос
                    try {
                        // The Guid is assigned once, in the 36-character hyphenated "D" form, and
                        // later passed to the upload form.
                        if (string.IsNullOrEmpty(_response.Guid)) {
                            _response.Guid = Guid.NewGuid().ToString("D");
                        }
                        //добавляем в него созданный ответ
                        if (!_request.Responses.Contains(_response)) {
                            _request.Responses.Add(_response);
                        }
                        _response.AdjustState();
                        Uow.LockingOption = DevExpress.Xpo.LockingOption.None;
                        Uow.CommitTransaction();
                    }
                    catch (Exception e) {
                        ApplicationLogger.Error(Errors.FormatError(e));
                        MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении " + (IsRequest ? "ответа на запрос." : "заявления."), e);
                        // Rethrown after logging and showing, so the exception also leaves
                        // OnRightButtonClick, which does not catch it around _SaveData.
                        throw;
                    }
                }
                else {
                    Uow.RollbackTransaction();
                }
            }
            return true;
        }

        protected override void OnRightButtonClick() {
            bool haveUnsigned = false;
            if (!_response.Files.Any()) {
                MsgBox.ShowErrorBox(ParentForm, "Нельзя отправить " + (IsRequest ? "ответ на запрос, в который" : "заявление, в которое") + " не загружены файлы.");
                return;
            }
            // Each file needs a latest version with a state, and a version in state ADDD blocks
            // sending. The flag turns true once any version is in state SIGN. Example: states SIGN
            // and another state lead to the upload; no SIGN at all leads to the already-sent
            // message.
            foreach (var f in _response.Files) {
                FileVersion fv = f.RecentFileVersion;
                if (fv == null || fv.RecentState == null) {
                    MsgBox.ShowErrorBox(ParentForm, "Нельзя отправить " + (IsRequest ? "ответ на запрос" : "заявление") + ", так как не все файлы загружены.");
                    return;
                }
                else {
                    if (fv.RecentState == FileState.ADDD.ToString()) {
                        MsgBox.ShowErrorBox(ParentForm, string.Format("Нельзя отправить " + (IsRequest ? "ответ на запрос" : "заявление") + ", так как файл '{0}' не подписан.", fv.FileName));
                        return;
                    }
                    haveUnsigned = haveUnsigned || (fv.RecentState == FileState.SIGN.ToString());
                }
            }

            if (!_SaveData()) {
                return;
            }

            // Upload errors are logged and shown but not rethrown, and the data refresh is then
            // skipped.
            if (haveUnsigned) {
              try
                {
                    UploadResponseForm.Execute(ParentForm, _response.Guid);
                    ProcessDataUpdates(UpdateType.All);
                }
                catch (Exception e)
                {
                    ApplicationLogger.Error(Errors.FormatError(e));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при отправке " + (IsRequest ? "ответа на запрос." : "заявления."), e);
                }
            } else {
                MsgBox.ShowInfoBox(ParentForm, IsRequest ? "Ответ на запрос уже был отправлен ранее." : "Заявление уже было отправлено ранее.");
            }
        }        

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
