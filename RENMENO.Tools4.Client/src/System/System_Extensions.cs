using System;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Common.DataSource.Oracle;

namespace System
    {
    /// <summary>
    ///  асширяющие методы для типов находящихся в пространстве имен System.
    /// </summary>
    public static class System_Extensions
        {
        /// <summary>
        /// »звлекает сообщения об ошибках из указанного исключени€.
        /// </summary>
        /// <param name="ex">»сключение из которого необходимо получить сообщение.</param>
        /// <param name="prompt">—ссылка на переменную содержаюшию некий текст описывающий ошибку. ≈сли в переменной
        /// содержитс€ пустое значение, то в нее будет записан текст, который указан в первом возникшем исключении.</param>
        /// <param name="message">—ссылка на переменную куда необходимо записать текст ошибки п≈сли в переменной
        /// содержитс€ пустое значение, то в нее будет записан текст, который указан в первом возникшем исключении.</param>
        /// <param name="fullMessage">—сылка на переменную куда необходимо записать весь текст возникших ошибок.</param>
        /// <remarks>¬ параметры метода prompt и message записываетс€ текст "первой" возникшей ошибки. ¬ параметр метода fullMessages
        /// записываетс€ весь текст всех возникших ошибок.</remarks>
        public static void GetMessage(this Exception ex, ref String prompt, out String message, out String fullMessage)
            {
            message = String.Empty;
            fullMessage = String.Empty;

            if (prompt != null)
                {
                // Any line breaks are normalized to Environment.NewLine, leading breaks and outer
                // whitespace are removed, and one trailing newline is added to non-empty text.
                prompt = prompt.Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine)
                    .TrimStart(new Char[] { '\r', '\n' }).Trim();

                if (prompt.Length > 0 && !prompt.EndsWith(Environment.NewLine))
                    prompt += Environment.NewLine;
                }
            else
                {
                prompt = String.Empty;
                }

            if (ex == null)
                return;

            Exception curException = ex;
            Int32 num = 0; // пусть считает нумерацию в пол€х
            String currentMessage = String.Empty, prevMessage = String.Empty;
            Boolean oracleErrorFound = false;

            // Walks the InnerException chain; a message equal to the previous one is skipped, so
            // repeated wrappers add one line only.
            while (curException != null)
                {
                if (prevMessage != curException.Message)
                    {
                    // After an OraException is seen, later OracleException messages are no longer
                    // cleaned.
                    if (curException is OraException || ((!oracleErrorFound) && (curException is Devart.Data.Oracle.OracleException)))
                        {
                        oracleErrorFound |= (curException is OraException);
                        // мы хотим форматировать строку ORA-ошибки (ну или эксепшн, похожий на сам по себе)
                        currentMessage = _GetCleanOracleErrorString(curException.Message);
                        }
                    else
                        {
                        currentMessage = curException.Message;
                        }

                    prevMessage = curException.Message;

                    fullMessage += ((fullMessage.Length > 0) ? Environment.NewLine : String.Empty) + currentMessage;

                    // The first message goes into message only when prompt is empty;
                    // CommonException and OraException messages are always added, and before any
                    // OraException is found the innermost message is added as well.
                    if ((prompt.Length == 0 && num == 0) || (curException is CommonException)
                        || (curException is OraException) || (!oracleErrorFound && curException.InnerException == null))
                        message += ((message.Length > 0) ? Environment.NewLine : String.Empty) + currentMessage;
                    }

                curException = curException.InnerException;
                num++;
                }
            }

        /// <summary>
        /// Keeps the text after the first colon of each fragment split on "ORA-" that starts with
        /// "200" or "-200". For "ORA-20001: Not found", the result is "Not found".
        /// </summary>
        private static String _GetCleanOracleErrorString(String exMessage)
            {
            String result = String.Empty;
            if (Utils.IsEmpty(exMessage) == false)
                {
                String[] splittedMessage = exMessage.Split(new String[] { "ORA-" }, StringSplitOptions.RemoveEmptyEntries);
                for (Int32 i = 0; i < splittedMessage.Length; i++)
                    {
                    if (splittedMessage[i].StartsWith("200") || splittedMessage[i].StartsWith("-200"))
                        {
                        // нашли именно ORA-ошибку
                        if (splittedMessage[i].IndexOf(':') >= 0)
                            result += splittedMessage[i].Remove(0, splittedMessage[i].IndexOf(':') + 1).Trim();
                        }
                    }

                // если мы что-то не нашли это(похоже тот случай когда вообще ломаная ошибка, посылаем лесом
                if (Utils.IsEmpty(result))
                    result = $"Непредвиденная ошибка. Обратитесь к Администратору системы.\r\n{exMessage}";
                }

            return result;
            }
        }
    }
