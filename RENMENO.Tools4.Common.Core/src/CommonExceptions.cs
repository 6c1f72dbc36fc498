/*
 * Builds a base exception whose constructors take a plain message or a format string with
 * arguments, formatted by string.Format before reaching Exception. The inner exception may come
 * before or after the message, and a cancellation subtype passes a message through.
 */
using System;

namespace RENMENO.Tools4.Common.Core
{
    [System.Diagnostics.DebuggerStepThrough]
    public class CommonException : Exception
    {
        public CommonException()
            : base()
        {
        }

        /// <summary>
        /// A single string binds here rather than to the params overload, so braces in it stay
        /// literal.
        /// </summary>
        public CommonException(string message)
            : base(message)
        {
        }

        public CommonException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public CommonException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public CommonException(Exception innerException, string message)
            : base(message, innerException)
        {
        }

        public CommonException(Exception innerException, string format, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }
    }

    /// <summary>
    /// thrown on cancelation of async operations
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public class AsyncTaskCancelledException : CommonException
    {
        public AsyncTaskCancelledException(string message)
            : base(message) { }
    }
}
