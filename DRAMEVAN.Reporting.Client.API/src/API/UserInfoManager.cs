using System;
using System.Collections.Generic;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Crypto.API;
using System.Xml;
using DRAMEVAN.Reporting.Client.Proxy;
using DRAMEVAN.Reporting.Client.API.Misc;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Сохранение и отправка действий пользователя.
    /// </summary>
    public class UserInfoManager
    {
        /// <summary>
        /// Never read or written anywhere in this class; holding it does not serialize the
        /// unit-of-work calls below.
        /// </summary>
        private static readonly object _lock = new object();

        Data _data;
        /// <summary>
        /// Объект доступа к данным от бизнес объекта
        /// </summary>
        public Data DataAccess
        {
            get { return _data; }
        }
        public UserInfoManager(Data data)
        {
            _data = data;
        }

        /// <summary>
        /// Сохранить действие пользователя.
        /// </summary>
        /// <param name="server">Сервер.</param>
        /// <param name="entityCode">Объект.</param>
        /// <param name="stateCode">Состояние объекта.</param>
        /// <param name="guid">Идентификатор.</param>
        public void SaveUserAction(RemoteServerBase server, string entityCode, string stateCode, string guid)
        {
            // Invalid input is logged to the UserInfo log and dropped without an exception, so
            // callers cannot tell from the call itself whether the action was recorded.
            if (!_ValidateParams(entityCode, stateCode, guid))
            {
                return;
            }

            // The timestamp comes from the server's clock, not the local machine, and is stored as
            // UTC ticks; GetXmlDescription turns these ticks back into a date with
            // Utils.FromTicks.
            long timeStamp = Utils.ToUtcTicks(server.SysTime);

            using (var uow = DataAccess.GetUserSettingsUnitOfWork())
            {
                // The lookup key is login, server, entity, state and guid. An action already
                // recorded for that key is reused, so repeating a call neither duplicates the row
                // nor resets its TimeStamp or Reported flag.
                var ua = DataAccess.LoadUserAction(uow, server.Login, server.ServerId, entityCode, stateCode, guid);
                if (ua == null)
                {
                    // Constructing a UserAction with the unit of work attaches it to that session;
                    // no separate save call is needed before the commit below.
                    ua = new UserAction(uow)
                    {
                        UserActionGuid = Guid.NewGuid().ToString("D"),
                        Login = server.Login,
                        ServerGuid = server.ServerId,
                        EntityCode = entityCode,
                        StateCode = stateCode,
                        Guid = guid,
                        TimeStamp = timeStamp,
                        Reported = false
                    };
                }

                // The commit runs only if the unit of work has an open transaction. If it has
                // none, a newly created action is never committed and is lost when the using block
                // disposes the unit of work.
                if (ua.Session.InTransaction)
                {
                    ua.Session.CommitTransaction();
                }
            }
        }

        /// <summary>
        /// Загрузить действия пользователя.
        /// </summary>
        /// <param name="server">Сервер.</param>
        /// <param name="entityCode">Объект.</param>
        /// <param name="stateCode">Состояние объекта.</param>
        /// <returns></returns>
        public List<UserAction> LoadUserActions(RemoteServerBase server, string entityCode, string stateCode)
        {
            using (var uow = DataAccess.GetUserSettingsUnitOfWork())
            {
                // This overload filters by login only, not by server, so actions recorded against
                // every server for this login are returned.
                var uas = DataAccess.LoadUserActions(uow, server.Login, entityCode, stateCode);
                if (uas != null && uas.Count > 0)
                {
                    // The result is copied into a new list before the unit of work is disposed.
                    // Callers get null, not an empty list, when nothing matches, and must check
                    // for null.
                    return new List<UserAction>(uas);
                }
            }

            return null;
        }

        /// <summary>
        /// Загрузить идентификаторы объектов для указанного live object
        /// 
        /// Если у объекта Message, то идентификатор сообщения
        /// Если у объекта первичный ключ PK, то PK находится в Guid в таблице UserAction
        /// </summary>
        /// <param name="entityCode">EntityCode</param>
        /// <param name="stateCode">StateCode</param>
        /// <returns>Список идентификаторов объектов</returns>
        public List<string> LoadUserActionGuids(string entityCode, string stateCode)
        {
            using (var uow = DataAccess.GetUserSettingsUnitOfWork())
            {
                return LoadUserActionGuids(uow, entityCode, stateCode);
            }
        }

        /// <summary>
        /// Загрузить идентификаторы объектов для указанного live object
        /// 
        /// Если у объекта Message, то идентификатор сообщения
        /// Если у объекта первичный ключ PK, то PK находится в Guid в таблице UserAction
        /// </summary>
        /// <param name="uow">UnitOfWork объект</param>
        /// <param name="entityCode">EntityCode</param>
        /// <param name="stateCode">StateCode</param>
        /// <returns>Список идентификаторов объектов</returns>
        public List<string> LoadUserActionGuids(UnitOfWork uow, string entityCode, string stateCode)
        {
            return DataAccess.GetUserActionGuids(uow, entityCode, stateCode);
        }

        /// <summary>
        /// Загрузить идентификаторы объектов для указанного live object
        /// Если у объекта Message, то идентификатор сообщения
        /// Если у объекта первичный ключ PK, то PK находится в Guid в таблице UserAction
        /// </summary>
        /// <param name="uow">UnitOfWork объект</param>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="entityCode">EntityCode</param>
        /// <param name="stateCode">StateCode</param>
        /// <returns>Список идентификаторов объектов</returns>
        public List<string> LoadUserActionGuids(UnitOfWork uow, string serverId, string entityCode, string stateCode)
        {
            return DataAccess.GetUserActionGuids(uow, serverId, entityCode, stateCode);
        }

        /// <summary>
        /// Отметить удаленные сообщения.
        /// </summary>
        /// <param name="messages">Список сообщений.</param>
        public void MarkDeletedMessages(XPCollection<DRAMEVAN.Reporting.Client.DataSource.Message> messages)
        {
            // "MESG"/"DELD" are the entity and state codes that SaveUserAction stores for a
            // message deletion. This lookup does not filter by login or server.
            var deletedMsgGuids = LoadUserActionGuids("MESG", "DELD");

            foreach (var m in messages)
            {
                // Every message is assigned, not only the matching ones, so a message whose
                // deletion action is absent is reset to not deleted. Contains is a linear search
                // per message, so the cost grows with messages times deleted guids.
                m.Deleted = deletedMsgGuids.Contains(m.Guid);
            }
        }

        /// <summary>
        /// Отметить действие как загруженное.
        /// </summary>
        /// <param name="server">Сервер.</param>
        /// <param name="entityCode">EntityCode</param>
        /// <param name="stateCode">StateCode</param>
        /// <param name="guid">Guid</param>
        public void MarkAsReported(RemoteServerBase server, string entityCode, string stateCode, string guid)
        {
            using (var uow = DataAccess.GetUserSettingsUnitOfWork())
            {
                var ua = DataAccess.LoadUserAction(uow, server.Login, server.ServerId, entityCode, stateCode, guid);
                // A missing action is only logged to the application log; the method returns
                // normally, so upload code cannot see the failure.
                if (ua != null)
                {
                    ua.Reported = true;

                    // The Reported flag is persisted only if a transaction is open, the same rule
                    // as in SaveUserAction.
                    if (ua.Session.InTransaction)
                    {
                        ua.Session.CommitTransaction();
                    }
                }
                else
                {
                    Logger.Application.Error("Действие пользователя по " + entityCode + ", " + stateCode + ", " + guid +
                        " (сервер " + server.ServerId +") не найдено, отметить как загруженное не удалось");
                }
            }
        }

        /// <summary>
        /// Взять не загруженные на сервер действия пользователя.
        /// </summary>
        /// <returns></returns>
        public List<UserAction> GetNotReportedUserActions(RemoteServerBase server)
        {
            using (var uow = DataAccess.GetUserSettingsUnitOfWork())
            {
                // Only actions with Reported = false for this login and server are loaded. Returns
                // null when there are none, so check for null before calling GetXmlDescription.
                var uas = DataAccess.LoadUserActions(uow, server.Login, server.ServerId, false);
                if (uas != null && uas.Count > 0)
                {
                    return new List<UserAction>(uas);
                }
            }

            return null;
        }

        /// <summary>
        /// Получить XML-описание действий пользователя. 
        /// </summary>
        /// <param name="userActions">Действия пользователя.</param>
        /// <returns></returns>
        public string GetXmlDescription(List<UserAction> userActions)
        {
            var xmlDoc = new XmlDocument();

            var rootNode = XmlUtils.CreateRootNode(xmlDoc, "userInfoList");
            xmlDoc.AppendChild(rootNode);

            // An empty list yields just the userInfoList root element. A null list throws here.
            foreach (var item in userActions)
            {
                XmlNode node = _CreateUserInfoNode(xmlDoc, item);
                rootNode.AppendChild(node);
            }

            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Создать XML-узел, описывающий действие пользователя.
        /// </summary>
        /// <param name="doc">Документ.</param>
        /// <param name="userAction">Действие пользователя.</param>
        /// <returns></returns>
        private XmlNode _CreateUserInfoNode(XmlDocument doc, UserAction userAction)
        {
            var node = doc.CreateNode(XmlNodeType.Element, "userInfo", string.Empty);

            XmlUtils.SetAttribute(node, "entity", userAction.EntityCode);
            XmlUtils.SetAttribute(node, "stateCode", userAction.StateCode);
            XmlUtils.SetAttribute(node, "guid", userAction.Guid);
            // The timestamp uses a two-digit year and no time zone; for example, 5 March 2024
            // 14:07:09 becomes "05.03.24 14:07:09". The format string has no culture argument, so
            // the current culture's date and time separators apply to the '.' and ':' characters.
            XmlUtils.SetAttribute(node, "timestamp", Utils.FromTicks(userAction.TimeStamp).ToString("dd.MM.yy H:mm:ss"));

            return node;
        }

        #region Методы для валидации и логгирования

        private bool _ValidateParams(string entityCode, string stateCode, string guid)
        {
            // Checks run in the order entity, state, guid. Only the first failure is logged, and
            // the log line carries all three values.
            if (!EntityCodes.All.Contains(entityCode))
            {
                Logger.UserInfo.Error(_PrintParams("Неизвестный entityCode", entityCode, stateCode, guid));
                return false;
            }

            if (!StateCodes.All.Contains(stateCode))
            {
                Logger.UserInfo.Error(_PrintParams("Неизвестный stateCode", entityCode, stateCode, guid));
                return false;
            }

            if (Utils.IsEmpty(guid))
            {
                Logger.UserInfo.Error(_PrintParams("Пустой guid", entityCode, stateCode, guid));
                return false;
            }

            return true;
        }

        private string _PrintParams(string message, string entityCode, string stateCode, string guid)
        {
            return string.Format("{0}({1})", message, _PrintParams(entityCode, stateCode, guid));
        }

        private string _PrintParams(string entityCode, string stateCode, string guid)
        {
            return string.Format("EntityCode: {0}, StateCode: {1}, Guid: {2}", entityCode, stateCode, guid);
        }

        #endregion
    }
}
