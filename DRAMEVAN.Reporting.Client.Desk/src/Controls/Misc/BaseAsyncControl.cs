using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.CoreForms.Controls;
using PELMEDOR.Tools.Client.CoreForms.Forms;
using PELMEDOR.Tools.Client.CoreForms.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Misc
{
    /// <summary>
    /// Контрол, выполняющий операции в отдельном потоке: на время операции поверх него показывается
    /// форма ожидания, а по ее завершении - результат или ошибка (см. AsyncManager).
    /// </summary>
    public class BaseAsyncControl : XtraUserControl
    {
        private AsyncManager _asyncManager;

        /// <summary>
        /// Запуск операций и показ сообщений поверх контрола.
        /// </summary>
        protected AsyncManager AsyncManager
        {
            get { return _asyncManager ?? (_asyncManager = new AsyncManager(this)); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _asyncManager != null)
            {
                _asyncManager.Dispose();
                _asyncManager = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Асинхронные операции контрола, как у формы BaseInteractiveForm: пока операция выполняется,
    /// контрол закрыт формой ожидания и IsOperationProcessingNow = true; ошибка операции показывается
    /// на той же форме, и контрол освобождается после нажатия кнопки сообщения.
    /// </summary>
    public class AsyncManager : IDisposable
    {
        private readonly Control _owner;
        private readonly AsyncTaskController _controller = new AsyncTaskController();

        public AsyncManager(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Выполняется операция (или показано ее сообщение): повторный запуск не допускается.
        /// </summary>
        public bool IsOperationProcessingNow { get; private set; }

        /// <summary>
        /// Запуск операции в отдельном потоке. doneTaskHandler выполняется в потоке контрола и до проверки
        /// результата; если операция завершилась ошибкой, показывается errorMessage (или текст ошибки), а
        /// после нажатия кнопки сообщения вызывается failMessageAction.
        /// </summary>
        public void StartAsyncTask(bool canCancelTask, AsyncTaskHandler asyncTaskHandler, AsyncTaskHandler doneTaskHandler,
                                   object parameters = null, string errorMessage = null, Action<DialogResult> failMessageAction = null)
        {
            _controller.StickTo(_owner);
            IsOperationProcessingNow = true;
            _controller.StartTask(canCancelTask, asyncTaskHandler,
                result =>
                {
                    try
                    {
                        if (doneTaskHandler != null)
                            doneTaskHandler(result);
                        result.ProcessResult();
                        if (!_controller.IsAsyncTaskProcessing && !_controller.IsMessageDisplaying)
                            _Complete();
                    }
                    catch (Exception ex)
                    {
                        ShowErrorMessage(errorMessage ?? "Ошибка выполнения операции.", ex, failMessageAction);
                    }
                },
                parameters);
        }

        public void ShowMessage(string text, Exception ex, OverlayFormButtons buttons, OverlayFormIcon icon, Action<DialogResult> resultHandler)
        {
            _controller.StickTo(_owner);
            IsOperationProcessingNow = true;
            _controller.ShowMessage(text, ex, buttons, icon, result =>
            {
                try
                {
                    if (resultHandler != null)
                    {
                        resultHandler(result);
                        if (!_controller.IsAsyncTaskProcessing && !_controller.IsMessageDisplaying)
                            _Complete();
                    }
                    else
                    {
                        _Complete();
                    }
                }
                catch (Exception exception)
                {
                    ShowErrorMessage("Непредвиденная ошибка обработки нажатия кнопки окна сообщения.", exception);
                }
            });
        }

        public void ShowErrorMessage(string text, Exception ex, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, ex, OverlayFormButtons.OK, OverlayFormIcon.Error, resultHandler);
        }

        public void ShowErrorMessage(Exception ex, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(null, ex, OverlayFormButtons.OK, OverlayFormIcon.Error, resultHandler);
        }

        public void ShowYesNoConfirmMessage(string text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.YesNo, OverlayFormIcon.Question, resultHandler);
        }

        public void ShowDoneMessage(string text, Action<DialogResult> resultHandler = null)
        {
            ShowMessage(text, null, OverlayFormButtons.OK, OverlayFormIcon.Done, resultHandler);
        }

        private void _Complete()
        {
            _controller.CloseWaitingForm();
            IsOperationProcessingNow = false;
        }

        public void Dispose()
        {
            _controller.Dispose();
        }
    }
}
