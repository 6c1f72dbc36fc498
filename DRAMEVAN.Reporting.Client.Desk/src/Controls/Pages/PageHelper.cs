using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Misc;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Общие для страниц выборки запросов и файлов, открытие файлов и настройки отображения.
    /// </summary>
    internal static class PageHelper
    {
        /// <summary>
        /// Цвет фона кнопок страниц.
        /// </summary>
        internal static readonly Color DefaultButtonBackColor = Color.SteelBlue;

        /// <summary>
        /// Параметры фильтров страниц за время работы программы: страница - имя параметра - значение.
        /// </summary>
        internal static readonly Dictionary<NavigationItem, Dictionary<string, PageFilterParam>> AllPagesFilterParams =
            new Dictionary<NavigationItem, Dictionary<string, PageFilterParam>>();

        /// <summary>
        /// Настройки отображения, общие для всех страниц: подсказки кнопок и описаний содержат html-разметку
        /// и показываются дольше обычного.
        /// </summary>
        internal static void AdjustSettings()
        {
            ToolTipController.DefaultController.AllowHtmlText = true;
            ToolTipController.DefaultController.AutoPopDelay = 15000;
        }

        #region Запросы

        /// <summary>
        /// Запросы (вида RQST) указанных серверов; onlyActive - только неотозванные запросы, срок отправки
        /// по которым еще не истек.
        /// </summary>
        internal static List<Request> GetRequests(UnitOfWork uow, bool onlyActive, params string[] serverIds)
        {
            var requests = new XPCollection<Request>(uow)
                .Where(r => serverIds.Contains(r.ServerGuid) && (r.RequestKind ?? "RQST") == "RQST")
                .Where(r => !onlyActive || (r.RequestStatus != "CNCL" && CheckIfPeriodicRequestShouldBeShowed(r)));
            return FilterCustomRequests(requests, string.Empty);
        }

        /// <summary>
        /// Запросы указанных серверов со сроком отправки в периоде [startDate; endDate].
        /// </summary>
        internal static List<Request> GetRequestsForPeriod(UnitOfWork uow, bool onlyActive, DateTime startDate, DateTime endDate, params string[] serverIds)
        {
            return GetRequests(uow, onlyActive, serverIds)
                .Where(r => r.EndDate.Date >= startDate.Date && r.EndDate.Date <= endDate.Date)
                .ToList();
        }

        /// <summary>
        /// Открыт ли сейчас (по времени сервера) период сдачи запроса: период не закончился, срок отправки
        /// не истек и период уже начался (или начинается в день рассылки запроса).
        /// </summary>
        internal static bool CheckIfPeriodicRequestShouldBeShowed(Request request)
        {
            var date = request.ServTime.Date;
            return !(request.PeriodEndDate < date || request.EndDate < date ||
                     (request.PeriodStartDate > date && request.PeriodStartDate != request.SendDate));
        }

        /// <summary>
        /// Запросы активных серверов, в наименовании, описании, отрасли или имени сервера которых есть
        /// filterText (без учета регистра; пустая строка - все).
        /// </summary>
        internal static List<Request> FilterCustomRequests(IEnumerable<Request> requests, string filterText)
        {
            return requests
                .Where(_IsServerActive)
                .Where(r => _Contains(filterText, r.Name, r.Description, r.SectorName, r.ServerName))
                .ToList();
        }

        /// <summary>
        /// Участники активных серверов, в наименовании, ИНН или КПП которых есть filterText.
        /// </summary>
        internal static List<Participant> FilterCustomParticipants(IEnumerable<Participant> participants, string filterText)
        {
            return participants
                .Where(p => _IsServerActive(p.ServerGuid))
                .Where(p => _Contains(filterText, p.Name, p.TaxCode, p.KppCode))
                .ToList();
        }

        /// <summary>
        /// Файлы хранилища активных серверов, в имени или комментарии которых есть filterText. Отмена задачи
        /// прерывает отбор.
        /// </summary>
        internal static List<StorageFile> FilterCustomStorageFiles(IEnumerable<StorageFile> files, string filterText, TaskData taskData)
        {
            var result = new List<StorageFile>();
            foreach (var file in files)
            {
                if (taskData != null && taskData.IsCancelled)
                    break;
                if (_IsServerActive(file.ServerGuid) && _Contains(filterText, file.FileName, file.Comment))
                    result.Add(file);
            }
            return result;
        }

        private static bool _IsServerActive(Request request)
        {
            return _IsServerActive(request.ServerGuid);
        }

        private static bool _IsServerActive(string serverId)
        {
            var server = MainForm.GetServer(serverId);
            return server != null && server.IsActive;
        }

        private static bool _Contains(string filterText, params string[] values)
        {
            if (string.IsNullOrEmpty(filterText))
                return true;
            return values.Any(v => v != null && v.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// Сервер, к которому относится версия файла (ответа или шаблона).
        /// </summary>
        internal static string GetServerId(FileVersion fv)
        {
            if (fv.ResponseFile != null && fv.ResponseFile.Response != null && fv.ResponseFile.Response.Request != null)
                return fv.ResponseFile.Response.Request.ServerGuid;
            if (fv.TemplateFile != null && fv.TemplateFile.Template != null)
                return fv.TemplateFile.Template.Requests.Select(r => r.ServerGuid).FirstOrDefault();
            return null;
        }

        #endregion

        #region Сообщения

        /// <summary>
        /// Количество непрочитанных входящих сообщений пользователя на подключенных серверах.
        /// </summary>
        internal static int GetNotOpenedMessagesCount()
        {
            var servers = MainForm.Global.ServerManager.GetConnectedServers();
            using (var uow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
            {
                return new XPCollection<Message>(uow).Count(m =>
                    m.MessageType == MessageTypes.Inbox && !m.IsReaden && !m.Deleted &&
                    servers.Any(s => s.ServerId == m.ServerGuid && s.Login == m.UserLogin));
            }
        }

        #endregion

        #region Открытие файлов

        internal static void SaveAndOpenFile(IWin32Window owner, FileVersion fv)
        {
            _SaveAndOpenFile(owner, fv.FileName, MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(fv.Guid));
        }

        /// <summary>
        /// Файл сообщения хранится сжатым (MessageFileRow сжимает прикрепляемый файл): сохраняется его исходное содержимое.
        /// </summary>
        internal static void SaveAndOpenFile(IWin32Window owner, MessageFile file)
        {
            _SaveAndOpenFile(owner, file.FileName, file.Content == null ? null : Tools.Common.FileManagement.Compression.DecompressData(file.Content));
        }

        internal static void SaveAndOpenFile(IWin32Window owner, TemplateBlankFileVersion fv)
        {
            _SaveAndOpenFile(owner, fv.FileName, fv.Content);
        }

        internal static void SaveAndOpenFile(IWin32Window owner, ReservePlatformFile file)
        {
            _SaveAndOpenFile(owner, file.FileName, file.Content);
        }

        internal static void OpenFile(IWin32Window owner, NormDocumentFile file)
        {
            _OpenFile(owner, file.FileName, file.Content);
        }

        internal static void OpenFile(IWin32Window owner, DecisionFile file)
        {
            _OpenFile(owner, file.FileName, file.Content);
        }

        /// <summary>
        /// Пользователь выбирает, куда сохранить файл; сохраненный файл открывается программой, связанной с
        /// его расширением.
        /// </summary>
        private static void _SaveAndOpenFile(IWin32Window owner, string fileName, byte[] content)
        {
            if (content == null)
            {
                MsgBox.ShowWarningBox(owner, "Содержимое файла \"" + fileName + "\" не получено.");
                return;
            }
            using (var dlg = new SaveFileDialog())
            {
                var ext = (Path.GetExtension(fileName) ?? string.Empty).TrimStart('.').ToUpperInvariant();
                dlg.Filter = ext == "DRAMEVAN" ? Resources.PageHelper_SaveAndOpenFile_файл_DRAMEVAN_Все_файлы
                    : ext.In("XLS", "XLSX", "XLSB", "XLSM") ? Resources.PageHelper_SaveAndOpenFile_Книга_Microsoft_Office_Excel_Все_файлы
                    : Resources.PageHelper_SaveAndOpenFile_Все_файлы;
                dlg.FileName = fileName;
                dlg.RestoreDirectory = true;
                dlg.OverwritePrompt = true;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return;
                File.WriteAllBytes(dlg.FileName, content);
                _StartFile(owner, dlg.FileName);
            }
        }

        /// <summary>
        /// Файл сохраняется во временную папку и открывается программой, связанной с его расширением.
        /// </summary>
        private static void _OpenFile(IWin32Window owner, string fileName, byte[] content)
        {
            if (content == null)
            {
                MsgBox.ShowWarningBox(owner, "Содержимое файла \"" + fileName + "\" не получено.");
                return;
            }
            var folder = Path.Combine(Path.GetTempPath(), "DRAMEVAN", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Utils.ReplaceInvalidPathChars(fileName));
            File.WriteAllBytes(path, content);
            _StartFile(owner, path);
        }

        private static void _StartFile(IWin32Window owner, string path)
        {
            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(owner, "Не удалось открыть файл \"" + path + "\".", ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// Сохраненное значение параметра фильтра страницы.
    /// </summary>
    internal class PageFilterParam
    {
        internal object RelayValue;

        internal PageFilterParam(object relayValue)
        {
            RelayValue = relayValue;
        }
    }

    internal static class PageFilterParamExtensions
    {
        internal static DateTime ToDateTime(this object value)
        {
            return SafeConvert.ToDateTime(value);
        }
    }
}
