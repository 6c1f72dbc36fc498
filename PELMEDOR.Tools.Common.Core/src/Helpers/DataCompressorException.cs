/*
 * Defines an exception that carries a message and can wrap the exception that caused it.
 */
using System;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public class DataCompressorException : Exception
    {
        public DataCompressorException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its details and stack trace are
        /// preserved.
        /// </summary>
        public DataCompressorException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
