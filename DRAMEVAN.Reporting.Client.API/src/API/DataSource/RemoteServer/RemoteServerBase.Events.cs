/*
 * Declares nested types of `RemoteServerBase` used while pulling updates and during login. The
 * start-progress arguments carry an id, a kind and a range, and later progress arguments carry the
 * same id and kind with a current value, so a listener can match them. `UpdateProcessInfo` holds
 * the state of one update run: the starting timestamp, a history data manager built from the given
 * data, and three notification collectors. The delegate types here define the signatures of the
 * login, settings, action-result and update events.
 */
using DRAMEVAN.Reporting.Client.API.Misc;
using System;
using DevExpress.Xpo;

using DRAMEVAN.Reporting.Client.DataSource;


using DRAMEVAN.Reporting.Client.API.DataSource.HistoryDataEngine;

using static DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer {
    public abstract partial class RemoteServerBase {
        
        #region RemoteServerBase

        #region RemoteServerBase::RequestUpdates
        public partial class ReportProgressStartEventArgs : EventArgs {
            /// <summary>
            /// The values are set explicitly from 1 to 7, so stored or compared numbers stay stable
            /// if members are reordered.
            /// </summary>
            public enum ProgressType {
                Templates = 1,
                LocalFiles = 2,
                Messages = 3,
                StoreFile = 4,
                Users = 5,
                TemplateParticipantState = 6,
                Child = 7,
            }
            /// <summary>
            /// `ID`, `Type`, `Min` and `Max` are declared in another part of this partial class.
            /// </summary>
            public ReportProgressStartEventArgs(Guid id, ProgressType type, Int32 min, Int32 max) {
                this.ID = id;
                this.Type = type;
                this.Min = min;
                this.Max = max;
            }
        }

        /// <summary>
        /// All fields are readonly, so an instance cannot change after a handler receives it.
        /// </summary>
        public class ReportProgressEventArgs : EventArgs {
            public readonly Guid ID;
            public readonly Int32 Current;
            public readonly ReportProgressStartEventArgs.ProgressType Type;
            public ReportProgressEventArgs(Guid id, Int32 current, ReportProgressStartEventArgs.ProgressType type) {
                this.Current = current;
                this.ID = id;
                this.Type = type;
            }
        }
        public delegate void ReportProgressStartEventHandler(object sender, ReportProgressStartEventArgs e);
        public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);

        public delegate void UpdatesStatusEventHandler(Object sender, UpdatesStatusEventArgs e);

        #region UpdateProcessInfo

        /// <summary>
        /// Private to the base class and created per update run.
        /// </summary>
        private class UpdateProcessInfo {

            /// <summary>
            /// A public mutable field, set by the update code after construction.
            /// </summary>
            public long InitialTimestamp;
            /// <summary>
            /// Built once in the constructor from the given `Data` and never replaced.
            /// </summary>
            private readonly HistoryDataManager _historyDataManager;
            public HistoryDataManager HistoryDataManager { get { return _historyDataManager; } }

            /// <summary>
            /// Each run gets three separate alert collections with fixed Russian titles, for new
            /// requests, reports without a request, and reviewed responses.
            /// </summary>
            public readonly NotificationAlert<Request> RequestsNotificaions = new NotificationAlert<Request>("Новый запрос");
            public readonly NotificationAlert<Request> TemplateBlanksNotificaions = new NotificationAlert<Request>("Новый отчет без запроса");
            public readonly NotificationAlert<FileStateHistory> FileStatesNotifications = new NotificationAlert<FileStateHistory>("Ответ рассмотрен");

            public UpdateProcessInfo(Data data) {
                _historyDataManager = new HistoryDataManager(data);
            }
        }
        #endregion UpdateProcessInfo

        #endregion RemoteServerBase::RequestUpdates

        #region RemoteServerBase::Login
        public delegate void LoggedInEventHandler(Object sender, LoggedInEventArgs e);
        public delegate void LoggedInServerEventHandler(Object sender, LoggedInServerEventArgs e);
        #endregion RemoteServerBase::Login

        public delegate void GotProcessActionResultEventHandler(Object sender, GotProcessActionResultEventArgs e);

        /// <summary>
        /// Internal, so this handler type cannot be used outside this assembly.
        /// </summary>
        internal delegate void GotServerSettingsEventHandler(Object sender, GotServerSettingsEventArgs e);

        public delegate void GotUpdatesEventHandler(Object sender, GotUpdatesEventArgs e);

        #endregion RemoteServerBase
    }
}
