/*
 * Builds multi-line Russian error texts from an exception plus a user ID, a user name, a comment
 * or extra info. Every overload checks for a null exception and then puts fixed placeholder texts
 * where the message and the stack trace would go. The message part comes from
 * Utils.GetFullExceptionString.
 */
using System;

namespace DRAMEVAN.Tools.Common.Helpers
{
    public static class Errors
    {
        const string ErrorEntryTemplateUserName = "Ошибка : {0}\n{1}\nСтек вызова : {2}";
        const string ErrorEntryTemplateUserId = "Ошибка : {0}\nПользователь (ID): {1}\nСтек вызова : {2}";
        const string ErrorEntryTemplateUserNameInfo = "Ошибка : {0}\nИнформация:{1}\nПользователь (логин): {2}\nСтек вызова : {3}";

        public static string FormatError(Exception ex, long userId)
        {
            if (ex != null)
                return String.Format(ErrorEntryTemplateUserId, Utils.GetFullExceptionString(ex), userId, ex.StackTrace);
            return String.Format(ErrorEntryTemplateUserId, "Исключение неизвестно", userId, "Нет стека");
        }

        /// <summary>
        /// Extension form with a default user name, so ex.FormatError() works. Here the name sits
        /// on its own line without a label, unlike the ID template. A call whose second argument is
        /// an int or long binds to the user ID overload instead.
        /// </summary>
        public static string FormatError(this Exception ex, string userName="Application")
        {
            if (ex == null)
                return String.Format(ErrorEntryTemplateUserName, "Исключение неизвестно", userName, "Нет стека");
            return String.Format(ErrorEntryTemplateUserName, Utils.GetFullExceptionString(ex), userName, ex.StackTrace);
        }

        public static string FormatErrorWithComment(Exception ex, string comment)
        {
            if (ex != null)
                return "Ошибка : "+Utils.GetFullExceptionString(ex)+"\nКомментарий: "+comment+"\nСтек вызова : "+ex.StackTrace;
            return "Ошибка : Исключение неизвестно\nКомментарий: "+comment+"\nСтек вызова : Нет стека";
        }

        public static string FormatError(Exception ex, string info, string userName)
        {
            if (ex != null)
                return String.Format(ErrorEntryTemplateUserNameInfo, Utils.GetFullExceptionString(ex), info, userName, ex.StackTrace);
            return String.Format(ErrorEntryTemplateUserNameInfo, "Исключение неизвестно", info, userName, "Нет стека");
        }
    }
}
