using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Возможные состояния согласования с участником
    /// </summary>
    public static class ParticipantResponcesStates
    {
		/// <summary>
		/// Состояние неизвестно
		/// </summary>
		public const string Undefined = "";

        /// <summary>
        /// На согласовании
        /// </summary>
        public const string Coordinating = "CRDN";

        /// <summary>
        /// На доработке
        /// </summary>
        public const string Rework = "RWRK";

        /// <summary>
        /// Согласовано
        /// </summary>
        public const string Coordinated = "YCRD";

        /// <summary>
        /// Список всех возможных значений
        /// </summary>
        public static readonly List<string> All = new List<string>(new string[] { Undefined, Coordinating, Coordinated, Rework });        

    }
}
