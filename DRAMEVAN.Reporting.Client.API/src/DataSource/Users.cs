using System.Collections.Generic;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource {


    /// <summary>
    /// Пользователь группы сообщений
    /// </summary>
    public class MessageUser : XPCustomObject {
        /// <summary>
        /// Пользователь группы сообщений
        /// </summary>
        public MessageUser(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// ИД пользователя
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("ИД пользователя"), Size(73)]
        public string Guid {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// Список групп сообщений
        /// </summary>
        [Association("MessageUserGroups-MessageUsers", typeof(MessageUserGroup))]
        public XPCollection<MessageUserGroup> Groups { get { return GetCollection<MessageUserGroup>("Groups"); } }
    }
    /// <summary>
    /// Группа отправки сообщений
    /// </summary>
    public class MessageUserGroup : XPCustomObject {
        /// <summary>
        /// Группа отправки сообщений
        /// </summary>
        public MessageUserGroup(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Внутренний ИД объекта
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(73)]
        public string Guid {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// Имя группы
        /// </summary>
        [DisplayName("Имя группы")]
        [Size(256)]
        public string Name {
            get { return GetPropertyValue<string>("Name"); }
            set { SetPropertyValue<string>("Name", value); }
        }

        /// <summary>
        /// Список пользователей
        /// </summary>
        [Association("MessageUserGroups-MessageUsers", typeof(MessageUser))]
        public XPCollection<MessageUser> Users { get { return GetCollection<MessageUser>("Users"); } }

        /// <summary>
        /// Возвращает имя группы
        /// </summary>
        public override string ToString() {
            // Returns null when Name is unset, so lists showing groups can display an empty entry.
            return Name;
        }

        /// <summary>
        /// Получить списко идентификаторов пользователей в группе
        /// </summary>
        public List<string> GetUsersGuids() {
            // Capacity taken from Users.Count; reading Count loads the collection from the
            // database first.
            List<string> users = new List<string>(Users.Count);
            foreach (MessageUser user in Users) {
                // Order follows the collection as loaded; duplicates are not removed.
                users.Add(user.Guid);
            }

            return users;
        }
        /// <summary>
        /// Получить пользователя с идентификатором из группы
        /// </summary>
        public MessageUser GetUser(string userGuid) {
            // Linear search over the loaded collection; the first match wins, with ordinal string
            // equality.
            foreach (MessageUser user in Users) {
                if (user.Guid == userGuid) {
                    return user;
                }
            }
            // Null when no user in the group has that identifier, including when userGuid is null
            // and no user has a null Guid.
            return null;
        }
    }

}
