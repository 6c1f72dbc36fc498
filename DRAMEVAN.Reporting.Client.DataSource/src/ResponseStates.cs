using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Коды состояний файлов версии (те же, что в FileStates).
    /// </summary>
    public enum FileState
    {
        ADDD,
        SIGN,
        ACTI,
        DELD,
        SENT,
        WSGN,
        RECV,
        ARCH,
        CRDN,
        RWRK,
        PROC,
        PRDN,
        ERRS,
        APPR,
        RJCT,
        UPLD
    }

    /// <summary>
    /// Состояния ответа и запроса, которые показываются пользователю. Ответ берет состояние основного файла,
    /// пока файлы не ушли на сервер: INCM - не заполнен, NSNT - не отправлен, SIGN - подписан.
    /// У запроса свои коды для тех же шагов: DWNL - шаблон загружен, FFIL - заполняется, CMPL - заполнен, SGND - подписан.
    /// </summary>
    public static class ResponseStates
    {
        public const string New = "";
        public const string Added = "ADDD";
        public const string Incomplete = "INCM";
        public const string NotSent = "NSNT";
        public const string Signed = "SIGN";
        public const string Downloaded = "DWNL";
        public const string Filling = "FFIL";
        public const string Completed = "CMPL";
        public const string RequestSigned = "SGND";
        public const string NotReceived = "NRCV";
        public const string Requested = "RQSD";

        /// <summary>
        /// Состояния, которые ставит сервер: после них ответ уже не меняется на клиенте.
        /// </summary>
        public static readonly List<string> ServerStates = new List<string>
        {
            "SENT", "WSGN", "RECV", "PROC", "PRDN", "ERRS", "APPR", "RJCT", "CRDN", "RWRK", "ARCH"
        };

        /// <summary>
        /// Название состояния; orgHeadName дописывается к решениям, например "Принят регулятором".
        /// </summary>
        public static string GetState(string state, string orgHeadName)
        {
            string by = string.IsNullOrEmpty(orgHeadName) ? string.Empty : " " + orgHeadName;
            switch (state ?? string.Empty)
            {
                case New: return "Новый";
                case Added: return "Новый";
                case Incomplete: return "Не заполнен";
                case NotSent: return "Не отправлен";
                case Signed:
                case RequestSigned: return "Подписан";
                case Downloaded: return "Шаблон загружен";
                case Filling: return "Заполняется";
                case Completed: return "Заполнен";
                case NotReceived: return "Не предоставлен";
                case Requested: return "Запрошен";
                case "SENT": return "Отправлен";
                case "WSGN": return "Ошибка проверки ЭП";
                case "RECV": return "Доставлен";
                case "PROC": return "В обработке";
                case "PRDN": return "Обработан";
                case "ERRS": return "Отклонён системой";
                case "APPR": return "Принят" + by;
                case "RJCT": return "Отклонён" + by;
                case "CRDN": return "Ожидает согласования";
                case "RWRK": return "На доработку";
                case "ARCH": return "Помещен в архив";
                default: return "(неизвестное: " + state + ")";
            }
        }

        /// <summary>
        /// Состояние запроса по состоянию его последнего ответа.
        /// </summary>
        public static string ToRequestState(string responseState)
        {
            switch (responseState ?? string.Empty)
            {
                case New:
                case Added:
                case Incomplete: return Filling;
                case NotSent: return Completed;
                case Signed: return RequestSigned;
                default: return responseState;
            }
        }
    }
}
