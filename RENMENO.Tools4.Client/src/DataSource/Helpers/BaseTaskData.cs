using System;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Common.DataSource.Oracle;

namespace RENMENO.Tools4.Client.DataSource.Helpers
    {
    /// <summary>
    /// Базовый класс для данных задачи.
    /// </summary>
    public class BaseTaskData
        {
        #region fields
        /// <summary>
        /// Объект для синхронизации доступа к сттрибутам объекта.
        /// </summary>
        protected readonly Object Lock = new Object();

        private Boolean _isCancelled;
        private OraConnection _currentConnection;
        #endregion

        #region public methods
        /// <summary>
        /// Устанавливает соединение с источником данных, которое связано с задачей.
        /// </summary>
        /// <param name="cn">Соединение связанное с задачей.</param>
        public void SetCurrentConnection(OraConnection cn)
            {
            // Binds the connection that Cancel should interrupt; pass null when the task stops
            // using it.
            lock (Lock)
                _currentConnection = cn;
            }

        /// <summary>
        /// Устанавливает новое состояние задачи.
        /// </summary>
        /// <param name="status">Новый статус задачи.</param>
        public virtual void SetStatus(String status)
            {
            }

        /// <summary>
        /// Отменяет выполнение задачи.
        /// </summary>
        public void Cancel()
            {
            lock (Lock)
                {
                // The flag is set before the command is cancelled, so code unwound by the cancel
                // sees IsCancelled as true.
                _isCancelled = true;
                if (_currentConnection != null)
                    _currentConnection.CancelCurrentCommand();
                }
            }

        /// <summary>
        /// Определяет была ли отменена задача.
        /// </summary>
        /// <preliminary />
        public Boolean IsCancelled
            {
            get
                {
                lock (Lock)
                    return _isCancelled;
                }
            }

        /// <summary>
        /// Создаёт исключения, если была вызвана отмена задачи.
        /// </summary>
        /// <param name="cancelText">Текст исключения, которое будет создано.</param>
        public void ThrowIfCancelled(String cancelText = null)
            {
            // Throws only after Cancel; a null cancelText uses the default message.
            lock (Lock)
                if (_isCancelled)
                    throw new AsyncTaskCancelledException(cancelText ?? "Операция прервана пользователем.");
            }
        #endregion
        }
    }
