/*
 * Turns a service error code and a description into the text "heading.", a blank line, then the
 * description. Database and Internal get their own Russian headings, while Undefined and any other
 * code get the undefined-error heading.
 */
namespace DRAMEVAN.Tools.Common.Helpers
{
    public static class ErrorsService
    {
        private const string ErrorTemplate = "{0}.\n\n{1}";

        private const string InternalError = "Внутренняя ошибка сервера";
        private const string DatabaseError = "Ошибка работы с базой данных";
        private const string UndefinedError = "Неизвестный тип ошибки";

        public static string FormatError(ServiceErrCode errCode, string description)
        {
            switch (errCode)
            {
                case ServiceErrCode.Database:
                    return string.Format(ErrorTemplate, DatabaseError, description);
                case ServiceErrCode.Internal:
                    return string.Format(ErrorTemplate, InternalError, description);
                case ServiceErrCode.Undefined:
                    return string.Format(ErrorTemplate, UndefinedError, description);
                default:
                    return string.Format(ErrorTemplate, UndefinedError, description);
            }
        }
    }
}
