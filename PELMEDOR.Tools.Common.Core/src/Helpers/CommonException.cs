using System;
using System.Linq;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    /// <summary>
    /// Custom exception for un-recoverable situation within Common assemply. Throw this when there has been critical situation either in server, data or code problem. Critical situation is something that needs manual intervention from server admin wild other processing of user's request can be continued without this.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public class CommonException : System.Exception
    {
        /// <summary>
        /// any default implementation
        /// </summary>
        public CommonException() { }
        /// <summary>
        /// an implementation with message
        /// </summary>
        /// <param name="message"></param>
        public CommonException(string message) : base(message) { }
        /// <summary>
        /// An implementation with a format string and parameters
        /// </summary>
        /// <param name="format">a formatted string</param>
        /// <param name="args">parameters</param>
        public CommonException(string format, params object[] args) : base(string.Format(format, args)) { }

        /// <summary>
        /// An implementation with instance of innerException of this one <param name="message">Message explaining this exception</param>
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public CommonException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// An implementation with instance of innerException of this one <param name="message">Message explaining this exception</param>
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public CommonException(Exception innerException, string message) : base(message, innerException) { }

        /// <summary>
        /// An implementation with instance of innerException of this one and a format string for the messaging and parameters
        /// </summary>
        /// <param name="innerException">inner exception</param>
        /// <param name="format">format string</param>
        /// <param name="args">parameters</param>
        public CommonException(Exception innerException, string format, params object[] args) : base(string.Format(format, args), innerException) { }
    }
}
