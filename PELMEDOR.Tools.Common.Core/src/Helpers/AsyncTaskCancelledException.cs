/*
 * Defines an exception type that only carries a message, which it passes to the CommonException
 * base; the debugger steps over its constructor.
 */
using System.Diagnostics;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    [DebuggerStepThrough]
    public class AsyncTaskCancelledException : CommonException
    {
        public AsyncTaskCancelledException(string message) : base(message)
        {
        }
    }
}
