/*
 * A persistent XPO record of one answer to a Request, holding who responded, comments, the
 * late-sending permission code and the files it owns. StrictState derives the state from the
 * files, and AdjustState saves that state and its date into persisted fields, optionally
 * recomputing the owning request afterwards. State and StateDate favour different sources: State
 * uses the stored code when one is set, while StateDate uses the main file's history when it has
 * one. The transfer state is the most severe transfer state among the files' latest versions; it
 * is computed lazily and cached in memory only. AskForRespondStatuses holds the permission codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Ответ на запрос: файлы ответа, кто и как ответил, его состояние.
    /// </summary>
    public class Response : XPCustomObject
    {
        public Response(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Persistent

        /// <summary>
        /// Back-reference to the owning request for the Request-Responses association; it can be
        /// null, which SendPermissionRequired and AdjustState check.
        /// </summary>
        [Association("Request-Responses")]
        public Request Request;

        /// <summary>
        /// XPO does not generate this key, so a caller must assign it before saving.
        /// </summary>
        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// With NullValue(0L), 0 is stored as NULL and read back from NULL.
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        [DisplayName("Логин пользователя"), Size(128)]
        public string UserLogin
        {
            get { return GetPropertyValue<string>("UserLogin"); }
            set { SetPropertyValue<string>("UserLogin", value); }
        }

        [DisplayName("Комментарии"), Size(SizeAttribute.Unlimited)]
        public string Comments
        {
            get { return GetPropertyValue<string>("Comments"); }
            set { SetPropertyValue<string>("Comments", value); }
        }

        /// <summary>
        /// Код из AskForRespondStatuses.All: просьба отправить ответ после срока.
        /// </summary>
        [DisplayName("Разрешение на отправку"), Size(4)]
        public string AskForRespondStatus
        {
            get { return GetPropertyValue<string>("AskForRespondStatus"); }
            set { SetPropertyValue<string>("AskForRespondStatus", value); }
        }

        [DisplayName("ИД ответившего"), Size(36)]
        public string ResponderGuid
        {
            get { return GetPropertyValue<string>("ResponderGuid"); }
            set { SetPropertyValue<string>("ResponderGuid", value); }
        }

        [DisplayName("Логин ответившего"), Size(128)]
        public string ResponderLogin
        {
            get { return GetPropertyValue<string>("ResponderLogin"); }
            set { SetPropertyValue<string>("ResponderLogin", value); }
        }

        [DisplayName("Ответивший"), Size(512)]
        public string ResponderName
        {
            get { return GetPropertyValue<string>("ResponderName"); }
            set { SetPropertyValue<string>("ResponderName", value); }
        }

        /// <summary>
        /// Состояние, сохраненное AdjustState.
        /// </summary>
        [DisplayName("Состояние"), Size(4)]
        public string StatePersistent
        {
            get { return GetPropertyValue<string>("StatePersistent"); }
            set { SetPropertyValue<string>("StatePersistent", value); }
        }

        /// <summary>
        /// Дата состояния, сохраненная AdjustState; не задана, пока у файлов нет истории.
        /// </summary>
        [DisplayName("Дата состояния")]
        public DateTime StateDatePersistent
        {
            get { return GetPropertyValue<DateTime>("StateDatePersistent"); }
            set { SetPropertyValue<DateTime>("StateDatePersistent", value); }
        }

        /// <summary>
        /// Aggregated makes XPO delete these files together with the response.
        /// </summary>
        [Association("Response-Files", typeof(ResponseFile)), Aggregated]
        public XPCollection<ResponseFile> Files
        {
            get { return GetCollection<ResponseFile>("Files"); }
        }

        #endregion

        #region Non-persistent

        private ResponseFile _MainFile
        {
            // Prefers the first file flagged as main and falls back to the first file of any kind;
            // null only when there are no files.
            get { return Files.FirstOrDefault(f => f.IsMainFile) ?? Files.FirstOrDefault(); }
        }

        /// <summary>
        /// Состояние, вычисленное по файлам: пока файлы на клиенте - ADDD, INCM, NSNT или SIGN,
        /// после отправки - состояние последней версии основного файла.
        /// </summary>
        [NonPersistent]
        public string StrictState
        {
            get
            {
                // Checked first so that _MainFile below is never null: no files give Added, and a
                // main file without a version gives Incomplete.
                if (Files.Count == 0) return ResponseStates.Added;
                var version = _MainFile.RecentFileVersion;
                if (version == null) return ResponseStates.Incomplete;
                var state = version.RecentState;
                // A state from ResponseStates.ServerStates is returned as is. Otherwise Signed
                // requires every file, not only the main one, to have a signed latest version, and
                // the rest split into NotSent or Incomplete by whether the main version's content
                // is loaded.
                if (ResponseStates.ServerStates.Contains(state)) return state;
                if (Files.All(f => f.RecentFileVersionState == FileStates.Signed)) return ResponseStates.Signed;
                return version.IsContentLoaded ? ResponseStates.NotSent : ResponseStates.Incomplete;
            }
        }

        [NonPersistent]
        public string State
        {
            // A stored code takes precedence, and the file-based StrictState is used only while
            // StatePersistent is null or empty, so State does not follow file changes until
            // AdjustState runs.
            get { return string.IsNullOrEmpty(StatePersistent) ? StrictState : StatePersistent; }
        }

        [NonPersistent]
        public DateTime StateDate
        {
            get
            {
                var main = _MainFile;
                var version = main == null ? null : main.RecentFileVersion;
                // The main file's latest state date is used only if its recent version has a state
                // history; otherwise, including when there are no files, the value saved by
                // AdjustState is returned.
                if (version != null && version.StateHistory.Count > 0) return version.RecentStateDate;
                return StateDatePersistent;
            }
        }

        [NonPersistent]
        public string StateComment
        {
            get
            {
                var main = _MainFile;
                // Comments of the main file's latest version; empty when the response has no
                // files.
                return main == null ? string.Empty : main.RecentFileVersionComments;
            }
        }

        [NonPersistent]
        public string DisplayStateName
        {
            get { return GetStateName("регулятором"); }
        }

        /// <summary>
        /// Когда сервер последний раз получил файл ответа; DateTime.MinValue, если не получал.
        /// </summary>
        [NonPersistent]
        public DateTime RecentResponseReceivedDate
        {
            get
            {
                // Files with no received version are skipped and the latest date wins, e.g. files
                // received on 3 and 5 May give 5 May.
                var dates = Files.Select(f => f.RecentReceivedFileVersion)
                                 .Where(v => v != null)
                                 .Select(v => v.RecentReceivedFileState.StateDate)
                                 .ToList();
                return dates.Count == 0 ? DateTime.MinValue : dates.Max();
            }
        }

        [NonPersistent]
        public string MainFileNames
        {
            get
            {
                // All main files are listed, or every file when none is flagged; files without a
                // version are left out, and no files give an empty string.
                var files = Files.Where(f => f.IsMainFile).ToList();
                if (files.Count == 0) files = Files.ToList();
                return string.Join(", ", files.Select(f => f.RecentFileVersion)
                                              .Where(v => v != null)
                                              .Select(v => v.FileName));
            }
        }

        [NonPersistent]
        public string MainFileNamesWithResponder
        {
            get { return string.IsNullOrEmpty(ResponderName) ? MainFileNames : MainFileNames + " (" + ResponderName + ")"; }
        }

        /// <summary>
        /// Нужно впервые попросить разрешение на отправку: срок запроса истек, а разрешение еще не запрашивалось.
        /// </summary>
        [NonPersistent]
        public bool SendPermissionRequired
        {
            get
            {
                // Both Undefined and Rejected leave permission required, so after a rejection
                // permission has to be asked for again; Requested and Allowed end it. Without an
                // owning request the result is false.
                return Request != null && Request.AskForPermissionNeeded &&
                       AskForRespondStatus != AskForRespondStatuses.Requested &&
                       AskForRespondStatus != AskForRespondStatuses.Allowed;
            }
        }

        /// <summary>
        /// Empty means not computed yet; the cache lives only in this instance and changes only
        /// when AdjustTransferState runs, so it does not follow later file changes by itself.
        /// </summary>
        private string _cachedTransferState = string.Empty;

        [NonPersistent]
        public string TransferState
        {
            get
            {
                if (_cachedTransferState == string.Empty) AdjustTransferState();
                return _cachedTransferState;
            }
        }

        #endregion

        public string GetStateName(string orgHeadName)
        {
            return ResponseStates.GetState(State, orgHeadName);
        }

        /// <summary>
        /// Пересчитывает сводное состояние передачи: самое тяжелое из состояний передачи последних версий файлов.
        /// </summary>
        public void AdjustTransferState()
        {
            // Severity is the state's position in TransferStates.All. Starting at -1 lets the
            // first listed state win, while a state missing from the list (index -1) never
            // replaces None. With states at positions 1 and 3 the result is the one at 3; on equal
            // positions the earlier file's state stays.
            int maxState = -1;
            string state = TransferStates.None;
            foreach (ResponseFile file in Files)
            {
                var version = file.RecentFileVersion;
                if (version == null) continue;
                int index = TransferStates.All.IndexOf(version.Transfer.State);
                if (index > maxState)
                {
                    maxState = index;
                    state = version.Transfer.State;
                }
            }
            _cachedTransferState = state;
        }

        /// <summary>
        /// Сохраняет состояние и его дату, вычисленные по файлам; с adjustRequest пересчитывает и запрос.
        /// </summary>
        public void AdjustState(bool adjustRequest = false)
        {
            // State first, then its date, both taken from the files; when the main version has no
            // history, StateDate returns the stored date, so that date stays as it was.
            var state = StrictState;
            if (StatePersistent != state)
                StatePersistent = state;
            var date = StateDate;
            if (StateDatePersistent != date)
                StateDatePersistent = date;
            // Passes false so the request does not re-adjust every response in turn, this one
            // included.
            if (adjustRequest && Request != null)
                Request.AdjustState(false);
        }

        /// <summary>
        /// Ответ только что создан и в него ничего не добавлено.
        /// </summary>
        public bool IsNewAndEmpty()
        {
            // IsNewObject is true for an object the session has not yet saved; any file or
            // non-empty comment makes the response count as filled.
            return Session.IsNewObject(this) && Files.Count == 0 && string.IsNullOrEmpty(Comments);
        }
    }

    /// <summary>
    /// Состояния просьбы отправить ответ после срока.
    /// </summary>
    public static class AskForRespondStatuses
    {
        /// <summary>
        /// The empty code means permission was never asked for; SendPermissionRequired treats it
        /// like Rejected.
        /// </summary>
        public const string Undefined = "";
        public const string Requested = "EXPR";
        public const string Allowed = "ALWD";
        public const string Rejected = "RJCT";

        /// <summary>
        /// Lists every code, Undefined included.
        /// </summary>
        public static readonly List<string> All = new List<string> { Undefined, Requested, Allowed, Rejected };
    }
}
