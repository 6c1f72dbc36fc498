/*
 * Shows a borderless, semi-transparent overlay window in one of two states. The progress state has
 * a spinning animation, a prompt, an optional timer and an optional cancel button. The message
 * state has an icon, text and up to three buttons. Colors, icons, opacity, button skin and the
 * animation factory come from a static, lazily built table of two color schemes that every
 * instance shares and that the static Set* methods edit. Callers switch states through
 * StartProgress, SetProgressPrompt, StopProrgess and ShowMessage. Every button click goes through
 * one handler, which either opens a DevExpress alert with exception details or passes the
 * DialogResult to the callback stored by the last state change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.Core.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Controls;
using PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Properties;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.Core.Misc;

namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    /// <summary>
    /// Overlay form laid over another window. It has no border, no control box and no taskbar
    /// entry, and it handles its own non-client activation messages.
    /// </summary>
    public class OverlayWaitingForm : Form
    {
        /// <summary>
        /// Exception details for the message now on screen. It is non-null only after ShowMessage
        /// with an exception, and _CloseAlertForm clears it. Its Tag holds the plain-text log
        /// version that the copy and mail actions use.
        /// </summary>
        private AlertInfo                 _alertInfo;
        /// <summary>
        /// Each instance drives the animation control that its own constructor created.
        /// </summary>
        private WaitingAnimation          _animationControl;
        /// <summary>
        /// Callback run by _Button_Click. In the progress state it cancels the task. In the message
        /// state it is the caller's handler. When it is null, clicks that reach it do nothing.
        /// </summary>
        private Action<DialogResult>      _messageResultHandler;
        /// <summary>
        /// Static and shared by all instances, keyed first by scheme and then by icon inside each
        /// MessageColorSheme. It is built on the first read of ColorScheme or the first call to any
        /// Set* method.
        /// </summary>
        private static Dictionary<OverlayFormColorScheme, MessageColorSheme> _colorSchemes;
        private OverlayFormColorScheme    _colorScheme;
        /// <summary>
        /// Subtracted from the client width and height to cap the prompt size, with a floor of 200.
        /// For a 400x200 client the cap is max(200, 200) by max(0, 200), which gives 200x200.
        /// </summary>
        private static readonly int       ClientSizeMargin     = 200;
        private static readonly int       TextMargin           = 4;
        /// <summary>
        /// Only _LayoutControlsForMessage uses TextMinSize and TextMaxSize. The progress layout has
        /// its own bounds.
        /// </summary>
        private static readonly Size      TextMinSize          = new Size(100, 60);
        private static readonly Size      TextMaxSize          = new Size(500, 180);
        private static readonly Size      ButtonSize           = new Size(92, 23);
        private static readonly int       ButtonSpace          = 4;
        /// <summary>
        /// Re-entrancy guard for _WmNCActivate. Sending WM_NCACTIVATE to another window can cause a
        /// nested WM_NCACTIVATE to arrive here while the first one is still being handled.
        /// </summary>
        private bool                      _sendingActivateMessage;

        private System.ComponentModel.IContainer components;
        private Label                     m_prompt;
        private Label                     m_image;
        private SimpleButton              m_button3;
        private SimpleButton              m_button2;
        private SimpleButton              m_button1;
        private Label                     m_timing;
        private AlertControl              m_alert;

        /// <summary>
        /// Set by ShowMessage. Cleared by StartProgress, and by a click that reaches the result
        /// handler.
        /// </summary>
        public bool IsMessageDisplaying { get; private set; }

        #region Установка параметров

        /// <summary>
        /// Reads this instance's scheme from the shared table. The dictionary indexer throws
        /// KeyNotFoundException for any value other than Dark or Light, because only those two keys
        /// are ever added.
        /// </summary>
        private MessageColorSheme ColorScheme
        {
            get
            {
                if (_colorSchemes == null)
                {
                    _InitColorSchemes();
                }
                return _colorSchemes[_colorScheme];
            }
        }

        /// <summary>
        /// Fills both schemes with the same layout of per-icon tables. Dark uses white text on
        /// darker tints, and Light uses black text on pale tints. Both use 0.75 opacity and no
        /// image for the None icon. Their animation tick colors differ.
        /// </summary>
        private static void _InitColorSchemes()
        {
            #region Dark

            // A capacity of 2 matches the two schemes added below.
            _colorSchemes = new Dictionary<OverlayFormColorScheme, MessageColorSheme>(2);
            MessageColorSheme darkColorScheme = new MessageColorSheme("DevExpress Dark Style")
            {
                CreateAnimation = () => new MatrixCircularProgressControl
                {
                    BackColor = Color.Transparent,
                    Interval = 60,
                    MinimumSize = new Size(28, 28),
                    Rotation = MatrixCircularProgressControl.Direction.Clockwise,
                    Size = new Size(48, 48),
                    StartAngle = 270,
                    TickColor = Color.White
                }
            };
            darkColorScheme.BackColor[OverlayFormIcon.None]        = Color.DimGray;
            darkColorScheme.BackColor[OverlayFormIcon.Information] = Color.FromArgb(100, 129, 168);
            darkColorScheme.BackColor[OverlayFormIcon.Warning]     = Color.FromArgb(154, 160, 105);
            darkColorScheme.BackColor[OverlayFormIcon.Error]       = Color.FromArgb(160, 105, 105);
            darkColorScheme.BackColor[OverlayFormIcon.Question]    = Color.FromArgb(100, 129, 168);
            darkColorScheme.BackColor[OverlayFormIcon.Done]        = Color.FromArgb(105, 160, 114);

            darkColorScheme.ForeColor[OverlayFormIcon.None]        = Color.White;
            darkColorScheme.ForeColor[OverlayFormIcon.Information] = Color.White;
            darkColorScheme.ForeColor[OverlayFormIcon.Warning]     = Color.White;
            darkColorScheme.ForeColor[OverlayFormIcon.Error]       = Color.White;
            darkColorScheme.ForeColor[OverlayFormIcon.Question]    = Color.White;
            darkColorScheme.ForeColor[OverlayFormIcon.Done]        = Color.White;

            darkColorScheme.Image[OverlayFormIcon.None]            = null;
            darkColorScheme.Image[OverlayFormIcon.Information]     = CommonResources.dialog_info_48;
            darkColorScheme.Image[OverlayFormIcon.Warning]         = CommonResources.dialog_warning_48;
            darkColorScheme.Image[OverlayFormIcon.Error]           = CommonResources.dialog_error_48;
            darkColorScheme.Image[OverlayFormIcon.Question]        = CommonResources.dialog_question_48;
            darkColorScheme.Image[OverlayFormIcon.Done]            = CommonResources.dialog_ok_48;

            // The chained assignment gives all six icons the same opacity.
            darkColorScheme.Opacity[OverlayFormIcon.None]          = 
            darkColorScheme.Opacity[OverlayFormIcon.Information]   =
            darkColorScheme.Opacity[OverlayFormIcon.Warning]       =
            darkColorScheme.Opacity[OverlayFormIcon.Error]         =
            darkColorScheme.Opacity[OverlayFormIcon.Question]      =
            darkColorScheme.Opacity[OverlayFormIcon.Done]          = 0.75;
            _colorSchemes[OverlayFormColorScheme.Dark] = darkColorScheme;

            #endregion

            #region Light

            MessageColorSheme lightColorScheme = new MessageColorSheme("DevExpress Dark Style")
            {
                CreateAnimation = () => new MatrixCircularProgressControl
                {
                    BackColor = Color.Transparent,
                    Interval = 60,
                    MinimumSize = new Size(28, 28),
                    Rotation = MatrixCircularProgressControl.Direction.Clockwise,
                    Size = new Size(48, 48),
                    StartAngle = 270,
                    TickColor = Color.DimGray
                }
            };
            lightColorScheme.BackColor[OverlayFormIcon.None]        = Color.WhiteSmoke;
            lightColorScheme.BackColor[OverlayFormIcon.Information] = Color.FromArgb(183, 199, 220);
            lightColorScheme.BackColor[OverlayFormIcon.Warning]     = Color.FromArgb(220, 226, 171);
            lightColorScheme.BackColor[OverlayFormIcon.Error]       = Color.FromArgb(253, 199, 199);
            lightColorScheme.BackColor[OverlayFormIcon.Question]    = Color.FromArgb(183, 199, 220);
            lightColorScheme.BackColor[OverlayFormIcon.Done]        = Color.FromArgb(196, 248, 205);

            lightColorScheme.ForeColor[OverlayFormIcon.None]        = Color.Black;
            lightColorScheme.ForeColor[OverlayFormIcon.Information] = Color.Black;
            lightColorScheme.ForeColor[OverlayFormIcon.Warning]     = Color.Black;
            lightColorScheme.ForeColor[OverlayFormIcon.Error]       = Color.Black;
            lightColorScheme.ForeColor[OverlayFormIcon.Question]    = Color.Black;
            lightColorScheme.ForeColor[OverlayFormIcon.Done]        = Color.Black;

            lightColorScheme.Image[OverlayFormIcon.None]            = null;
            lightColorScheme.Image[OverlayFormIcon.Information]     = CommonResources.dialog_info_48;
            lightColorScheme.Image[OverlayFormIcon.Warning]         = CommonResources.dialog_warning_48;
            lightColorScheme.Image[OverlayFormIcon.Error]           = CommonResources.dialog_error_48;
            lightColorScheme.Image[OverlayFormIcon.Question]        = CommonResources.dialog_question_48;
            lightColorScheme.Image[OverlayFormIcon.Done]            = CommonResources.dialog_ok_48;

            lightColorScheme.Opacity[OverlayFormIcon.None]          = 
            lightColorScheme.Opacity[OverlayFormIcon.Information]   =
            lightColorScheme.Opacity[OverlayFormIcon.Warning]       =
            lightColorScheme.Opacity[OverlayFormIcon.Error]         =
            lightColorScheme.Opacity[OverlayFormIcon.Question]      =
            lightColorScheme.Opacity[OverlayFormIcon.Done]          = 0.75;
            _colorSchemes[OverlayFormColorScheme.Light] = lightColorScheme;

            #endregion
        }

        /// <summary>
        /// Accepts only null or a 48x48 image, which matches the 48x48 resources used by default.
        /// The image replaces that icon's picture in both schemes. Because forms read the shared
        /// table when a message is shown, existing forms also pick up the change.
        /// </summary>
        public static void SetIconImage(OverlayFormIcon icon, Image image)
        {
            if (image != null && (image.Size.Width != 48 || image.Size.Height != 48))
            {
                throw new ArgumentException("Размер изображения должен быть равен 48х48");
            }
            if (_colorSchemes == null)
            {
                _InitColorSchemes();
            }
            if (_colorSchemes == null)
            {
                throw new Exception("Color Schemes is't initialized");
            }
            foreach (MessageColorSheme colorScheme in _colorSchemes.Values)
            {
                colorScheme.Image[icon] = image;
            }
        }
        public static void SetBackColor(OverlayFormIcon icon, Color image)
        {
            if (_colorSchemes == null)
            {
                _InitColorSchemes();
            }
            if (_colorSchemes == null)
            {
                throw new Exception("Color Schemes is't initialized");
            }
            foreach (MessageColorSheme colorScheme in _colorSchemes.Values)
            {
                colorScheme.BackColor[icon] = image;
            }
        }
        /// <summary>
        /// Converts a percentage into the fraction that Form.Opacity expects, for every scheme. For
        /// example, 60 becomes 60 / 100.0 = 0.6. Dividing by a double avoids integer truncation to
        /// 0. The value takes effect at the next StartProgress or ShowMessage.
        /// </summary>
        public static void SetOpacity(OverlayFormIcon icon, int opacityPercent)
        {
            if (_colorSchemes == null)
            {
                _InitColorSchemes();
            }
            if (_colorSchemes == null)
            {
                throw new Exception("Color Schemes is't initialized");
            }
            foreach (MessageColorSheme colorScheme in _colorSchemes.Values)
            {
                colorScheme.Opacity[icon] = opacityPercent / 100.0;
            }
        }
        /// <summary>
        /// Replaces the animation factory of one scheme only. The constructor calls the factory, so
        /// only forms created afterwards get the new animation.
        /// </summary>
        public static void SetProgressAnimation(OverlayFormColorScheme colorScheme, Func<WaitingAnimation> animation)
        {
            if (_colorSchemes == null)
            {
                _InitColorSchemes();
            }
            if (_colorSchemes == null)
            {
                throw new Exception("Color Schemes is't initialized");
            }
            if (!_colorSchemes.ContainsKey(colorScheme))
            {
                throw new Exception(string.Format("Color Scheme {0} is't exist", colorScheme));
            }
            _colorSchemes[colorScheme].CreateAnimation = animation;
        }
        /// <summary>
        /// The skin name is read only in the scheme constructor, so forms that already exist keep
        /// their current button skin.
        /// </summary>
        public static void SetButtonSkinName(string buttonSkinName)
        {
            if (_colorSchemes == null)
            {
                _InitColorSchemes();
            }
            if (_colorSchemes == null)
            {
                throw new Exception("Color Schemes is't initialized");
            }
            foreach (MessageColorSheme colorScheme in _colorSchemes.Values)
            {
                colorScheme.ButtonSkinName = buttonSkinName;
            }
        }

        #endregion
        #region CreateParams

        /// <summary>
        /// Runs the designer setup through this() first, so the labels and buttons exist before the
        /// scheme colors, skin and fonts are applied to them. It then creates the animation control
        /// and adds it to the form.
        /// </summary>
        public OverlayWaitingForm(OverlayFormColorScheme colorScheme) : this()
        {
            _colorScheme = colorScheme;
            BackColor = ColorScheme.BackColor[OverlayFormIcon.None];
            m_button1.LookAndFeel.SkinName = ColorScheme.ButtonSkinName;
            m_button2.LookAndFeel.SkinName = ColorScheme.ButtonSkinName;
            m_button3.LookAndFeel.SkinName = ColorScheme.ButtonSkinName;
            m_prompt.ForeColor = m_timing.ForeColor = ColorScheme.ForeColor[OverlayFormIcon.None];
            if (_animationControl != null)
            {
                _animationControl.BackColor = BackColor;
            }
            m_prompt.BackColor = m_timing.BackColor = m_image.BackColor = BackColor;
            m_prompt.Font = EditorHelpers.CreateDefaultFont(11F);
            m_timing.Font = EditorHelpers.CreateDefaultFont(8F);
            // The factory must return a new control on each call. A WinForms control can have only
            // one parent, so a shared instance would be moved from one form to another.
            _animationControl = ColorScheme.CreateAnimation();
            // With Anchor None the control keeps its size when the form is resized. Its position
            // comes only from the layout methods.
            _animationControl.Anchor = AnchorStyles.None;
            Controls.Add(_animationControl);
            Opacity = ColorScheme.Opacity[OverlayFormIcon.None];
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_TOOLWINDOW keeps the overlay out of the Alt+Tab list.
                // ShowInTaskbar is false as well.
                cp.ExStyle |= WinApi.WS_EX_TOOLWINDOW;
                return cp;
            }
        }
        /// <summary>
        /// Returning true means that showing the overlay does not take activation away from the
        /// window underneath.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        #endregion
        #region Методы для работы с индикацией

        /// <summary>
        /// Resets the form to the progress state with the None-icon colors and opacity, and closes
        /// any open details alert. With a taskData, the third button becomes the cancel button.
        /// Without one, the third button is hidden and the handler is cleared, so clicks do
        /// nothing. The animation must already exist, so use the scheme constructor before calling
        /// this method.
        /// </summary>
        public void StartProgress(TaskData taskData, bool showTimer = true)
        {
            IsMessageDisplaying = false;
            _CloseAlertForm();
            Opacity = ColorScheme.Opacity[OverlayFormIcon.None];
            BackColor = ColorScheme.BackColor[OverlayFormIcon.None];
            m_prompt.BackColor = m_timing.BackColor = m_image.BackColor = BackColor;
            m_prompt.ForeColor = m_timing.ForeColor = ColorScheme.ForeColor[OverlayFormIcon.None];
            m_timing.Visible = showTimer;
            m_timing.Text = String.Empty;
            m_image.Visible = false;
            m_button1.Visible = false;
            m_button2.Visible = false;
            if (taskData != null)
            {
                // Layout positions m_button3 only when its DialogResult is not None, so this
                // assignment must come before _LayoutControlsForProgress.
                m_button3.DialogResult = DialogResult.Cancel;
                m_button3.Visible = m_button3.Enabled = true;
                m_button3.Text = @"Отменить";
                _LayoutControlsForProgress(true);
                // The handler ignores the DialogResult it receives. Disabling the button after
                // Cancel keeps a second click from cancelling again. An exception from Cancel is
                // swallowed, and the finally block always restores the cursor.
                _messageResultHandler = result =>
                        {
                            try
                            {
                                Cursor.Current = Cursors.AppStarting;
                                taskData.Cancel();
                                m_button3.Enabled = false;
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                Cursor.Current = Cursors.Default;
                            }
                        };
            }
            else
            {
                m_button3.Visible = false;
                _messageResultHandler = null;
                _LayoutControlsForProgress(false);
            }
            _animationControl.Visible = true;
            _animationControl.Start();
        }

        /// <summary>
        /// Stops the animation and closes any details alert. The form and its other controls stay
        /// as they are.
        /// </summary>
        public void StopProrgess()
        {
            _animationControl.Stop();
            _CloseAlertForm();
        }

        /// <summary>
        /// The timer text is updated on every call. Re-measuring and layout happen only when the
        /// prompt text changes, so frequent timer updates stay cheap. Passing m_button3.Visible
        /// keeps the cancel button in place under the new text.
        /// </summary>
        public void SetProgressPrompt(string text, string timingText)
        {
            m_timing.Text = timingText;
            if (m_prompt.Text != text)
            {
                m_prompt.Text = text;
                _LayoutControlsForProgress(m_button3.Visible);
            }
        }

        #endregion
        #region Методы для работы с сообщениями

        /// <summary>
        /// Switches to the message state. _CloseAlertForm must run before _alertInfo is set,
        /// because it clears that field. _AdjustButtons must run after, because its default case
        /// reads _alertInfo. The prompt shows the caller's text, which the GetMessage extension may
        /// rewrite through ref, followed by the extracted message text.
        /// </summary>
        public void ShowMessage(string text, Exception ex, OverlayFormButtons buttons, OverlayFormIcon icon, Action<DialogResult> resultHandler)
        {
            IsMessageDisplaying = true;
            _animationControl.Stop();
            _animationControl.Visible = false;
            m_timing.Visible = false;
            _CloseAlertForm();
            _AdjustImageAndColor(icon);
            if (ex != null)
            {
                string messageText, messageData;
                ex.GetMessage(ref text, out messageText, out messageData);
                m_prompt.Text = text + messageText;
                string assemblyVersion = string.Format("Версия модуля: {0}", RenmenoAssemblyInfo.EntryAssembly.Version);
                // {0} is the text, {1} the message data, {2} the exception dump in italics and {3}
                // the version line in bold. The two Replace calls normalize line endings. For
                // example, "a\r\nb\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc", so a lone LF also
                // becomes CRLF.
                string alertInfoText = string.Format("\r\n{0}{1}\r\n\r\n<b>{3}</b>\r\n<i>{2}</i>", text, messageData, ex.ToString().Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine), assemblyVersion);
                // Keeps the first 1000 characters and appends "...", so the alert text is at most
                // 1003 characters long. The log text kept in Tag is not shortened.
                if (alertInfoText.Length > 1000)
                {
                    alertInfoText = alertInfoText.Substring(0, 1000) + "...";
                }
                _alertInfo = new AlertInfo("Подробная информация о нештатной ситуации", alertInfoText);
                // The same content as the alert, without HTML tags. It is stored in Tag for the
                // clipboard and mail actions and is also written to the log.
                string logText = String.Format("{0}{1}\r\n\r\n{3}\r\n{2}", text, messageData, ex.ToString().Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine), assemblyVersion);

                _alertInfo.Tag = logText;
                _LogMessage(icon, logText);
            }
            else
            {
                m_prompt.Text = text;
                _alertInfo = null;
                _LogMessage(icon, text);
            }
            _AdjustButtons(buttons);
            _LayoutControlsForMessage();
            _messageResultHandler = resultHandler;
        }

        /// <summary>
        /// Error and Warning log at their own levels. Question is not logged, and every other icon
        /// logs as Info. Any exception from the logger is swallowed, so a logging failure never
        /// stops the message from appearing.
        /// </summary>
        private static void _LogMessage(OverlayFormIcon icon, string text)
        {
            try
            {
                switch (icon)
                {
                    case OverlayFormIcon.Error:
                        Logger.Application.Error(text);
                        break;
                    case OverlayFormIcon.Warning:
                        Logger.Application.Warn(text);
                        break;
                    case OverlayFormIcon.Question:
                        break;
                    default:
                        Logger.Application.Info(text);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Measures the prompt with word wrap at the maximum width and adds 8 by 4 pixels of
        /// padding. It then clamps the result between 100x0 and the client-based maximum. Finally
        /// it stacks the prompt, animation, timer and optional button around the client center. For
        /// example, in a 400x200 client, text that measures 150x20 becomes 158x24.
        /// </summary>
        private void _LayoutControlsForProgress(bool withButton)
        {
            #region m_prompt

            Size minTextSize = new Size(100, 0);
            Size maxTextSize = new Size(Math.Max(ClientSize.Width - ClientSizeMargin, 200), Math.Max(ClientSize.Height - ClientSizeMargin, 200));
            // Measuring through the prompt's own handle uses that label's device context, and it
            // creates the handle if none exists yet.
            using (Graphics formGraphics = Graphics.FromHwnd(m_prompt.Handle))
            {
                Size textSpecificSize = formGraphics.MeasureString(m_prompt.Text, m_prompt.Font, maxTextSize.Width).ToSize();
                m_prompt.Size = new Size(
                        Math.Min(Math.Max(textSpecificSize.Width + 8, minTextSize.Width), maxTextSize.Width),
                        Math.Min(Math.Max(textSpecificSize.Height + 4, minTextSize.Height), maxTextSize.Height));
            }

            #endregion
            // With a 24-high prompt, a 48-high animation and a 16-high timer, the stack is 24 + 48
            // + 16 + 4 = 92 high. The prompt top is then 100 - 46 = 54.
            Point centerPoint = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
            Size controlsSize = new Size(
                    m_prompt.Width,
                    m_prompt.Height + _animationControl.Height + m_timing.Height + TextMargin);
            m_prompt.Location = new Point(
                    centerPoint.X - m_prompt.Width / 2,
                    centerPoint.Y - controlsSize.Height / 2);
            _animationControl.Location = new Point(
                    centerPoint.X - _animationControl.Width / 2,
                    m_prompt.Bottom + TextMargin);
            m_timing.Location = new Point(
                    _animationControl.Left + _animationControl.Width / 2 - m_timing.Width / 2,
                    _animationControl.Bottom);
            // Both conditions must hold, so a hidden button, or one left with a None result, keeps
            // its old position.
            if (withButton && m_button3.DialogResult != DialogResult.None)
            {
                m_button3.Location = new Point(
                        centerPoint.X - m_button3.Width / 2,
                        m_timing.Bottom + ButtonSpace);
            }
        }

        /// <summary>
        /// Sizes the prompt for the message state. The minimum width grows to fit the visible
        /// buttons: three widths when button1 is used, two when only button2 and button3 are used,
        /// and one when only button3 is used. The maximum is capped by TextMaxSize and by the
        /// client size minus the margin. The maximum wins: in a 400x200 client with three buttons,
        /// Min(Max(w + 8, 276), 200) gives 200.
        /// </summary>
        private void _LayoutControlsForMessage()
        {
            #region m_prompt

            Size minTextSize = TextMinSize;
            if (m_button1.DialogResult != DialogResult.None)
            {
                minTextSize.Width = Math.Max(minTextSize.Width, ButtonSize.Width * 3);
            }
            else if (m_button2.DialogResult != DialogResult.None)
            {
                minTextSize.Width = Math.Max(minTextSize.Width, ButtonSize.Width * 2);
            }
            else if (m_button3.DialogResult != DialogResult.None)
            {
                minTextSize.Width = Math.Max(minTextSize.Width, ButtonSize.Width);
            }
            Size maxTextSize = new Size(
                    Math.Min(TextMaxSize.Width, Math.Max(ClientSize.Width - ClientSizeMargin, 200)),
                    Math.Min(TextMaxSize.Height, Math.Max(ClientSize.Height - ClientSizeMargin, 200)));
            using (Graphics formGraphics = Graphics.FromHwnd(m_prompt.Handle))
            {
                // ReSharper disable once PossibleNullReferenceException
                Size textSpecificSize = formGraphics.MeasureString(m_prompt.Text, m_prompt.Font, maxTextSize.Width).ToSize();
                m_prompt.Size = new Size(
                        Math.Min(Math.Max(textSpecificSize.Width + 8, minTextSize.Width), maxTextSize.Width),
                        Math.Min(Math.Max(textSpecificSize.Height + 4, minTextSize.Height), maxTextSize.Height));
            }
            #endregion
            Point centerPoint = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
            // The icon and prompt sit side by side, with the buttons below the prompt. The whole
            // block is centered on the client center, and the icon's top is aligned with the
            // prompt's top.
            Size contentSize = new Size(
                    m_prompt.Width + m_image.Width + TextMargin,
                    m_prompt.Height + ButtonSize.Height + TextMargin);
            m_image.Location = new Point(
                    centerPoint.X - contentSize.Width / 2,
                    centerPoint.Y - contentSize.Height / 2);
            // The animation is hidden in the message state. Moving it to the icon's position keeps
            // it inside the content area.
            _animationControl.Location = m_image.Location;
            m_prompt.Location = new Point(m_image.Right + TextMargin, m_image.Top);
            int buttonTop = m_prompt.Bottom + TextMargin;
            if (m_button1.DialogResult != DialogResult.None)
            {
                // With three buttons, the middle button is centered under the prompt and the other
                // two sit ButtonSpace away on either side.
                m_button2.Location = new Point(m_prompt.Left + m_prompt.Width / 2 - m_button2.Width / 2, buttonTop);
                m_button1.Location = new Point(m_button2.Left - ButtonSpace - m_button1.Width, buttonTop);
                m_button3.Location = new Point(m_button2.Right + ButtonSpace, buttonTop);
            }
            else if (m_button2.DialogResult != DialogResult.None)
            {
                // With two buttons, the pair is centered under the prompt with a ButtonSpace gap
                // between them. For a center X of 200, width 92 and gap 4, button2 spans 106 to
                // 198 and button3 starts at 202.
                m_button2.Location = new Point(m_prompt.Left + m_prompt.Width / 2 - ButtonSpace / 2 - m_button2.Width, buttonTop);
                m_button3.Location = new Point(m_button2.Right + ButtonSpace, buttonTop);
            }
            else if (m_button3.DialogResult != DialogResult.None)
            {
                m_button3.Location = new Point(m_prompt.Left + m_prompt.Width / 2 - m_button3.Width / 2, buttonTop);
            }
        }

        /// <summary>
        /// Fills the slots from the right. m_button3 always carries the last choice, and unused
        /// slots get None, which hides them and tells the layout which arrangement to use.
        /// OverlayFormButtons.None leaves all three buttons as the previous call left them. In the
        /// default case with exception details, Yes and No act as the details and mail buttons,
        /// which _Button_Click intercepts, and OK closes the message.
        /// </summary>
        private void _AdjustButtons(OverlayFormButtons buttons)
        {
            switch (buttons)
            {
                case OverlayFormButtons.None:
                    break;
                case OverlayFormButtons.OKCancel:
                    _InitButton(m_button1, DialogResult.None);
                    _InitButton(m_button2, DialogResult.OK,     "OK");
                    _InitButton(m_button3, DialogResult.Cancel, "Отмена");
                    break;
                case OverlayFormButtons.AbortRetryIgnore:
                    _InitButton(m_button1, DialogResult.Abort,  "Прервать");
                    _InitButton(m_button2, DialogResult.Retry,  "Повторить");
                    _InitButton(m_button3, DialogResult.Ignore, "Пропустить");
                    break;
                case OverlayFormButtons.YesNoCancel:
                    _InitButton(m_button1, DialogResult.Yes,    "Да");
                    _InitButton(m_button2, DialogResult.No,     "Нет");
                    _InitButton(m_button3, DialogResult.Cancel, "Отмена");
                    break;
                case OverlayFormButtons.YesNo:
                    _InitButton(m_button1, DialogResult.None);
                    _InitButton(m_button2, DialogResult.Yes, "Да");
                    _InitButton(m_button3, DialogResult.No,  "Нет");
                    break;
                case OverlayFormButtons.RetryCancel:
                    _InitButton(m_button1, DialogResult.None);
                    _InitButton(m_button2, DialogResult.Retry, "Повторить");
                    _InitButton(m_button3, DialogResult.Cancel, "Отмена");
                    break;
                case OverlayFormButtons.CloseReturn:
                    _InitButton(m_button1, DialogResult.None);
                    _InitButton(m_button2, DialogResult.OK, "Закрыть окно");
                    _InitButton(m_button3, DialogResult.Cancel, "Продолжить");
                    break;
                default:
                    if (_alertInfo == null)
                    {
                        _InitButton(m_button1, DialogResult.None);
                        _InitButton(m_button2, DialogResult.None);
                        _InitButton(m_button3, DialogResult.OK, "OK");
                    }
                    else
                    {
                        _InitButton(m_button1, DialogResult.Yes, "Подробнее...");
                        _InitButton(m_button2, DialogResult.No,  "Письмо...");
                        _InitButton(m_button3, DialogResult.OK,  "ОК");
                    }
                    break;
            }
        }

        /// <summary>
        /// A None result makes the button invisible and disabled. Any other result makes it visible
        /// and enabled.
        /// </summary>
        private void _InitButton(SimpleButton button, DialogResult result, string text = "")
        {
            button.DialogResult = result;
            button.Visible = button.Enabled = result != DialogResult.None;
            button.Text = text;
        }

        /// <summary>
        /// Applies the icon's opacity, colors and image to the form and its labels. The timer's
        /// fore color is left unchanged because the message state hides the timer.
        /// </summary>
        private void _AdjustImageAndColor(OverlayFormIcon icon)
        {
            Opacity = ColorScheme.Opacity[icon];
            BackColor = ColorScheme.BackColor[icon];
            m_prompt.BackColor = m_timing.BackColor = m_image.BackColor = BackColor;
            m_prompt.ForeColor = ColorScheme.ForeColor[icon];
            m_image.Image = ColorScheme.Image[icon];
            m_image.Visible = true;
        }

        /// <summary>
        /// Closes only the first open alert form. _Button_Click opens an alert only when the list
        /// is empty, so that path never leaves more than one open.
        /// </summary>
        private void _CloseAlertForm()
        {
            _alertInfo = null;
            if (m_alert.AlertFormList.Count > 0)
            {
                m_alert.AlertFormList[0].Close();
            }
        }

        #endregion
        #region Перехват событий

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WinApi.WM_NCACTIVATE:
                    _WmNCActivate(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Forwards the activation state to the owner, or to the owner's MDI parent, or to the
        /// active window when there is no owner, and redraws that window's frame. It then marks its
        /// own message as active. Inside the guard, WParam becomes TRUE, so it goes to DefWndProc
        /// and the Form-level WM_NCACTIVATE handling is skipped. base.WndProc runs only for a
        /// nested call that arrives with WParam zero.
        /// </summary>
        private void _WmNCActivate(ref Message m)
        {
            if (!_sendingActivateMessage)
            {
                _sendingActivateMessage = true;
                try
                {
                    HandleRef hwnd = WinApi.NullHandleRef;
                    IntPtr handle = (Owner != null) ? (Owner.MdiParent ?? Owner).Handle : WinApi.GetActiveWindow();
                    if (handle != IntPtr.Zero)
                    {
                        hwnd = new HandleRef(this, handle);
                    }
                    WinApi.SendMessage(hwnd, WinApi.WM_NCACTIVATE, m.WParam != IntPtr.Zero ? (IntPtr)WinApi.TRUE : (IntPtr)WinApi.FALSE, WinApi.InvalidIntPtr);
                    WinApi.RedrawWindow(hwnd, null, WinApi.NullHandleRef, WinApi.RDW_INVALIDATE | WinApi.RDW_FRAME);
                    m.WParam = (IntPtr)WinApi.TRUE;
                }
                finally
                {
                    _sendingActivateMessage = false;
                }
            }

            if (m.WParam != IntPtr.Zero)
            {
                DefWndProc(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// With exception details showing, any button other than OK opens the details alert (Yes)
        /// or starts a mail (No). This happens only while no alert form is open, and the result
        /// handler is not called, so the message stays on screen. All other clicks, including OK,
        /// clear IsMessageDisplaying and pass the DialogResult to the stored handler.
        /// </summary>
        private void _Button_Click(object sender, EventArgs e)
        {
            SimpleButton button = (SimpleButton)sender;
            if (_alertInfo != null && button.DialogResult != DialogResult.OK)
            {
                if (m_alert.AlertFormList.Count <= 0)
                {
                    if (button.DialogResult == DialogResult.Yes)
                    {
                        // The AlertControl keeps its custom buttons, so Copy, Mail and Close are
                        // added only the first time and reused on later shows.
                        if (m_alert.Buttons.CustomButtonCount == 0)
                        {
                            m_alert.Buttons.Add(new AlertButton(CommonResources.clibpoard_copy_32)
                                    {
                                        Name = "Copy",
                                        Hint = "Скопировать подробную информацию об ошибке в буфер обмена",
                                    });
                            m_alert.Buttons.Add(new AlertButton(CommonResources.envelope_32)
                                    {
                                        Name = "Mail",
                                        Hint = "Создать новое письмо для отправки в службу поддержки",
                                    });
                            m_alert.Buttons.Add(new AlertButton(CommonResources.close_32)
                                    {
                                        Name = "Close",
                                        Hint = "Закрыть данное окно с подробной информацией",
                                    });
                        }
                        // FormLoad may switch AutoHeight off for a tall alert, so it is switched
                        // back on before every show.
                        m_alert.AutoHeight = true;
                        m_alert.Show(this, _alertInfo);
                    }
                    else if (button.DialogResult == DialogResult.No)
                    {
                        _MailAlertInfo();
                    }
                }
            }
            else if (_messageResultHandler != null)
            {
                IsMessageDisplaying = false;
                _messageResultHandler(button.DialogResult);
            }
        }

        /// <summary>
        /// Sets the width to the smaller of a third of the screen's working width and two thirds of
        /// the overlay's width. For example, a 1920 working width and a 600 overlay give min(640,
        /// 400) = 400. An OpacityLevel of 1 makes the alert fully opaque.
        /// </summary>
        private void m_alert_BeforeFormShow(object sender, AlertFormEventArgs e)
        {
            e.AlertForm.Width = Math.Min(Screen.GetWorkingArea(this).Width / 3, Width * 2 / 3);
            e.AlertForm.OpacityLevel = 1;
        }

        /// <summary>
        /// Caps the alert height at two thirds of the working-area height, for example 720 on a
        /// 1080 screen. It then centers the alert on the overlay's client center in screen
        /// coordinates. The built-in close button is hidden because the custom Close button does
        /// that job.
        /// </summary>
        private void m_alert_FormLoad(object sender, AlertFormLoadEventArgs e)
        {
            int maxWidth = Screen.GetWorkingArea(this).Height * 2 / 3;
            if (e.AlertForm.Height > maxWidth)
            {
                m_alert.AutoHeight = false;
                e.AlertForm.Height = maxWidth;
            }
            Point centerPoint = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
            e.AlertForm.Location = PointToScreen(new Point(
                    centerPoint.X - e.AlertForm.Width / 2,
                    centerPoint.Y - e.AlertForm.Height / 2));
            if (e.AlertForm.Buttons.CloseButton != null)
            {
                e.AlertForm.Buttons.CloseButton.Visible = false;
            }
        }

        /// <summary>
        /// Copy places the plain log text from Tag on the clipboard. Passing true keeps the text
        /// there after the application exits. Clipboard failures are ignored. Mail opens a message
        /// and then closes the alert.
        /// </summary>
        private void m_alert_ButtonClick(object sender, AlertButtonClickEventArgs e)
        {
            if (e.ButtonName == "Copy")
            {
                try
                {
                    Clipboard.SetDataObject(SafeConvert.ToString(_alertInfo.Tag, ""), true);
                }
                catch
                {
                }
            }
            else if (e.ButtonName == "Close")
            {
                e.AlertForm.Close();
            }
            else if (e.ButtonName == "Mail")
            {
                _MailAlertInfo();
                e.AlertForm.Close();
            }
        }

        /// <summary>
        /// Builds a mailto URI whose subject comes from the entry assembly title and whose body is
        /// the Tag text, with CRLF encoded as %0D%0A. Process.Start hands the URI to the system's
        /// default mail handler. Any failure is swallowed, and nothing happens when no details
        /// exist.
        /// </summary>
        private void _MailAlertInfo()
        {
            if (_alertInfo == null)
            {
                return;
            }
            try
            {
                RenmenoAssemblyInfo renmenoAssemblyInfo = new RenmenoAssemblyInfo(System.Reflection.Assembly.GetEntryAssembly());
                Process.Start(string.Format(
                        "mailto:{0}?subject={1}. Нештатная ситуация&body={2}",
                        "help@support.example",
                        renmenoAssemblyInfo.Title,
                        SafeConvert.ToString(_alertInfo.Tag, "").Replace(Environment.NewLine, "%0D%0A")));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the details and closes the alert so that it does not outlive the overlay.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            _alertInfo = null;
            _CloseAlertForm();
        }

        #endregion
        #region Доопределения дизайнера

        /// <summary>
        /// Per-scheme lookup tables keyed by icon. The dictionary references are readonly, but
        /// their entries stay writable so that the static Set* methods can change them. Looking up
        /// an icon with no entry throws KeyNotFoundException.
        /// </summary>
        private class MessageColorSheme
        {
            public string ButtonSkinName;
            public readonly Dictionary<OverlayFormIcon, Color>   BackColor = new Dictionary<OverlayFormIcon, Color>();
            public readonly Dictionary<OverlayFormIcon, Color>   ForeColor = new Dictionary<OverlayFormIcon, Color>();
            public readonly Dictionary<OverlayFormIcon, Image>   Image = new Dictionary<OverlayFormIcon, Image>();
            public readonly Dictionary<OverlayFormIcon, double>  Opacity = new Dictionary<OverlayFormIcon, double>();
            /// <summary>
            /// A default factory with black ticks. It is used unless an initializer replaces it,
            /// and both built-in schemes replace it.
            /// </summary>
            public Func<WaitingAnimation> CreateAnimation = _CreateDefaultAnimation;

            public MessageColorSheme(string buttonSkinName)
            {
                ButtonSkinName = buttonSkinName;
            }

            private static WaitingAnimation _CreateDefaultAnimation()
            {
                return new MatrixCircularProgressControl {
                    BackColor = Color.Transparent,
                    Interval = 60,
                    MinimumSize = new Size(28, 28),
                    Rotation = MatrixCircularProgressControl.Direction.Clockwise,
                    Size = new Size(48, 48),
                    StartAngle = 270,
                    TickColor = Color.Black
                };
            }
        }
        /// <summary>
        /// Only creates the designer controls. No scheme is applied and no animation control is
        /// created, so StartProgress, StopProrgess and ShowMessage require the scheme constructor.
        /// </summary>
        public OverlayWaitingForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// components owns m_alert, so disposing it also releases the alert control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three buttons share _Button_Click, and their designer positions are replaced by the
        /// layout methods. Turning off AllowFocus and TabStop keeps the buttons from taking focus,
        /// which matches ShowWithoutActivation. With a Manual StartPosition, the caller sets the
        /// form's position and size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_prompt = new Label();
            this.m_button3 = new SimpleButton();
            this.m_image = new Label();
            this.m_button2 = new SimpleButton();
            this.m_button1 = new SimpleButton();
            this.m_timing = new Label();
            this.m_alert = new AlertControl(this.components);
            this.SuspendLayout();
            // 
            // m_prompt
            // 
            this.m_prompt.Anchor = AnchorStyles.None;
            this.m_prompt.AutoEllipsis = true;
            this.m_prompt.FlatStyle = FlatStyle.Flat;
            this.m_prompt.Location = new Point(86, 70);
            this.m_prompt.Name = "m_prompt";
            this.m_prompt.Size = new Size(290, 60);
            this.m_prompt.TabIndex = 1;
            this.m_prompt.Text = "Пожалуйста, подождите...";
            this.m_prompt.TextAlign = ContentAlignment.MiddleCenter;
            this.m_prompt.UseMnemonic = false;
            // 
            // m_button3
            // 
            this.m_button3.AllowFocus = false;
            this.m_button3.Anchor = AnchorStyles.None;
            this.m_button3.Location = new Point(282, 132);
            this.m_button3.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_button3.Name = "m_button3";
            this.m_button3.Size = new Size(92, 23);
            this.m_button3.TabIndex = 3;
            this.m_button3.TabStop = false;
            this.m_button3.Text = "Действие 3";
            this.m_button3.Visible = false;
            this.m_button3.Click += new EventHandler(this._Button_Click);
            // 
            // m_image
            // 
            this.m_image.Anchor = AnchorStyles.None;
            this.m_image.FlatStyle = FlatStyle.Flat;
            this.m_image.Image = CommonResources.dialog_error_48;
            this.m_image.Location = new Point(26, 70);
            this.m_image.Name = "m_image";
            this.m_image.Size = new Size(60, 60);
            this.m_image.TabIndex = 2;
            this.m_image.Visible = false;
            // 
            // m_button2
            // 
            this.m_button2.AllowFocus = false;
            this.m_button2.Anchor = AnchorStyles.None;
            this.m_button2.Location = new Point(186, 132);
            this.m_button2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_button2.Name = "m_button2";
            this.m_button2.Size = new Size(92, 23);
            this.m_button2.TabIndex = 4;
            this.m_button2.TabStop = false;
            this.m_button2.Text = "Действие 2";
            this.m_button2.Visible = false;
            this.m_button2.Click += new EventHandler(this._Button_Click);
            // 
            // m_button1
            // 
            this.m_button1.AllowFocus = false;
            this.m_button1.Anchor = AnchorStyles.None;
            this.m_button1.Location = new Point(90, 132);
            this.m_button1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_button1.Name = "m_button1";
            this.m_button1.Size = new Size(92, 23);
            this.m_button1.TabIndex = 5;
            this.m_button1.TabStop = false;
            this.m_button1.Text = "Действие 1";
            this.m_button1.Visible = false;
            this.m_button1.Click += new EventHandler(this._Button_Click);
            // 
            // m_timing
            // 
            this.m_timing.Anchor = AnchorStyles.None;
            this.m_timing.AutoEllipsis = true;
            this.m_timing.FlatStyle = FlatStyle.Flat;
            this.m_timing.Location = new Point(176, 68);
            this.m_timing.Name = "m_timing";
            this.m_timing.Size = new Size(54, 16);
            this.m_timing.TabIndex = 6;
            this.m_timing.Text = "0:00:00";
            this.m_timing.TextAlign = ContentAlignment.MiddleCenter;
            this.m_timing.UseMnemonic = false;
            this.m_timing.Padding = new Padding(1, 0, 0, 0);
            this.m_timing.AutoSize = true;
            // 
            // m_alert
            // 
            this.m_alert.AllowHotTrack = false;
            this.m_alert.AllowHtmlText = true;
            this.m_alert.AppearanceText.Options.UseTextOptions = true;
            this.m_alert.AppearanceText.TextOptions.Trimming = Trimming.EllipsisCharacter;
            this.m_alert.AutoHeight = true;
            this.m_alert.FormDisplaySpeed = AlertFormDisplaySpeed.Slow;
            this.m_alert.ShowPinButton = false;
            this.m_alert.ButtonClick += new AlertButtonClickEventHandler(this.m_alert_ButtonClick);
            this.m_alert.BeforeFormShow += new AlertFormEventHandler(this.m_alert_BeforeFormShow);
            this.m_alert.FormLoad += new AlertFormLoadEventHandler(this.m_alert_FormLoad);
            // 
            // OverlayWaitingForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(400, 200);
            this.ControlBox = false;
            this.Controls.Add(this.m_button1);
            this.Controls.Add(this.m_button2);
            this.Controls.Add(this.m_image);
            this.Controls.Add(this.m_button3);
            this.Controls.Add(this.m_timing);
            this.Controls.Add(this.m_prompt);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "OverlayWaitingForm";
            this.Opacity = 0.75;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
