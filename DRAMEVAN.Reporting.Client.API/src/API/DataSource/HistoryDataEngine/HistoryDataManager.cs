/*
 * Records, in a local history database, which server objects have already been received, and
 * resolves each history entry back to the object it describes. A HistoryGroup is created for each
 * server update, and HistoryItems keyed by the object's guid are attached to it. A second item
 * with the same guid is never created. Each call opens its own XPO UnitOfWork through the shared
 * Data object and commits only when that session reports an open transaction. For display, the
 * item's type decides which unit of work and entity class are used, and the loaded entity is
 * wrapped in a type-specific info provider.
 */
using System;
using System.Linq;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;
using System.Globalization;

namespace DRAMEVAN.Reporting.Client.API.DataSource.HistoryDataEngine
{
    public class HistoryDataManager
    {
        /// <summary>
        /// Data is required because every method opens its units of work and loads objects through
        /// it.
        /// </summary>
        public HistoryDataManager(Data data)
        {
            if (data == null)
            {
                throw new NullReferenceException("Ошибка инициализации HistoryDataManager. Не указан параметр 'data'.");
            }

            this.Data = data;
        }

        private Data Data
        {
            get;
        }

        /// <summary>
        /// Both server identifiers must be non-empty strings, and an empty one throws with the
        /// parameter name as message. The two timestamps are stored exactly as given, with no range
        /// or order check between them.
        /// </summary>
        public HistoryGroup CreateHistoryGroup(string serverGuid, string serverName, long updateTimeStamp, long updateGotServerTimeStamp)
        {
            if (String.IsNullOrEmpty(serverGuid))
            {
                throw new ArgumentException("serverGuid");
            }

            if (String.IsNullOrEmpty(serverName))
            {
                throw new ArgumentException("serverName");
            }

            // A fresh unit of work per call means the group is saved independently of any other
            // pending changes.
            using (UnitOfWork session = Data.GetHistoryDataUnitOfWork())
            {
                var group = new HistoryGroup(session)
                {
                    ServerGuid = serverGuid,
                    ServerName = serverName,
                    UpdateTimeStamp = updateTimeStamp,
                    UpdateGotServerTimeStamp = updateGotServerTimeStamp,
                };

                // The new group reaches the database only through this commit. When the session
                // reports no open transaction, nothing is committed here.
                if (group.Session.InTransaction)
                {
                    group.Session.CommitTransaction();
                }

                return group;
            }
        }

        /// <summary>
        /// historyItemType must be one of the values in HistoryItemTypes.All, and guid must be
        /// non-empty; otherwise an ArgumentException names the failing parameter.
        /// </summary>
        public void CreateHistoryItem(HistoryGroup hg, string historyItemType, string guid, long timestamp, string login)
        {
            if (!HistoryItemTypes.All.Contains(historyItemType))
            {
                throw new ArgumentException("historyItemType");
            }

            if (string.IsNullOrEmpty(guid))
            {
                throw new ArgumentException("guid");
            }

            using (UnitOfWork session = Data.GetHistoryDataUnitOfWork())
            {
                // An existing history record for this guid decides whether anything is written at
                // all.
                var historyItem = Data.LoadObject<HistoryItem>(session, guid);

                // The group is reloaded by its ID inside this session so that the new item
                // references an object from the same XPO session, not the caller's copy from
                // another unit of work. The ID is formatted with the invariant culture so that the
                // lookup string does not depend on regional settings.
                var historyGroup = Data.LoadObject<HistoryGroup>(session, "ID", hg.ID.ToString(CultureInfo.InvariantCulture));

                //В дальнейшем мы не хотим создавать запись в истории для одного и того же объекта.
                if (historyItem is null)
                {
                    // Reached only for a guid with no record yet. A repeated call with the same
                    // guid does nothing, so the first timestamp, login and group are kept.
                    var hi = new HistoryItem(session)
                    {
                        HistoryGroup = historyGroup,
                        Guid = guid,
                        HistoryItemType = historyItemType,
                        Timestamp = timestamp,
                        UserLogin = login,
                    };

                    // As in CreateHistoryGroup, the item is persisted only by this conditional
                    // commit.
                    if (hi.Session.InTransaction)
                    {
                        hi.Session.CommitTransaction();
                    }
                }
            }
        }

        /// <summary>
        /// Предоставляет полезную информацию об объекте истории для его отображения в интерфейсе пользователя.
        /// </summary>
        public IHistoryItemInfoProvider GetHistoryItemInfoProvider(HistoryItem hi)
        {
            // Received messages live in the separate messages unit of work. A null result means
            // the message no longer exists there, so callers must expect null as well as a
            // provider.
            if (hi.HistoryItemType == HistoryItemTypes.MessageGot)
            {
                using (var session = Data.GetMessagesDataUnitOfWork())
                {
                    var m = Data.LoadObject<DRAMEVAN.Reporting.Client.DataSource.Message>(session, hi.Guid);

                    if (m is null)
                    {
                        return null;
                    }

                    return new HistoryItemMessageInfoProvider(m);
                }
            }

            // Received requests are loaded from a general unit of work by the history item's guid
            // and, when found, wrapped in a request provider.
            if (
                hi.HistoryItemType == HistoryItemTypes.RequestGot
            )
            {
                using (var session = Data.CreateUnitOfWork())
                {
                    var r = Data.LoadObject<DRAMEVAN.Reporting.Client.DataSource.Request>(session, hi.Guid);

                    return r is null ? null : new HistoryItemRequestInfoProvider(r);
                }
            }

            // The three response outcomes share one lookup and one provider, because all of them
            // refer to a Response entity.
            if (
                hi.HistoryItemType == HistoryItemTypes.ResponseAccepted ||
                hi.HistoryItemType == HistoryItemTypes.ResponseErrors ||
                hi.HistoryItemType == HistoryItemTypes.ResponseRejected
            )
            {
                using (var session = Data.CreateUnitOfWork())
                {
                    var r = Data.LoadObject<DRAMEVAN.Reporting.Client.DataSource.Response>(session, hi.Guid);

                    return r is null ? null : new HistoryItemResponseInfoProvider(r);
                }
            }

            // Any other type, including one listed in HistoryItemTypes.All but not handled above,
            // ends here with an exception rather than a null.
            throw new InvalidOperationException(hi.HistoryItemType + " не поддерживается");
        }
    }

    #region Провайдеры дополнительной информации об объектах истории контекстной области объекта

    /// <summary>
    /// Gives a message-based history entry a one-line description built from the message subject.
    /// </summary>
    public class HistoryItemMessageInfoProvider : IHistoryItemInfoProvider
    {
        public HistoryItemMessageInfoProvider(Message message)
        {
            // A provider is never built without an entity, so GetDescription can read the subject
            // without checking for null.
            if (message is null)
            {
                throw new NullReferenceException("message");
            }

            _entity = message;
        }

        private readonly Message _entity;

        public string GetDescription()
        {
            return $"Тема: {_entity.Subject}";
        }
    }
    #endregion
}
