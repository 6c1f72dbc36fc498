using System;

namespace PELMEDOR.Tools.Common.DataSource.MssClient
{
    /// <summary>
    /// Ошибка MS SQL Server с её кодом.
    /// </summary>
    [Serializable]
    public class MssException : Exception
    {
        /// <summary>
        /// Код ошибки, с которым прерывается отменённая команда.
        /// </summary>
        public const int UserRequestedCancelCode = 3980;

        public MssException(int code, string message, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }
}
