#region using

using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.CryptoMng;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Параметр сортировки в списке запросов
    /// </summary>
    internal class SortParam
    {
        #region Поля

        /// <summary>
        /// Both names are fixed at construction; SortFieldName names the object field used for
        /// sorting.
        /// </summary>
        internal readonly string ParamName = String.Empty;
        internal readonly string SortFieldName = String.Empty;

        #endregion

        #region Конструктор

        /// <summary>
        /// Параметр сортировки
        /// </summary>
        /// <param name="name">Имя параметра для отображения</param>
        /// <param name="fieldName">Имя поля в объекте по которому нужна сортировка</param>
        public SortParam(string name, string fieldName)
        {
            ParamName = name;
            SortFieldName = fieldName;
        }

        #endregion

        /// <summary>
        /// The display name is returned so that list controls show ParamName.
        /// </summary>
        public override string ToString()
        {
            return ParamName;
        }
    }
}
