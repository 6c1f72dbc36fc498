// Stand-in for DevExpress.XtraBars.Alerter (DevExpress WinForms), written from the callers: an alert
// is a small borderless window with a caption, text, image and buttons that pops up over the
// bottom-right corner of the screen and closes itself after a delay.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Text;

namespace DevExpress.XtraBars.Alerter
{
    /// <summary>
    /// Stub alert windows. AlertControl.Show builds an AlertForm, lays out its buttons and raises
    /// BeforeFormShow. With AutoHeight it sizes the form to its text, then stacks it above the
    /// forms already in AlertFormList at the bottom-right of the working area, raises FormLoad and
    /// shows it. Each form closes itself on a timer unless it is hovered or pinned, reports clicks
    /// and closing back through its AlertControl, and removes itself from AlertFormList once
    /// closed.
    /// </summary>
    public enum AlertFormDisplaySpeed { Slow, Moderate, Fast }

    /// <summary>What an alert shows.</summary>
    public class AlertInfo
    {
        public AlertInfo(string caption, string text) : this(caption, text, null, null) { }
        public AlertInfo(string caption, string text, Image image) : this(caption, text, null, image) { }
        public AlertInfo(string caption, string text, string hotTrackedText) : this(caption, text, hotTrackedText, null) { }
        public AlertInfo(string caption, string text, string hotTrackedText, Image image) { Caption = caption; Text = text; HotTrackedText = hotTrackedText; Image = image; }
        public string Caption { get; set; }
        public string Text { get; set; }
        public string HotTrackedText { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>A button of an alert window (a custom one, or the close and pin buttons).</summary>
    public class AlertButton
    {
        public AlertButton() { }
        public AlertButton(Image image) { Image = image; }
        public Image Image { get; set; }
        public string Name { get; set; }
        public string Hint { get; set; }
        public bool Down { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        internal bool IsCustom { get; set; } = true;
    }

    public class AlertButtonCollection : System.Collections.ObjectModel.Collection<AlertButton>
    {
        public int CustomButtonCount => this.Count(b => b.IsCustom);
        public AlertButton this[string name] => this.FirstOrDefault(b => b.Name == name);
    }

    /// <summary>The buttons of one alert window.</summary>
    public class AlertFormButtons
    {
        internal AlertFormButtons(IEnumerable<AlertButton> custom)
        {
            CloseButton = new AlertButton { Name = "Close", IsCustom = false };
            PinButton = new AlertButton { Name = "Pin", IsCustom = false };
            Custom = custom.ToList();
        }
        public AlertButton CloseButton { get; }
        public AlertButton PinButton { get; }
        public IList<AlertButton> Custom { get; }
    }

    public class AlertFormEventArgs : EventArgs
    {
        public AlertFormEventArgs(AlertForm form) { AlertForm = form; }
        public AlertForm AlertForm { get; }
        public AlertInfo Info => AlertForm.Info;
    }
    public delegate void AlertFormEventHandler(object sender, AlertFormEventArgs e);
    public class AlertFormLoadEventArgs : AlertFormEventArgs { public AlertFormLoadEventArgs(AlertForm form) : base(form) { } }
    public delegate void AlertFormLoadEventHandler(object sender, AlertFormLoadEventArgs e);
    public class AlertFormClosingEventArgs : AlertFormEventArgs
    {
        public AlertFormClosingEventArgs(AlertForm form, CloseReason reason) : base(form) { CloseReason = reason; }
        public CloseReason CloseReason { get; }
        public bool Cancel { get; set; }
    }
    public delegate void AlertFormClosingEventHandler(object sender, AlertFormClosingEventArgs e);
    public class AlertClickEventArgs : AlertFormEventArgs { public AlertClickEventArgs(AlertForm form) : base(form) { } }
    public delegate void AlertClickEventHandler(object sender, AlertClickEventArgs e);
    public class AlertButtonClickEventArgs : AlertFormEventArgs
    {
        public AlertButtonClickEventArgs(AlertForm form, AlertButton button) : base(form) { Button = button; }
        public AlertButton Button { get; }
        public string ButtonName => Button?.Name;
    }
    public delegate void AlertButtonClickEventHandler(object sender, AlertButtonClickEventArgs e);

    /// <summary>One alert window.</summary>
    public class AlertForm : Form
    {
        readonly AlertControl control;
        readonly Timer closeTimer = new Timer();
        readonly FlowLayoutPanel buttonsPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Height = 26, Padding = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Right };
        bool hot;

        internal AlertForm(AlertControl control, AlertInfo info)
        {
            this.control = control;
            Info = info;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = SystemColors.Info;
            Size = new Size(320, 110);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            Buttons = new AlertFormButtons(control.Buttons);
            Controls.Add(buttonsPanel);
            closeTimer.Interval = Math.Max(1000, control.AutoFormDelay);
            closeTimer.Tick += (s, e) => { if (!hot && !Buttons.PinButton.Down) Close(); };
        }

        public AlertInfo Info { get; }
        public AlertFormButtons Buttons { get; }
        public double OpacityLevel { get => Opacity; set => Opacity = value; }
        protected override bool ShowWithoutActivation => true;

        internal void BuildButtons()
        {
            buttonsPanel.Controls.Clear();
            var all = new List<AlertButton>();
            if (control.ShowCloseButton && Buttons.CloseButton.Visible) all.Add(Buttons.CloseButton);
            if (control.ShowPinButton && Buttons.PinButton.Visible) all.Add(Buttons.PinButton);
            all.AddRange(Buttons.Custom.Where(b => b.Visible));
            foreach (var b in all)
            {
                var btn = new Button { Size = new Size(24, 24), FlatStyle = FlatStyle.Flat, Margin = new Padding(1), Tag = b, Enabled = b.Enabled };
                btn.FlatAppearance.BorderSize = 0;
                if (b.Image != null) { btn.Image = b.Image; btn.BackgroundImageLayout = ImageLayout.Zoom; }
                else btn.Text = b == Buttons.CloseButton ? "×" : b == Buttons.PinButton ? "•" : b.Name;
                if (!string.IsNullOrEmpty(b.Hint)) new ToolTip().SetToolTip(btn, b.Hint);
                btn.Click += (s, e) =>
                {
                    var button = (AlertButton)((Button)s).Tag;
                    if (button == Buttons.PinButton) button.Down = !button.Down;
                    control.OnButtonClick(this, button);
                    if (button == Buttons.CloseButton && !IsDisposed) Close();
                };
                buttonsPanel.Controls.Add(btn);
            }
            buttonsPanel.Width = all.Count * 26 + 2;
            buttonsPanel.Location = new Point(ClientSize.Width - buttonsPanel.Width - 2, 2);
        }

        Rectangle ImageBounds => Info.Image == null ? Rectangle.Empty : new Rectangle(8, buttonsPanel.Bottom + 4, Math.Min(48, Info.Image.Width), Math.Min(48, Info.Image.Height));
        Rectangle TextBounds
        {
            get
            {
                int left = Info.Image == null ? 8 : ImageBounds.Right + 8;
                return Rectangle.FromLTRB(left, buttonsPanel.Bottom + 2, Width - 8, Height - 6);
            }
        }

        /// <summary>The height the text needs (used with AutoHeight).</summary>
        internal int PreferredHeight()
        {
            var font = control.AppearanceText.Options.UseFont ? control.AppearanceText.Font : Font;
            int w = Math.Max(50, TextBounds.Width);
            int textH = TextPainter.Measure(Info.Text ?? string.Empty, font, control.AllowHtmlText, w).Height;
            int captionH = string.IsNullOrEmpty(Info.Caption) ? 0 : Font.Height + 6;
            return buttonsPanel.Height + Math.Max(captionH + textH, ImageBounds.Height) + 16;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            closeTimer.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            if (!string.IsNullOrEmpty(Info.Caption))
            {
                var capFont = control.AppearanceCaption.Options.UseFont ? control.AppearanceCaption.Font : new Font(Font, FontStyle.Bold);
                TextPainter.Draw(g, Info.Caption, capFont, SystemColors.InfoText, new Rectangle(8, 4, buttonsPanel.Left - 12, 22), HorzAlignment.Near, VertAlignment.Center, false, control.AllowHtmlText);
            }
            if (Info.Image != null) g.DrawImage(Info.Image, ImageBounds);
            var textFont = control.AppearanceText.Options.UseFont ? control.AppearanceText.Font : Font;
            var text = hot && control.AllowHotTrack && !string.IsNullOrEmpty(Info.HotTrackedText) ? Info.HotTrackedText : Info.Text;
            // Hot-tracked text is painted with SystemColors.HotTrack and the AppearanceText font,
            // and AppearanceHotTrackedText is never read, unlike DevExpress, which takes the
            // hot-tracked text's look from that appearance.
            TextPainter.Draw(g, text ?? string.Empty, textFont, hot && control.AllowHotTrack ? SystemColors.HotTrack : SystemColors.InfoText, TextBounds, HorzAlignment.Near, VertAlignment.Top, true, control.AllowHtmlText);
        }

        protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hot = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseClick(MouseEventArgs e) { base.OnMouseClick(e); control.OnAlertClick(this); }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            var args = new AlertFormClosingEventArgs(this, e.CloseReason);
            control.OnFormClosing(args);
            e.Cancel = args.Cancel;
            base.OnFormClosing(e);
        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            closeTimer.Stop();
            control.AlertFormList.Remove(this);
            base.OnFormClosed(e);
        }
        protected override void Dispose(bool disposing) { if (disposing) closeTimer.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>Pops up alert windows.</summary>
    public class AlertControl : Component
    {
        public AlertControl() { }
        public AlertControl(IContainer container) : this() { container?.Add(this); }

        public AlertButtonCollection Buttons { get; } = new AlertButtonCollection();
        public List<AlertForm> AlertFormList { get; } = new List<AlertForm>();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public AppearanceObject AppearanceText { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHotTrackedText { get; } = new AppearanceObject();
        public bool AllowHotTrack { get; set; } = true;
        public bool AllowHtmlText { get; set; }
        public bool AutoHeight { get; set; }
        public int AutoFormDelay { get; set; } = 7000;
        /// <summary>
        /// FormDisplaySpeed is stored but never read, so alerts appear and vanish at once, unlike
        /// DevExpress, which uses it for the speed of the window's show and hide animation.
        /// </summary>
        public AlertFormDisplaySpeed FormDisplaySpeed { get; set; }
        public int FormMaxCount { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowPinButton { get; set; } = true;
        public bool ShowToolTips { get; set; } = true;

        public event AlertFormEventHandler BeforeFormShow;
        public event AlertFormLoadEventHandler FormLoad;
        public event AlertButtonClickEventHandler ButtonClick;
        public event AlertClickEventHandler AlertClick;
        public event AlertFormClosingEventHandler FormClosing;

        public void Show(Form owner, string caption, string text) => Show(owner, new AlertInfo(caption, text));
        public void Show(Form owner, string caption, string text, Image image) => Show(owner, new AlertInfo(caption, text, image));
        public void Show(Form owner, string caption, string text, string hotTrackedText) => Show(owner, new AlertInfo(caption, text, hotTrackedText));

        /// <summary>Opens an alert window; BeforeFormShow and FormLoad may resize or move it.</summary>
        public void Show(Form owner, AlertInfo info)
        {
            if (FormMaxCount > 0 && AlertFormList.Count >= FormMaxCount) AlertFormList[0].Close();
            var form = new AlertForm(this, info);
            form.BuildButtons();
            BeforeFormShow?.Invoke(this, new AlertFormEventArgs(form));
            if (AutoHeight) form.Height = form.PreferredHeight();
            var area = owner != null && owner.IsHandleCreated ? Screen.FromControl(owner).WorkingArea : Screen.PrimaryScreen.WorkingArea;
            int stack = AlertFormList.Sum(f => f.Height + 4);
            form.Location = new Point(area.Right - form.Width - 4, area.Bottom - form.Height - 4 - stack);
            AlertFormList.Add(form);
            FormLoad?.Invoke(this, new AlertFormLoadEventArgs(form));
            if (owner != null && !owner.IsDisposed) form.Show(owner); else form.Show();
        }

        internal void OnButtonClick(AlertForm form, AlertButton button) => ButtonClick?.Invoke(this, new AlertButtonClickEventArgs(form, button));
        internal void OnAlertClick(AlertForm form) => AlertClick?.Invoke(this, new AlertClickEventArgs(form));
        internal void OnFormClosing(AlertFormClosingEventArgs e) => FormClosing?.Invoke(this, e);

        protected override void Dispose(bool disposing)
        {
            if (disposing) foreach (var f in AlertFormList.ToList()) f.Close();
            base.Dispose(disposing);
        }
    }
}
