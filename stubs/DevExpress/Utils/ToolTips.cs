// Stand-in for DevExpress.Utils tool tips (DevExpress WinForms), written from the callers:
// a ToolTipController shown through a plain WinForms ToolTip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo }
    public enum ToolTipLocation { Default, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom }
    public enum ToolTipType { Default, Standard, SuperTip, Flyout }

    /// <summary>One text block of a super tool tip.</summary>
    public class ToolTipItem
    {
        public string Text { get; set; } = string.Empty;
        public Image Image { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
    }
    public class ToolTipTitleItem : ToolTipItem { }

    public class SuperToolTipSetupArgs
    {
        public ToolTipTitleItem Title { get; set; } = new ToolTipTitleItem();
        public ToolTipItem Contents { get; set; } = new ToolTipItem();
        public ToolTipTitleItem Footer { get; set; } = new ToolTipTitleItem();
        public bool ShowFooterSeparator { get; set; }
    }

    /// <summary>A tool tip of a title, contents (text with an image) and a footer.</summary>
    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();
        public bool IsEmpty => Items.Count == 0;

        /// <summary>
        /// ShowFooterSeparator is ignored by this stub. DevExpress adds a separator item before the
        /// footer when it is set.
        /// </summary>
        public void Setup(SuperToolTipSetupArgs args)
        {
            Items.Clear();
            if (args == null) return;
            foreach (var item in new ToolTipItem[] { args.Title, args.Contents, args.Footer })
                if (item != null && (!string.IsNullOrEmpty(item.Text) || item.Image != null)) Items.Add(item);
        }

        internal string Title => Items.Count > 0 && Items[0] is ToolTipTitleItem ? StripHtml(Items[0].Text) : null;
        internal Image Image { get { foreach (var i in Items) if (i.Image != null) return i.Image; return null; } }

        /// <summary>The plain text of every item but the title.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var i in Items)
            {
                if (i is ToolTipTitleItem && i == Items[0]) continue;
                if (sb.Length > 0) sb.AppendLine();
                sb.Append(StripHtml(i.Text));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Removes every tag, br included, so a line break written as br is lost. DevExpress
        /// renders br as a new line in HTML-enabled tips.
        /// </summary>
        internal static string StripHtml(string text) => text == null ? string.Empty : Regex.Replace(text, "<[^>]*>", string.Empty);
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) { Title = title; }
        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public Image ToolTipImage { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipIconType IconType { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object viewInfo, ToolTipControlInfo info, Point controlMousePosition)
        { SelectedControl = control; ViewInfo = viewInfo; Info = info; ControlMousePosition = controlMousePosition; }
        public Control SelectedControl { get; }
        public object SelectedObject => Info?.Object;
        public object ViewInfo { get; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; }
    }
    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public ToolTipControllerShowEventArgs() { }
        public Control SelectedControl { get; set; }
        public object SelectedObject { get; set; }
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipIconType IconType { get; set; }
        public Image ToolTipImage { get; set; }
        public bool AutoHide { get; set; } = true;
        public bool Show { get; set; } = true;
        public ToolTipLocation ToolTipLocation { get; set; }
    }
    public delegate void ToolTipControllerBeforeShowEventHandler(object sender, ToolTipControllerShowEventArgs e);

    /// <summary>
    /// Shows tool tips for the controls attached to it: on mouse moves it asks the owner for the
    /// object under the cursor (GetActiveObjectInfo), lets BeforeShow adjust the tip and shows it.
    /// </summary>
    [ProvideProperty("SuperTip", typeof(Control))]
    public class ToolTipController : Component, IExtenderProvider
    {
        static ToolTipController defaultController;
        public static ToolTipController DefaultController => defaultController ?? (defaultController = new ToolTipController());

        readonly ToolTip tip = new ToolTip();
        readonly HashSet<Control> clients = new HashSet<Control>();
        readonly Dictionary<Control, SuperToolTip> superTips = new Dictionary<Control, SuperToolTip>();
        readonly Dictionary<Control, string> texts = new Dictionary<Control, string>();
        object activeObject;
        Control activeControl;

        public ToolTipController() { }
        public ToolTipController(IContainer container) : this() { container?.Add(this); }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
        public event ToolTipControllerBeforeShowEventHandler BeforeShow;

        public bool Active { get; set; } = true;
        public object ActiveObject => activeObject;
        public int AutoPopDelay { get => tip.AutoPopDelay; set => tip.AutoPopDelay = value; }
        public int InitialDelay { get => tip.InitialDelay; set => tip.InitialDelay = value; }
        public int ReshowDelay { get => tip.ReshowDelay; set => tip.ReshowDelay = value; }
        public bool Rounded { get; set; }
        public bool ShowShadow { get; set; }
        public bool ShowBeak { get; set; }
        public DefaultBoolean CloseOnClick { get; set; }
        public bool AllowHtmlText { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipIconType IconType { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        bool IExtenderProvider.CanExtend(object extendee) => extendee is Control;

        public SuperToolTip GetSuperTip(Control control) => control != null && superTips.TryGetValue(control, out var t) ? t : null;
        public void SetSuperTip(Control control, SuperToolTip value)
        {
            if (control == null) return;
            if (value == null) superTips.Remove(control); else { superTips[control] = value; AddClientControl(control); }
        }
        public void SetToolTip(Control control, string text)
        {
            if (control == null) return;
            if (string.IsNullOrEmpty(text)) texts.Remove(control); else { texts[control] = text; AddClientControl(control); }
        }

        /// <summary>Starts watching the mouse over a control and the controls inside it.</summary>
        public void AddClientControl(Control control)
        {
            if (control == null || !clients.Add(control)) return;
            Hook(control);
        }
        public void RemoveClientControl(Control control)
        {
            if (control == null || !clients.Remove(control)) return;
            Unhook(control);
        }
        void Hook(Control c)
        {
            c.MouseMove += Client_MouseMove;
            c.MouseLeave += Client_MouseLeave;
            c.MouseDown += Client_MouseDown;
            c.ControlAdded += Client_ControlAdded;
            foreach (Control child in c.Controls) Hook(child);
        }
        void Unhook(Control c)
        {
            c.MouseMove -= Client_MouseMove;
            c.MouseLeave -= Client_MouseLeave;
            c.MouseDown -= Client_MouseDown;
            c.ControlAdded -= Client_ControlAdded;
            foreach (Control child in c.Controls) Unhook(child);
        }
        void Client_ControlAdded(object sender, ControlEventArgs e) => Hook(e.Control);

        /// <summary>The watched control a mouse event came through (the sender or the nearest watched parent).</summary>
        Control ClientOf(Control c)
        {
            for (var p = c; p != null; p = p.Parent) if (clients.Contains(p)) return p;
            return null;
        }

        void Client_MouseLeave(object sender, EventArgs e) => HideHint();
        void Client_MouseDown(object sender, MouseEventArgs e) { if (CloseOnClick == DefaultBoolean.True) HideHint(); }

        void Client_MouseMove(object sender, MouseEventArgs e)
        {
            if (!Active) return;
            var source = (Control)sender;
            var control = ClientOf(source);
            if (control == null) return;
            if (source != control) e = new MouseEventArgs(e.Button, e.Clicks, control.PointToClient(source.PointToScreen(e.Location)).X, control.PointToClient(source.PointToScreen(e.Location)).Y, e.Delta);
            ToolTipControlInfo info = null;
            if (superTips.TryGetValue(control, out var st)) info = new ToolTipControlInfo(control, null) { SuperTip = st, ToolTipType = ToolTipType.SuperTip };
            else if (texts.TryGetValue(control, out var text)) info = new ToolTipControlInfo(control, text);
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, info, e.Location);
            GetActiveObjectInfo?.Invoke(this, args);
            info = args.Info;
            if (info == null) { HideHint(); return; }
            if (activeControl == control && Equals(activeObject, info.Object)) return;
            activeObject = info.Object;
            activeControl = control;
            var show = new ToolTipControllerShowEventArgs
            {
                SelectedControl = control, SelectedObject = info.Object, ToolTip = info.Text, Title = info.Title,
                SuperTip = info.SuperTip, ToolTipType = info.ToolTipType, ToolTipImage = info.ToolTipImage, IconType = info.IconType
            };
            BeforeShow?.Invoke(this, show);
            // The tip always appears 12 by 18 pixels from the cursor. ToolTipLocation, whether set
            // on the controller or in BeforeShow, has no effect in this stub, unlike DevExpress,
            // which places the tip by it.
            if (show.Show) Display(show, control, new Point(e.X + 12, e.Y + 18));
        }

        /// <summary>
        /// Shows the tip through a plain WinForms ToolTip, so HTML is stripped rather than rendered
        /// and no ToolTipImage or super tip image is drawn. Appearance, Rounded, ShowShadow,
        /// ShowBeak and ToolTipType are also ignored, though the DevExpress controller honors them.
        /// </summary>
        void Display(ToolTipControllerShowEventArgs args, Control control, Point location)
        {
            string title = args.Title, text = args.ToolTip;
            if (args.SuperTip != null && !args.SuperTip.IsEmpty)
            {
                title = args.SuperTip.Title ?? title;
                text = args.SuperTip.ToString();
            }
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(title)) return;
            tip.ToolTipTitle = SuperToolTip.StripHtml(title ?? string.Empty);
            // Only Information, Warning, Exclamation, Error and Hand get an icon here. Question,
            // Asterisk, Application and WindLogo show none, though DevExpress draws an icon for
            // each.
            tip.ToolTipIcon = args.IconType == ToolTipIconType.Information ? ToolTipIcon.Info
                : args.IconType == ToolTipIconType.Warning || args.IconType == ToolTipIconType.Exclamation ? ToolTipIcon.Warning
                : args.IconType == ToolTipIconType.Error || args.IconType == ToolTipIconType.Hand ? ToolTipIcon.Error : ToolTipIcon.None;
            text = SuperToolTip.StripHtml(text ?? string.Empty);
            if (args.AutoHide && AutoPopDelay > 0) tip.Show(text, control, location, AutoPopDelay);
            else tip.Show(text, control, location);
        }

        /// <summary>Shows a tip at a screen point over the active form.</summary>
        public void ShowHint(ToolTipControllerShowEventArgs args)
        {
            var control = args.SelectedControl ?? Form.ActiveForm;
            if (control == null) return;
            Display(args, control, control.PointToClient(Cursor.Position + new Size(12, 18)));
        }
        public void ShowHint(string text, Point screenPoint)
        {
            var control = Form.ActiveForm;
            if (control == null) return;
            Display(new ToolTipControllerShowEventArgs { ToolTip = text }, control, control.PointToClient(screenPoint));
        }
        public void ShowHint(string text, string title, Point screenPoint)
        {
            var control = Form.ActiveForm;
            if (control == null) return;
            Display(new ToolTipControllerShowEventArgs { ToolTip = text, Title = title }, control, control.PointToClient(screenPoint));
        }

        public void HideHint()
        {
            if (activeControl != null) tip.Hide(activeControl);
            activeControl = null;
            activeObject = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var c in new List<Control>(clients)) RemoveClientControl(c);
                tip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
