using System;
using System.Data;

using RENMENO.Tools4.Common.Core.Helpers;

namespace RENMENO.Tools4.Client.Core.DataSource.Objects
    {
    /// <summary>
    /// Контактная информация
    /// </summary>
    public class ModuleContactInfo
        {
        #region public fields
        /// <summary>
        /// Фио
        /// </summary>
        public String Name = String.Empty;

        /// <summary>
        /// Мыло
        /// </summary>
        public String Email = String.Empty;

        /// <summary>
        /// Skype
        /// </summary>
        public String Skype = String.Empty;

        /// <summary>
        /// Телефон
        /// </summary>
        public String Phone = String.Empty;

        /// <summary>
        /// Факс
        /// </summary>
        public String Fax = String.Empty;

        /// <summary>
        /// Комментарии
        /// </summary>
        public String Comments = String.Empty;

        /// <summary>
        /// Icq
        /// </summary>
        public Int32 Icq;
        #endregion

        #region public methods
        /// <summary>
        /// Заполняет значениями свойства этого объекта из <see cref="DataTable"/>.
        /// </summary>
        /// <param name="dt">Таблица, из которой необходимо получить данные. Данные вносятся при развороте строки данных.</param>
        public void LoadFrom(DataTable dt)
            {
            // An empty table leaves every field unchanged, so earlier values or defaults remain.
            if (dt.Rows.Count > 0)
                {
                // Only the first row is read, and other rows are ignored. Missing or null columns
                // become empty strings, and ICQ becomes 0.
                SafeDataRow sdr = new SafeDataRow(dt.Rows[0]);

                Name = sdr.ToString("NAME", "");
                Email = sdr.ToString("EMAIL", "");
                Skype = sdr.ToString("SKYPE", "");
                Phone = sdr.ToString("PHONE", "");
                Fax = sdr.ToString("FAX", "");
                Comments = sdr.ToString("COMMENTS", "");
                Icq = sdr.ToInt32("ICQ", 0);
                }
            }
        #endregion
        }
    }
