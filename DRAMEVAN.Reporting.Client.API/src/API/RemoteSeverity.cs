using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Серьезность сообщения, передаваемого с сервера
    /// </summary>
    public static class RemoteSeverity
    {
        /// <summary>
        /// Информационное сообщение
        /// </summary>
        public const string Info = "INFO";

        /// <summary>
        /// Сообщение - предупреждение
        /// </summary>
        public const string Warning = "WARN";

        /// <summary>
        /// Ошибка, полученная с сервера
        /// </summary>
        public const string Error = "ERRR";

        /// <summary>
        /// Внутренняя ошибка клиента
        /// </summary>
        public const string Internal = "INTL";

        /// <summary>
        /// Список всех возможных значений
        /// </summary>
        public static List<string> All = new List<string>(new string[] { Info, Warning, Error });
    }
}
