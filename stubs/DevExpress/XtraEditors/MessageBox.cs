// Stand-in for DevExpress.XtraEditors message boxes (DevExpress WinForms), written from the callers:
// a form with an icon, the text and one SimpleButton per DialogResult.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Text;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxArgs
    {
        public XtraMessageBoxArgs() { }
        public XtraMessageBoxArgs(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, DialogResult[] buttons, Icon icon,
            int defaultButtonIndex, DefaultBoolean allowHtmlText, MessageBeepSound messageBeepSound)
        {
            LookAndFeel = lookAndFeel; Owner = owner; Text = text; Caption = caption; Buttons = buttons; Icon = icon;
            DefaultButtonIndex = defaultButtonIndex; AllowHtmlText = allowHtmlText; MessageBeepSound = messageBeepSound;
        }
        /// <summary>
        /// The look-and-feel is stored but never applied to the form here, and XtraMessageBox.Show
        /// always passes null for it. DevExpress paints the message box with the given or default
        /// look-and-feel.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; set; }
        public IWin32Window Owner { get; set; }
        public string Text { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public DialogResult[] Buttons { get; set; } = { DialogResult.OK };
        public Icon Icon { get; set; }
        public int DefaultButtonIndex { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
        public MessageBeepSound MessageBeepSound { get; set; }
    }

    /// <summary>The message box window.</summary>
    public class XtraMessageBoxForm : XtraForm
    {
        XtraMessageBoxArgs args;

        public XtraMessageBoxForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
        }

        public XtraMessageBoxArgs Args => args;

        static string ButtonText(DialogResult r)
        {
            switch (r)
            {
                // Button captions are fixed strings here, whatever the culture. DevExpress takes
                // its message box button captions from its localizer.
                case DialogResult.OK: return "ОК";
                case DialogResult.Cancel: return "Отмена";
                case DialogResult.Yes: return "Да";
                case DialogResult.No: return "Нет";
                case DialogResult.Abort: return "Прервать";
                case DialogResult.Retry: return "Повтор";
                case DialogResult.Ignore: return "Пропустить";
                default: return r.ToString();
            }
        }

        /// <summary>Builds the window for the arguments and shows it.</summary>
        public DialogResult ShowMessageBoxDialog(XtraMessageBoxArgs message)
        {
            args = message ?? new XtraMessageBoxArgs();
            Text = args.Caption ?? string.Empty;
            bool html = args.AllowHtmlText == DefaultBoolean.True;
            var buttons = args.Buttons == null || args.Buttons.Length == 0 ? new[] { DialogResult.OK } : args.Buttons;
            int iconSize = args.Icon != null ? 32 : 0;
            var workArea = Screen.PrimaryScreen.WorkingArea;
            int maxText = Math.Max(200, workArea.Width / 2);
            var textSize = TextPainter.Measure(args.Text ?? string.Empty, Font, html, maxText);
            int buttonW = 80, buttonH = 26, gap = 8;
            int contentW = Math.Max(iconSize + (iconSize > 0 ? 12 : 0) + textSize.Width, buttons.Length * (buttonW + gap));
            int contentH = Math.Max(iconSize, textSize.Height);
            ClientSize = new Size(contentW + 32, contentH + buttonH + 48);

            if (args.Icon != null)
                Controls.Add(new PictureBox { Image = args.Icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(16, 16) });
            Controls.Add(new LabelControl
            {
                Text = args.Text ?? string.Empty, AllowHtmlString = html, AutoSizeMode = LabelAutoSizeMode.None,
                Location = new Point(16 + iconSize + (iconSize > 0 ? 12 : 0), 16), Size = new Size(textSize.Width + 2, textSize.Height + 2)
            });
            int x = (ClientSize.Width - buttons.Length * (buttonW + gap) + gap) / 2;
            SimpleButton defaultButton = null;
            for (int i = 0; i < buttons.Length; i++)
            {
                var b = new SimpleButton { Text = ButtonText(buttons[i]), DialogResult = buttons[i], Size = new Size(buttonW, buttonH), Location = new Point(x, ClientSize.Height - buttonH - 12), TabIndex = i };
                Controls.Add(b);
                if (i == args.DefaultButtonIndex) defaultButton = b;
                if (buttons[i] == DialogResult.Cancel || buttons.Length == 1) CancelButton = b;
                x += buttonW + gap;
            }
            if (defaultButton != null) { AcceptButton = defaultButton; ActiveControl = defaultButton; }
            return DoShowDialog(args.Owner);
        }

        protected virtual DialogResult DoShowDialog(IWin32Window owner)
        {
            if (owner is Control c && (c.IsDisposed || !c.IsHandleCreated || !c.Visible)) owner = null;
            if (owner == null) StartPosition = FormStartPosition.CenterScreen;
            return ShowDialog(owner);
        }
    }

    public static class XtraMessageBox
    {
        public static bool AllowHtmlText { get; set; }
        public static DialogResult Show(string text) => Show(null, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption) => Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                default: results = new[] { DialogResult.OK }; break;
            }
            Icon ic = icon == MessageBoxIcon.Hand ? SystemIcons.Error : icon == MessageBoxIcon.Exclamation ? SystemIcons.Exclamation
                : icon == MessageBoxIcon.Asterisk ? SystemIcons.Information : icon == MessageBoxIcon.Question ? SystemIcons.Question : null;
            int def = defaultButton == MessageBoxDefaultButton.Button2 ? 1 : defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0;
            using (var form = new XtraMessageBoxForm())
                return form.ShowMessageBoxDialog(new XtraMessageBoxArgs(null, owner, text, caption, results, ic, def, AllowHtmlText ? DefaultBoolean.True : DefaultBoolean.Default, MessageBeepSound.Default));
        }
    }
}
