using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Предоставляет методы для управлением настройками системы. 
    /// </summary>
    public class SystemSetting : XPCustomObject
    {


        /// <summary>
        /// Содержит формат ключа настройки серверной метки времени.
        /// </summary>
        [NonPersistent]
        private const string ServerTimestampFieldFormat = "{0}_{1}";

        public SystemSetting(Session session)
            : base(session)
        {
        }


        /// <summary>
        /// Выполняет инициализацию после создания объекта.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Получает или задает ключ к настройками системы.
        /// </summary>
        [Key(false)]
        [Size(255)]
        public string Key
        {
            get
            {
                return GetPropertyValue<string>("Key");
            }
            set
            {
                // XPO does not generate this key, so Key must be assigned before saving.
                // Per-server keys built by FormatServerTimestampSetting must fit its 255
                // characters.
                SetPropertyValue<string>("Key", value);
            }
        }


        /// <summary>
        /// Получает или задает значение настройки.
        /// </summary>
        [Size(100)]
        public string Value
        {
            get
            {
                return GetPropertyValue<string>("Value");
            }
            set
            {
                // Values longer than 100 characters do not fit this column.
                SetPropertyValue<string>("Value", value);
            }
        }


        /// <summary>
        /// Формирует ключ настройки серверной метки времени для указанного сервера.
        /// </summary>
        /// <param name="key">Ключ к настройками системы.</param>
        /// <param name="serverID">Идентификатор сервера.</param>
        /// <returns>Строка, содержащая ключ настройки для сервера.</returns>
        public static string FormatServerTimestampSetting(string key, string serverID)
        {
            // For example, key "Sync" and serverID "7" give "Sync_7". The parts are joined by an
            // underscore, so "A_B" with "C" and "A" with "B_C" produce the same key "A_B_C". The
            // result is not truncated.
            return String.Format(ServerTimestampFieldFormat, key, serverID);
        }
    }
}
