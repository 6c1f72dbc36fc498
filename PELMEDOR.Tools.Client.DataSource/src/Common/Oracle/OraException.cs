using System;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Ошибка Oracle с её кодом (1013 - операция прервана пользователем).
    /// </summary>
    [Serializable]
    public class OraException : Exception
    {
        /// <summary>
        /// Код ошибки, с которым прерывается отменённая команда.
        /// </summary>
        public const int UserRequestedCancelCode = 1013;

        public OraException(int code, string message, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }
}
