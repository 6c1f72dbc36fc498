/*
 * Runs a caller-supplied delegate off the UI thread and covers a chosen control or form with an
 * overlay waiting form until the delegate's done handler takes over. StartTask stores the task and
 * done handlers, shows the form, starts a one-second timer for the elapsed-time prompt and begins
 * the delegate asynchronously. The task reports through a TaskData wired to _TaskDone and
 * _SetStatus. StickTo must be called for the form to be sized and placed. Move, Resize and MDI
 * activation events then keep the form over the anchor control until Unstick or Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELMEDOR.Tools.Client.CoreForms.Forms;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Common.Core.Helpers;
using SafeConvert = PELMEDOR.Tools.Common.Core.Helpers.SafeConvert;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
    /// <summary>
    /// Контролер асинхронных задач.<br/>- сам создает форму ожидания<br/>- сам устанавливает форму задачи, как родительскую.<br/>Позволяет не беспокоится в вызывающем коде за операции показа и отображения формы ожидания.
    /// </summary>
    public class AsyncTaskController : Component
    {
        #region Instance fields

        /// <summary>
        /// Ticks every 1000 ms while a task runs, to refresh the elapsed time. It is disabled on
        /// completion or on a failed start, and set to null by Dispose.
        /// </summary>
        private Timer                _timer;
        /// <summary>
        /// Start moment of the current task; the elapsed time shown on each tick is measured from
        /// it.
        /// </summary>
        private DateTime             _dtStart = DateTime.MinValue;
        /// <summary>
        /// Last status reported by the task, redrawn on every tick.
        /// </summary>
        private string               _statusText = string.Empty;
        /// <summary>
        /// Non-null exactly while a task is running; StartTask refuses a new task while it is set.
        /// </summary>
        private AsyncTaskHandler     _asyncTaskHandler;
        /// <summary>
        /// Cleared together with the task handler in _TaskDone, so IsTaskDone is true only once
        /// both are null.
        /// </summary>
        private AsyncTaskHandler     _doneTaskHandler;
        /// <summary>
        /// Owner passed to Show for the waiting form; null when the controller is not stuck to
        /// anything or the control has no form.
        /// </summary>
        private Form                 _stickedToForm;
        private Control              _stickedToControl;
        /// <summary>
        /// Control whose client area the waiting form covers: the stuck control itself, or the MDI
        /// client area for an MDI child form.
        /// </summary>
        private Control              _anchorControl;
        /// <summary>
        /// Created lazily by StartTask or ShowMessage and set back to null by _CloseWaitingForm;
        /// many members check it for null first.
        /// </summary>
        private OverlayWaitingForm   m_waitForm;

        #endregion
        
        #region Construction
        
        /// <summary>
        /// Контролер асинхронных задач.
        /// </summary>
        public AsyncTaskController()
            : base()
        {
            _timer = new Timer { Interval = 1000 };
            _timer.Tick += _timer_Tick;
            // Default scheme, used when the waiting form is created.
            ColorSheme = OverlayFormColorScheme.Light;
        }
        
        /// <summary>
        /// Контролер асинхронных задач.
        /// </summary>
        /// <param name="container">Контейнер контроллера.</param>
        public AsyncTaskController(IContainer container)
            : this()
        {
            // Registering with the container lets the container dispose this controller along with
            // the form's other components.
            container.Add(this);
        }

        #endregion

        #region Public properties

        /// <summary>Признак того, что контролер обрабатывает задачу.</summary>
        [Browsable(false)]
        public bool IsAsyncTaskProcessing { get { return _asyncTaskHandler != null; } }
        
        /// <summary>Признак того, что контролер обработал ранее поставленную задачу.</summary>
        [Browsable(false)]
        public bool IsTaskDone { get { return !IsAsyncTaskProcessing && (_doneTaskHandler == null); } }
        
        /// <summary>Признак того, что форма ожидания показывает сообщение, например, об ошибке.</summary>
        [Browsable(false)]
        public bool IsMessageDisplaying { get { return (m_waitForm != null) && m_waitForm.IsMessageDisplaying; } }

        /// <summary>
        /// Null whenever no waiting form is open.
        /// </summary>
        [Browsable(false)]
        public Form WaitingForm { get { return m_waitForm; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OverlayFormColorScheme ColorSheme { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Requires a non-null done handler and no task already running. With waitUntilIsDone the
        /// call pumps messages and returns only after _TaskDone has run. With canCancelTask false
        /// the form gets no TaskData, so it has nothing to cancel through.
        /// </summary>
        public void StartTask(bool canCancelTask, AsyncTaskHandler asyncTaskHandler, AsyncTaskHandler doneTaskHandler, object parameters, bool waitUntilIsDone = false, bool showTimer = true)
        {
            // Set only after both handlers are stored, so the catch block resets state only for a
            // start that got that far.
            var isStarted = false;
            try
            {
                if (IsAsyncTaskProcessing)
                {
                    // A second start while a task is running fails here and is rewrapped below;
                    // the running task and its waiting form are left as they are.
                    throw new Exception("Уже запущена другая операция.");
                }
                if (doneTaskHandler == null)
                {
                    throw new Exception("Не указана функция завершения обработки результата.");
                }
                _asyncTaskHandler = asyncTaskHandler;
                _doneTaskHandler = doneTaskHandler;
                isStarted = true;
                // -----
                var taskData = new TaskData(parameters, _TaskDone, _SetStatus);
                // -----
                // +1.3.120 - можем запускать задачу без возможности отмены - TaskData = NULL
                _StartProgress(canCancelTask ? taskData : null, showTimer);
                // Taken after the form is shown; the first tick comes about a second later.
                _dtStart = DateTime.Now;
                _timer.Enabled = true;
                // The callback runs when the delegate finishes, whether it succeeded or threw.
                asyncTaskHandler.BeginInvoke(taskData, ar =>
                {
                    try
                    {
                        // EndInvoke rethrows any exception that escaped the task delegate, which
                        // sends it to the catch below.
                        asyncTaskHandler.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        // The task failed before reporting completion: its error goes to the done
                        // handler, posted to the starting thread like a normal Done.
                        if (taskData.ResultException == null)
                        {
                            // An exception the task already stored in ResultException is kept, not
                            // replaced.
                            taskData.ResultException = ex;
                        }
                        taskData.Done();
                    }
                }, null);
                // процесс дожидается завершения задачи
                while (waitUntilIsDone && !IsTaskDone)
                {
                    // Keeps the UI responsive and lets timer ticks and the completion reach this
                    // thread. Without it, waitUntilIsDone would block the thread that has to run
                    // _TaskDone.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // A failure after the handlers are set resets the controller to the idle state so a
                // later StartTask is not refused as already running.
                if (isStarted)
                {
                    _timer.Enabled = false;
                    _asyncTaskHandler = null;
                    _doneTaskHandler = null;
                    _CloseWaitingForm();
                }
                // оборачиваем ошибку в новую с пользовательским сообщением...
                throw new Exception("Непредвиденная ошибка при старте операции.\r\nОбратитесь к Администратору системы.", ex);
            }
        }

        /// <summary>
        /// When no form exists, the form is created, sized, loaded with the message and shown owned
        /// by the stuck form. Otherwise the message goes into the existing form, for example the
        /// one from a running task.
        /// </summary>
        public void ShowMessage(string text, Exception ex, OverlayFormButtons buttons, OverlayFormIcon icon, Action<DialogResult> resultHandler)
        {
            if (m_waitForm == null)
            {
                m_waitForm = new OverlayWaitingForm(ColorSheme);
                _AdjustWaitFormSizeAndLocation();
                _InternalShowMessage(text, ex, buttons, icon, resultHandler);
                // В связи с неадекватным поведением навесной формы oжидания, пробуем так:
                m_waitForm.Show(_stickedToForm);
                m_waitForm.Activate();
            }
            else
            {
                _InternalShowMessage(text, ex, buttons, icon, resultHandler);
            }
        }

        /// <summary>
        /// Without a result handler, any button answer closes the waiting form; with one, closing
        /// is left to the handler.
        /// </summary>
        private void _InternalShowMessage(string text, Exception ex, OverlayFormButtons buttons, OverlayFormIcon icon, Action<DialogResult> resultHandler)
        {
            m_waitForm.ShowMessage(text, ex, buttons, icon, result =>
            {
                if (resultHandler != null)
                {
                    resultHandler(result);
                }
                else
                {
                    _CloseWaitingForm();
                }
            });
        }

        /// <summary>
        /// Closes only the form; a running task still counts as processing until it reports Done.
        /// </summary>
        public void CloseWaitingForm()
        {
            _CloseWaitingForm();
        }

        /// <summary>
        /// Установка видимости формы ожидания после сворачивания фокуса приложения.
        /// </summary>
        public void EnsureWaitingFormVisible()
        {
            if (m_waitForm != null)
            {
                m_waitForm.Visible = true;
            }
        }

        #endregion

        #region Progress event handlers

        /// <summary>
        /// Does not close the waiting form; the done handler must close it or show a message in it.
        /// Both handler fields are cleared before the done handler runs, so IsAsyncTaskProcessing
        /// is already false and the handler may start another task.
        /// </summary>
        private void _TaskDone(object state)
        {
            // The timer is null after Dispose.
            if (_timer != null)
            {
                _timer.Enabled = false;
            }
            // потому, что есть ресурсы, которые нужно освободить в _doneTaskHandler
            var doneTaskHandler = _doneTaskHandler;
            _asyncTaskHandler = null;
            _doneTaskHandler = null;
            if (doneTaskHandler != null)
            {
                // A state that is not a TaskData reaches the handler as null.
                doneTaskHandler(state as TaskData);
            }
        }

        private void _SetStatus(object status)
        {
            _statusText = SafeConvert.ToString(status);
            // Calling the tick directly shows the new status at once, without waiting up to a
            // second.
            _timer_Tick(_timer, EventArgs.Empty);
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            if (m_waitForm != null)
            {
                var dtNow = DateTime.Now;
                const string DateTimeFormatString = "H:mm:ss";
                // The span is added to DateTime's zero value and formatted as hours, minutes and
                // seconds. For example, 75 seconds becomes "0:01:15". H is the hour of the day, so
                // the hours wrap after 24.
                m_waitForm.SetProgressPrompt(_statusText, (new DateTime().AddSeconds((dtNow - _dtStart).TotalSeconds)).ToString(DateTimeFormatString));
            }
        }

        /// <summary>
        /// A null taskData starts the form's progress without a way to cancel.
        /// </summary>
        private void _StartProgress(TaskData taskData, bool showTimer)
        {
            if (m_waitForm == null)
            {
                m_waitForm = new OverlayWaitingForm(ColorSheme);
                _AdjustWaitFormSizeAndLocation();
                // +1.3.120 - можем запускать задачу без возможности отмены
                m_waitForm.StartProgress(taskData, showTimer);
                // В связи с неадекватным поведением навесной формы oжидания, пробуем так:
                m_waitForm.Show(_stickedToForm);
            }
            else
            {
                // исключен случай IsAsyncTaskProcessing - сообщение об ошибке и т.п.
                m_waitForm.StartProgress(taskData, showTimer);
            }
        }

        private void _CloseWaitingForm()
        {
            if (m_waitForm != null)
            {
                // The owner is remembered only if the waiting form had focus. It is reactivated
                // after disposal so focus goes back to the owner instead of another window.
                var ownerWhenHide = m_waitForm.Focused ? m_waitForm.Owner : null;
                m_waitForm.StopProrgess();
                m_waitForm.Hide();
                m_waitForm.Close();
                m_waitForm.Dispose();
                m_waitForm = null;
                if (ownerWhenHide != null)
                {
                    ownerWhenHide.Activate();
                }
            }
        }
        #endregion

        #region Patching the parent form

        /// <summary>
        /// Присоединить контролер к форме или контролу.
        /// </summary>
        /// <param name="controlToStick"></param>
        public void StickTo(Control controlToStick)
        {
            // Detaching first keeps handlers from being subscribed twice when StickTo is called
            // again.
            Unstick();
            if (controlToStick == null) return;
            // ----
            _stickedToControl = controlToStick;
            // A Form sticks to itself; any other control uses its containing form, which may be
            // null.
            _stickedToForm = _stickedToControl as Form ?? _stickedToControl.FindForm();
            _anchorControl = _stickedToControl ?? (Control)_stickedToForm;
            // http://www.cyberforum.ru/post15364298.html
            if ((_stickedToForm != null) && (_stickedToForm.MdiParent != null))
            {
                // For an MDI child, the parent's non-public MdiClient is read by reflection, so
                // the waiting form covers the MDI client area instead of the child alone.
                var propMdiClient = typeof(Form).GetProperty("MdiClient", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (propMdiClient != null)
                {
                    _anchorControl = propMdiClient.GetValue(_stickedToForm.MdiParent, null) as MdiClient;
                }
            }
            // ----
            // Размер формы ожидания некорректен, если перевести форму в полноэкранный формат двойным кликом за таб формы
            _AdjustWaitFormSizeAndLocation();
            // ----
            if (_stickedToForm != null)
            {
                // An MDI child moves with its MDI parent, so the parent's Move and Resize are
                // tracked. The child's activation events show or hide the form, so it appears only
                // while that child is active.
                if (_stickedToForm.MdiParent != null)
                {
                    _stickedToForm.MdiParent.Move += _Parent_Move;
                    _stickedToForm.MdiParent.Resize += _Parent_Resize;
                    _stickedToForm.Activated += _ParentForm_Activated;
                    _stickedToForm.Deactivate += _ParentForm_Deactivate;
                }
                else
                {
                    _stickedToForm.Move += _Parent_Move;
                    _stickedToForm.Resize += _Parent_Resize;
                }
            }
            // ----
            if ((_stickedToControl as Form) == null)
            {
                // A non-form control can move inside its form, so its own Move and Resize are
                // tracked too.
                _stickedToControl.Move += _Parent_Move;
                _stickedToControl.Resize += _Parent_Resize;
            }
        }


        /// <summary>
        /// Отсоединить контролер от формы или контрола.
        /// </summary>
        public void Unstick()
        {
            if (_stickedToControl != null)
            {
                if ((_stickedToControl as Form) == null)
                {
                    _stickedToControl.Move -= _Parent_Move;
                    _stickedToControl.Resize -= _Parent_Resize;
                }
                _stickedToControl = null;
            }
            // ----
            if (_stickedToForm != null)
            {
                // Detaches from the same source StickTo chose, based on whether the form has an
                // MDI parent.
                if (_stickedToForm.MdiParent != null)
                {
                    _stickedToForm.MdiParent.Move -= _Parent_Move;
                    _stickedToForm.MdiParent.Resize -= _Parent_Resize;
                }
                else
                {
                    _stickedToForm.Move -= _Parent_Move;
                    _stickedToForm.Resize -= _Parent_Resize;
                }
                // Removing a handler that was never added does nothing, so this also works for
                // forms that are not MDI children.
                _stickedToForm.Activated -= _ParentForm_Activated;
                _stickedToForm.Deactivate -= _ParentForm_Deactivate;
                _stickedToForm = null;
            }
            // ----
            _anchorControl = null;
        }

        private void _Parent_Move(object sender, EventArgs e)
        {
            // Keeps the waiting form over the anchor after the parent moves.
            _AdjustWaitFormSizeAndLocation();
        }

        private void _Parent_Resize(object sender, EventArgs e)
        {
            // Keeps the waiting form's size matched to the anchor's client area after a resize.
            _AdjustWaitFormSizeAndLocation();
        }
        
        // При активации дочерней MDI-формы показываем форму ожидания
        private void _ParentForm_Activated(object sender, EventArgs e)
        {
            var form = sender as Form;
            // Reacts only for MDI children and only while a waiting form exists.
            if ((form != null) && (form.MdiParent != null) && (m_waitForm != null))
            {
                m_waitForm.Visible = true;
            }
        }
        // При деактивации дочерней MDI-формы скрываем форму ожидания
        private void _ParentForm_Deactivate(object sender, EventArgs e)
        {
            var form = sender as Form;
            if ((form != null) && (form.MdiParent != null) && (m_waitForm != null))
            {
                // Hiding keeps the form from staying on top of another, active MDI child.
                m_waitForm.Visible = false;
            }
        }

        private void _AdjustWaitFormSizeAndLocation()
        {
            // Without a stuck control, the form keeps its own size and location.
            if ((m_waitForm != null) && (_stickedToControl != null))
            {
                m_waitForm.Size = _anchorControl.ClientSize;
                // The screen position of the anchor's client-area origin is the top-left of the
                // area to cover.
                m_waitForm.Location = _anchorControl.PointToScreen(System.Drawing.Point.Empty);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Closes the form, drops the timer and detaches all parent event handlers; the null
            // timer is what _TaskDone checks for afterwards.
            if (disposing)
            {
                _CloseWaitingForm();
                _timer.Dispose();
                _timer = null;
                Unstick();
            }
        }
    }
}
