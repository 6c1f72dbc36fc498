using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.CoreForms.Controls;
using PELMEDOR.Tools.Client.CoreForms.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    public partial class BaseInteractiveForm : XtraForm, IFormWithOverlayWaiting
    {
        /// <summary>
        /// Действие, которое будет выполнено после открытия формы.
        /// Обычно это делается для первоначальной загрузки данных, которая не должна выполняться в конструкторе
        /// </summary>
        protected Action StartInitialDataLoading;

        /// <summary>
        /// Флаг о том, что работа формы должна быть немедленно завершена (без сохранения результатов)
        /// </summary>
        public bool ForceClosing { get; private set; }

        /// <summary>
        /// Флаг о том, что выполняется обработка операции и закрытие формы запрещается
        /// </summary>
        public bool IsOperationProcessingNow { get; private set; }
        
        /// <summary>
        /// Созданное контролером окно ожидания выполнения асинхронных операций
        /// </summary>
        [Browsable(false)]
        public Form WaitingForm
        {
            get { return m_asyncTaskController.WaitingForm; }
        }

        private bool _isFirstTimeShowing = true;

        public BaseInteractiveForm()
        {
            InitializeComponent();

            if (DesignMode == false)
            {
                // Attaches the controller's waiting overlay to this form. Unstick in OnFormClosed
                // undoes it.
                m_asyncTaskController.StickTo(this);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode) return;

            LoadSettings();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (DesignMode) return;

            // Loading runs only on the first Shown, so showing the form again does not reload. A
            // subclass must set StartInitialDataLoading before then, otherwise Shown throws.
            if (_isFirstTimeShowing)
            {
                _isFirstTimeShowing = false;

                if (StartInitialDataLoading != null)
                {
                    StartInitialDataLoading();
                }
                else
                {
                    throw new NotImplementedException("Не указано начальное действие по загрузке данных.");
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // A cancel from the base class or from handlers stands. Settings are saved only when
            // the close goes ahead.
            if (e.Cancel) return;

            e.Cancel = !CanClose(e.CloseReason);

            if (e.Cancel == false)
            {
                SaveSettings();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            m_asyncTaskController.Unstick();
        }

        /// <summary>
        /// Процесс обработки действия с мнемоникой.
        /// Прерываем при обработке асинхронной операции.
        /// </summary>
        protected override bool ProcessMnemonic(Char charCode)
        {
            // Returning true marks the key as handled, so mnemonics are swallowed while an
            // operation runs.
            return IsOperationProcessingNow || base.ProcessMnemonic(charCode);
        }

        /// <summary>
        /// Процесс обработки диалоговых действий. Прерываем при обработке асинхронной операции.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Same rule for dialog keys such as Enter, Escape and Tab.
            return IsOperationProcessingNow || base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Предварительная обработка сообщений.
        /// Прерываем при обработке асинхронной операции.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Same rule for shortcut keys.
            return IsOperationProcessingNow || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Запуск операции на выполнение в отдельном потоке с присоединением обработчика вывода результата после ее завершения.
        /// Блокировать форму в момент вызова метода не нужно.
        /// </summary>
        /// canCancelTask - возможность прервать задачу
        /// asyncTaskHandler - обработчик выполнения задачи
        /// doneTaskHandler - обработчик вывода результатов работы задачи (эта часть может быть пропущена)
        /// onProgressChangedHandler - обработчик текущего состояния в процессе выполнения задачи
        /// waitUntilIsDone - признак ожидания до завершения выполнения задачи
        private void _StartAsyncTask(Boolean canCancelTask, AsyncTaskHandler asyncTaskHandler, AsyncTaskHandler doneTaskHandler, object parameters, String errorText, Action<DialogResult> errorDialogResultHandler, Boolean waitUntilIsDone)
        {
            // The flag is set before the task starts, so keys and closing are blocked at once.
            // Only CompleteAsyncTask clears it, so a failed task keeps the form locked until its
            // error message is dismissed.
            IsOperationProcessingNow = true;

            m_asyncTaskController.StartTask(
                canCancelTask, 
                asyncTaskHandler, 
                new AsyncTaskHandler(delegate(TaskData result)
                {
                    try
                    {
                        // Если задана обработка результатов
                        if (doneTaskHandler != null)
                        {
                            // The handler runs even when the task failed, before ProcessResult
                            // throws. It must check ResultException or use the To... methods,
                            // which throw.
                            doneTaskHandler(result);

                            result.ProcessResult();     // Выбрасываем исключение, если оно было

                            // Закрываем форму ожидания и выходим из режима блокировки, если нет ошибок и не осталось других действий
                            if ((m_asyncTaskController.IsAsyncTaskProcessing == false) && (m_asyncTaskController.IsMessageDisplaying == false))
                            {
                                // If the handler started another task or showed a message, the
                                // form stays locked, and the later callback unlocks it.
                                CompleteAsyncTask();
                            }
                        }
                        else
                        {
                            result.ProcessResult();     // Выбрасываем исключение, если оно было

                            // Закрываем форму ожидания и выходим из режима блокировки, если нет ошибок
                            CompleteAsyncTask();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error message keeps the form locked. Dismissing it unlocks the form,
                        // unless errorDialogResultHandler starts more work.
                        ShowErrorMessage(errorText ?? "Ошибка выполнения операции.", ex, errorDialogResultHandler);
                    }
                }), 
                parameters,
                waitUntilIsDone, true);
        }

        protected virtual void StartAsyncTask(Boolean canCancelTask, AsyncTaskHandler asyncTaskHandler, AsyncTaskHandler doneTaskHandler, object parameters, String errorText = null, Action<DialogResult> errorDialogResultHandler = null)
        {
            // Passes waitUntilIsDone as false. ExecuteTask differs only by passing true.
            _StartAsyncTask(canCancelTask, asyncTaskHandler, doneTaskHandler, parameters, errorText, errorDialogResultHandler, false);
        }

        /// <summary>
        /// Выполняет асинхронную задачу до полного ее выполнения в текущем отдельном потоке.
        /// Запускается диалог ожидания и блокируется основное окно.
        /// </summary>
        protected virtual void ExecuteTask(Boolean canCancelTask, AsyncTaskHandler asyncTaskHandler, AsyncTaskHandler doneTaskHandler, object parameters, String errorText = null, Action<DialogResult> errorDialogResultHandler = null)
        {
            _StartAsyncTask(canCancelTask, asyncTaskHandler, doneTaskHandler, parameters, errorText, errorDialogResultHandler, true);
        }

        /// <summary>
        /// Пометить асинхронную задачу, как завершенную, тем самым, закрыв форму ожидания и разблокировав главное окно.
        /// </summary>
        protected virtual void CompleteAsyncTask()
        {
            m_asyncTaskController.CloseWaitingForm();

            IsOperationProcessingNow = false;
        }

        // Показать текстовое сообщение

        /// <summary>
        /// Показ сообщения
        /// </summary>
        /// <param name="text">Отображаемый текст</param>
        /// <param name="ex">Исключение с текстом ошибки.
        /// Для вывода ошибки: если указан текст в параметре text, то он используется для вывода,
        /// иначе используется текст исключения.
        /// Полный текст ошибки выводится в буфер обмена с помощью Ctrl+C</param>
        /// <param name="buttons">Кнопки, отображаемые в форме сообщения</param>
        /// <param name="icon">Иконка для формы сообщения</param>
        /// <param name="resultHandler">Обработчик для обработки результата выбранного в форме сообщения,
        /// результатом является свойство DialogResult</param>
        public virtual void ShowMessage(String text, Exception ex, OverlayFormButtons buttons, OverlayFormIcon icon, Action<DialogResult> resultHandler)
        {
            // With no resultHandler, the form always unlocks when the message is dismissed. With
            // one, it unlocks only if the handler left no task or message pending.
            m_asyncTaskController.ShowMessage(
                text,
                ex,
                buttons,
                icon,
                delegate(DialogResult result)
                {
                    try
                    {
                        if (resultHandler != null)
                        {
                            resultHandler(result);

                            // Закрываем форму ожидания и выходим из режима блокировки, если нет ошибок и не осталось других задач
                            if ((m_asyncTaskController.IsAsyncTaskProcessing == false) && (m_asyncTaskController.IsMessageDisplaying == false))
                            {
                                CompleteAsyncTask();
                            }
                        }
                        else
                        {
                            // Закрываем форму ожидания и выходим из режима блокировки, если нет ошибок
                            CompleteAsyncTask();
                        }
                    }
                    catch (Exception exception)
                    {
                        // An exception from the handler becomes a new error message. Dismissing
                        // that message unlocks the form.
                        ShowErrorMessage("Непредвиденная ошибка обработки нажатия кнопки окна сообщения.", exception);
                    }
                });
        }

        public void ShowErrorMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.OK, OverlayFormIcon.Error, resultHandler);
        }

        public void ShowErrorMessage(Exception ex, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(null, ex, OverlayFormButtons.OK, OverlayFormIcon.Error, resultHandler);
        }

        public void ShowErrorMessage(String text, Exception ex, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, ex, OverlayFormButtons.OK, OverlayFormIcon.Error, resultHandler);
        }

        public void ShowYesNoConfirmMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.YesNo, OverlayFormIcon.Question, resultHandler);
        }

        public void ShowYesNoCancelConfirmMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.YesNoCancel, OverlayFormIcon.Question, resultHandler);
        }

        public void ShowWarningMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.OK, OverlayFormIcon.Warning, resultHandler);
        }

        public void ShowYesNoWarningMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.YesNo, OverlayFormIcon.Warning, resultHandler);
        }

        public void ShowYesNoCancelWarningMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.YesNoCancel, OverlayFormIcon.Warning, resultHandler);
        }

        public void ShowInfoMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.OK, OverlayFormIcon.Information, resultHandler);
        }

        public void ShowDoneMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.OK, OverlayFormIcon.Done, resultHandler);
        }

        public void ShowCloseReturnDoneMessage(String text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.CloseReturn, OverlayFormIcon.Done, resultHandler);
        }

        /// <summary>
        /// Загрузка настроек (переопределить в самих формах)
        /// </summary>
        protected virtual void LoadSettings() { }
        
        /// <summary>
        /// Сохранение настроек (переопределить в самих формах)
        /// </summary>
        protected virtual void SaveSettings() { }

        /// <summary>
        /// Закрытие формы
        /// </summary>
        public void Close(Boolean forceClosing)
        {
            // Close(false) clears a force flag set earlier. Once forced, the flag stays set until
            // then.
            ForceClosing = forceClosing;

            Close();
        }

        /// <summary>
        /// Проверяет, можно ли завершить работу формы.
        /// Если идет обработка действия в отдельном потоке, то закрытие формы не разрешается.
        /// </summary>
        protected virtual Boolean CanClose(CloseReason closeReason)
        {
            // closeReason is ignored here, but overrides can use it. ForceClosing lets the form
            // close even while an operation runs.
            return (ForceClosing || (IsOperationProcessingNow == false));
        }

        /// <summary>
        /// Закрытие формы с указанием результата.
        /// В модальном режиме просто устанавливается свойство DialogResult, и форма закроется согласно обработчику модальной формы, а там должна быть попытка закрытия формы вызовом виртуального метода Close(false).
        /// В немодальном режиме сразу вызывается закрытие формы с указанием признака форсированного закрытия.
        /// </summary>
        protected void Close(DialogResult dialogResult, Boolean forceClosing = false)
        {
            // In modal mode forceClosing is ignored. The close still goes through CanClose, so it
            // is refused during an operation unless an earlier Close(true) set ForceClosing.
            DialogResult = dialogResult;

            // В немодальном режиме сразу закрываем окно формы
            if (Modal == false)
            {
                Close(forceClosing);
            }
        }
    }
}
