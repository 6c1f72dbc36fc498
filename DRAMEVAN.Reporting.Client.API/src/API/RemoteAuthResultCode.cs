using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Результат аутентификации
    /// </summary>
    public static class RemoteAuthResultCode
    {
        /// <summary>
        /// OK
        /// </summary>
        public const string Succeeded = "SCCD";

        /// <summary>
        /// Ошибка, например, ошибка при чтении из БД
        /// </summary>
        public const string Failed = "FAIL";

        /// <summary>
        /// Приложение не найдено
        /// </summary>
        public const string UnknownApplication = "UAPP";

        /// <summary>
        /// У пользователя устаревшая версия приложения
        /// </summary>
        public const string MustUpgrade = "UPGR";

        /// <summary>
        /// Сервер переведен в режим обслуживания
        /// </summary>
        public const string Maintenance = "MNTN";

        /// <summary>
        /// Неудачная проверка сертификата
        /// </summary>
        public const string InvalidServerCert = "CERT";

        /// <summary>
        /// Системное сообщение с сервера
        /// </summary>
        public const string Message = "MSSG";


        /// <summary>
        /// Список всех возможных значений
        /// </summary>
        public static List<string> All = new List<string>(new string[] { Succeeded, Failed, UnknownApplication, MustUpgrade,
            Maintenance, Message });
    }
}
