using System;
using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Типы файлов системы документооборота
    /// </summary>
    public static class MessageFileTypes
    {
        /// <summary>
        /// Тип файла - тело сообщения
        /// </summary>
        public const string Body = "BODY";

        /// <summary>
        /// Тип файла - прикрепленный файл
        /// </summary>
        public const string Attach = "ATCH";

        /// <summary>
        /// Тип файла - файл доп. информации
        /// </summary>
        public const string Other = "OTHR";

        /// <summary>
        /// Возвращает на русском языке имя типа файла по "технологическому" коду
        /// </summary>
        /// <param name="fileType">"технологический" код типа файла</param>
        /// <returns>полное имя типа файла на русском языке</returns>
        public static String GetFileTypeName(String fileType)
        {
            // Maps body, attachment and additional-info; any unknown code falls to the default
            // branch.
            switch (fileType)
            {
                case MessageFileTypes.Body:
                    return "Тело сообщения";

                case MessageFileTypes.Attach:
                    return "Прикрепленный файл";

                case MessageFileTypes.Other:
                    return "Файл доп. информации";

                default:
                    // Throws for codes not listed in All.
                    throw new Exception("Тип файла сообщения неизвестен");
            }
        }

        /// <summary>
        /// Список всех типов файлов
        /// </summary>
        public static readonly List<string> All = new List<string>(new string[] { Body, Attach, Other });

    }
}
