using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Возможные состояния участника обмена
    /// </summary>
    public static class ParticipantStatuses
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
		/// Удаленный участник от последней синхронизации
		/// </summary>
		public const string Deleted = "DELD";

        /// <summary>
        /// Список всех возможных значений
        /// </summary>
        public static readonly List<string> All = new List<string>(new string[] { Undefined, Active, Deleted});

    }
}
