// Stand-in for DevExpress.XtraEditors base controls (DevExpress WinForms), written from the callers:
// plain WinForms controls with the tool-tip, appearance and style-controller settings of the suite.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>Something that hands its appearance to the editors placed on it (a layout control).</summary>
    public interface IStyleController
    {
        AppearanceObject Appearance { get; }
        BorderStyles BorderStyle { get; }
        UserLookAndFeel LookAndFeel { get; }
        event EventHandler PropertiesChanged;
    }

    /// <summary>A control of the suite: tool tips (plain or super) and a look and feel.</summary>
    public class BaseControl : Control
    {
        string toolTip = string.Empty, toolTipTitle = string.Empty;
        SuperToolTip superTip;
        ToolTipController toolTipController;

        public BaseControl()
        {
            LookAndFeel = new UserLookAndFeel(this);
        }

        public UserLookAndFeel LookAndFeel { get; }
        public string ToolTip { get => toolTip; set { toolTip = value ?? string.Empty; UpdateToolTip(); } }
        public string ToolTipTitle { get => toolTipTitle; set { toolTipTitle = value ?? string.Empty; UpdateToolTip(); } }
        /// <summary>
        /// ToolTipIconType and AllowHtmlTextInToolTip are only stored and never reach the
        /// controller, so the tool tip gets no icon and no HTML formatting, unlike the suite.
        /// </summary>
        public ToolTipIconType ToolTipIconType { get; set; }
        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }
        public bool ShowToolTips { get; set; } = true;
        public SuperToolTip SuperTip { get => superTip; set { superTip = value; UpdateToolTip(); } }
        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set
            {
                if (toolTipController == value) return;
                EffectiveController.SetSuperTip(this, null); EffectiveController.SetToolTip(this, null);
                toolTipController = value;
                EffectiveController.AddClientControl(this);
                UpdateToolTip();
            }
        }
        ToolTipController EffectiveController => toolTipController ?? ToolTipController.DefaultController;

        void UpdateToolTip()
        {
            var c = EffectiveController;
            c.SetSuperTip(this, ShowToolTips ? superTip : null);
            string text = ShowToolTips ? toolTip : null;
            // The title is joined to the text as its first line, whereas the suite's tool tip
            // shows the title as a separate heading.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(toolTipTitle)) text = toolTipTitle + "\r\n" + text;
            c.SetToolTip(this, text);
        }
    }

    /// <summary>A control with an appearance, a border and a style controller.</summary>
    public class BaseStyleControl : BaseControl, ISupportInitialize
    {
        BorderStyles borderStyle;
        IStyleController styleController;
        BaseStyleControlViewInfo viewInfo;

        public BaseStyleControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            Appearance.Changed += (s, e) => OnAppearanceChanged();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; OnPropertiesChanged(); } }
        public IStyleController StyleController
        {
            get => styleController;
            set
            {
                if (styleController != null) styleController.PropertiesChanged -= StyleController_Changed;
                styleController = value;
                if (styleController != null) styleController.PropertiesChanged += StyleController_Changed;
                OnAppearanceChanged();
            }
        }
        void StyleController_Changed(object sender, EventArgs e) => OnAppearanceChanged();

        public BaseStyleControlViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());
        protected virtual BaseStyleControlViewInfo CreateViewInfo() => new BaseStyleControlViewInfo(this);

        protected virtual void OnAppearanceChanged()
        {
            // Only the font falls back to the style controller. Colors come from this control's
            // own Appearance alone, unlike the suite, where a style controller's appearance also
            // supplies colors.
            var source = Appearance.Options.UseFont || styleController == null ? Appearance : styleController.Appearance;
            if (source.Options.UseFont) Font = source.Font;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            OnPropertiesChanged();
        }
        protected virtual void OnPropertiesChanged() { PerformLayout(); Invalidate(); }

        /// <summary>The border in force: this control's, else its style controller's.</summary>
        protected BorderStyles ActiveBorderStyle => borderStyle == BorderStyles.Default && styleController != null ? styleController.BorderStyle : borderStyle;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ActiveBorderStyle != BorderStyles.NoBorder && ViewInfo.BorderPainter != null)
                using (var cache = new GraphicsCache(e))
                    ObjectPainter.DrawObject(cache, ViewInfo.BorderPainter, new BorderObjectInfoArgs(ClientRectangle));
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout(true);
    }

    /// <summary>A user control of the suite.</summary>
    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { LookAndFeel = new UserLookAndFeel(this); Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public UserLookAndFeel LookAndFeel { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>A form of the suite.</summary>
    public class XtraForm : Form
    {
        public XtraForm() { LookAndFeel = new UserLookAndFeel(this); Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public UserLookAndFeel LookAndFeel { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// Only stored: the form is never skinned here, unlike the suite, where this lets the skin
        /// paint the title bar.
        /// </summary>
        public bool AllowFormSkin { get; set; } = true;
    }
}
