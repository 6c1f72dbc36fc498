/*
 * Carries one background task's input, its result or exception, and callbacks back to the thread
 * that created it. The three-argument constructor captures that thread's context through
 * AsyncOperationManager. SetStatus posts progress text to the status callback, and Done posts the
 * finished TaskData to the done callback and ends the operation. The consumer then calls
 * ProcessResult or one of the To... accessors, which rethrow a stored exception before checking
 * the result type.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Threading;
using PELMEDOR.Tools.Client.DataSource.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    // Задача – набор исходных данных, результирующих данных и обработчиков
    public class TaskData : BaseTaskData
    {
        private readonly SendOrPostCallback _doneCallBack;
        private readonly SendOrPostCallback _statusCallBack;
        /// <summary>
        /// Null for result-only instances and after Done, which makes SetStatus and Done do
        /// nothing.
        /// </summary>
        private AsyncOperation _asyncOperation;

        // Исходные данные
        public Object Parameters;

        // Результирующие данные
        public Exception ResultException;
        public Object Result;

        /// <summary>
        /// Result-only instance with no async operation, so status and completion calls on it are
        /// ignored.
        /// </summary>
        public TaskData(Object result = null)
        {
            Result = result;
        }

        public TaskData(Object parameters, SendOrPostCallback doneCallBack, SendOrPostCallback statusCallBack)
        {
            Parameters = parameters;
            _doneCallBack = doneCallBack;
            _statusCallBack = statusCallBack;

            // Captures the current synchronization context, so posted callbacks run on the thread
            // that constructed this instance, for example the UI thread.
            _asyncOperation = AsyncOperationManager.CreateOperation(null);
        }

        public override void SetStatus(String status)
        {
            lock (Lock)
            {
                if (_asyncOperation != null && _statusCallBack != null)
                {
                    _asyncOperation.Post(_statusCallBack, status);
                }
            }
        }

        public void SetStatus(String status, params object[] arguments)
        {
            lock (Lock)
            {
                if (_asyncOperation != null && _statusCallBack != null)
                {
                    // Formatting happens inside the lock on the calling thread; a format string
                    // that does not match its arguments throws FormatException here.
                    _asyncOperation.Post(_statusCallBack, string.Format(status, arguments));
                }
            }
        }

        public void SetStatusFormat(String format, params object[] args)
        {
            SetStatus(string.Format(format, args));
        }

        public void Done()
        {
            lock (Lock)
            {
                if (_asyncOperation != null)
                {
                    if (_doneCallBack != null)
                    {
                        // Passes this instance as the callback state, so the handler receives the
                        // whole TaskData with Result and ResultException.
                        _asyncOperation.PostOperationCompleted(_doneCallBack, this);
                    }
                    else
                    {
                        _asyncOperation.OperationCompleted();
                    }

                    // Cleared because an operation cannot be posted to after it completes; a
                    // second Done or a later SetStatus becomes a no-op.
                    _asyncOperation = null;
                }
            }
        }

        // Если в результатах были ошибки, выбрасываем исключение, в противном случае ничего не происходит.
        [DebuggerStepThrough]
        public void ProcessResult()
        {
            if (ResultException != null)
            {
                // Wraps the stored exception under an empty message; the original is reachable as
                // InnerException.
                throw new Exception(String.Empty, ResultException);
            }
        }
        
        // Получить результат как объект
        [DebuggerStepThrough]
        public DataTable ToDataTable()
        {
            ProcessResult();

            // A null Result also fails this check and throws.
            if ((Result is DataTable) == false)
            {
                throw new Exception("Системная ошибка: полученные данные не являются таблицей.");
            }

            return (DataTable)Result;
        }

        // Получить результат как объект
        [DebuggerStepThrough]
        public DataSet ToDataSet()
        {
            ProcessResult();

            if ((Result is DataSet) == false)
            {
                throw new Exception("Системная ошибка: полученные данные не являются набором данных.");
            }

            return (DataSet)Result;
        }

        // Получить результат как объект
        [DebuggerStepThrough]
        public DataSet[] ToDataSetArray()
        {
            ProcessResult();

            if ((Result is DataSet[]) == false)
            {
                throw new Exception("Системная ошибка: полученные данные не являются массивом наборов данных.");
            }

            return (DataSet[])Result;
        }

        // Получить результат как объект
        [DebuggerStepThrough]
        public Type ToObject<Type>()
        {
            ProcessResult();

            // The generic parameter named Type hides System.Type here. The check is exact for
            // boxed values: a Result of 5 passes ToObject<int>() but throws for ToObject<long>(),
            // and a null Result always throws.
            if ((Result is Type) == false)
            {
                throw new Exception("Системная ошибка: полученные данные не являются объектом указанного типа.");
            }

            return (Type)Result;
        }
    }
}
