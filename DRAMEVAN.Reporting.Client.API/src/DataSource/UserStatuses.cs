using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Возможные состояния пользователя
    /// </summary>
    public static class UserStatuses
    {
		/// <summary>
		/// Состояние неизвестно
		/// </summary>
		public const string Undefined = "";

		/// <summary>
		/// Активный
		/// </summary>
		public const string Active = "ACTI";

		/// <summary>
		/// Пользователь удален
		/// </summary>
		public const string Deleted = "DELD";

        /// <summary>
        /// Список всех возможных значений
        /// </summary>
        public static readonly List<string> All = new List<string>(new string[] { Undefined, Active, Deleted });

    }
}
