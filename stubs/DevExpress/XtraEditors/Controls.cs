// Stand-in for DevExpress.XtraEditors labels, buttons and panels (DevExpress WinForms), written
// from the callers: self-drawn WinForms controls (text with the suite's HTML subset, images).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>A label: text (plain or HTML) with an optional image, sized by AutoSizeMode.</summary>
    public class LabelControl : BaseStyleControl
    {
        LabelAutoSizeMode autoSizeMode;
        bool allowHtmlString;
        ImageAlignToText imageAlignToText;

        public LabelControl()
        {
            TabStop = false;
            BackColor = Color.Transparent;
            BorderStyle = BorderStyles.Default;
        }

        public LabelAutoSizeMode AutoSizeMode { get => autoSizeMode; set { autoSizeMode = value; AdjustSize(); } }
        public bool AllowHtmlString { get => allowHtmlString; set { allowHtmlString = value; AdjustSize(); Invalidate(); } }
        public ImageAlignToText ImageAlignToText { get => imageAlignToText; set { imageAlignToText = value; AdjustSize(); Invalidate(); } }
        public bool UseMnemonic { get; set; } = true;
        public Color LineColor { get; set; } = Color.Empty;
        public DashStyle LineStyle { get; set; } = DashStyle.Solid;
        public bool LineVisible { get; set; }
        public Image Image { get => Appearance.Image; set => Appearance.Image = value; }

        protected override BaseStyleControlViewInfo CreateViewInfo() => new LabelControlViewInfo(this);

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); AdjustSize(); Invalidate(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); AdjustSize(); }
        protected override void OnPaddingChanged(EventArgs e) { base.OnPaddingChanged(e); AdjustSize(); }
        protected override void OnAppearanceChanged() { base.OnAppearanceChanged(); AdjustSize(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); if (autoSizeMode == LabelAutoSizeMode.Vertical) AdjustSize(); }

        string DisplayText => Text;
        Image ShownImage => Appearance.Image;

        public override Size GetPreferredSize(Size proposedSize)
        {
            int maxWidth = autoSizeMode == LabelAutoSizeMode.Vertical ? Width - Padding.Horizontal : 0;
            var size = TextPainter.Measure(DisplayText, Font, allowHtmlString, maxWidth);
            var img = ShownImage;
            if (img != null)
            {
                bool side = imageAlignToText >= ImageAlignToText.LeftTop && imageAlignToText <= ImageAlignToText.RightBottom;
                size = side ? new Size(size.Width + img.Width + 4, Math.Max(size.Height, img.Height))
                            : new Size(Math.Max(size.Width, img.Width), size.Height + (imageAlignToText == ImageAlignToText.None ? 0 : img.Height + 4));
            }
            return new Size(size.Width + Padding.Horizontal, size.Height + Padding.Vertical);
        }

        void AdjustSize()
        {
            if (autoSizeMode == LabelAutoSizeMode.None) return;
            var pref = GetPreferredSize(Size.Empty);
            if (autoSizeMode == LabelAutoSizeMode.Vertical) { if (Height != pref.Height) Height = pref.Height; }
            else if (autoSizeMode == LabelAutoSizeMode.Horizontal && Dock == DockStyle.None) Width = pref.Width;
            else if (autoSizeMode == LabelAutoSizeMode.Default && Dock == DockStyle.None) Size = pref;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var bounds = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty && !Appearance.BackColor2.IsEmpty && bounds.Width > 0 && bounds.Height > 0)
                using (var b = new LinearGradientBrush(ClientRectangle, Appearance.BackColor, Appearance.BackColor2, Appearance.GradientMode))
                    e.Graphics.FillRectangle(b, ClientRectangle);
            var img = ShownImage;
            if (img != null)
            {
                Rectangle ir;
                switch (imageAlignToText)
                {
                    case ImageAlignToText.LeftTop: case ImageAlignToText.LeftCenter: case ImageAlignToText.LeftBottom:
                        ir = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - img.Height) / 2, img.Width, img.Height);
                        bounds = Rectangle.FromLTRB(ir.Right + 4, bounds.Top, bounds.Right, bounds.Bottom); break;
                    case ImageAlignToText.RightTop: case ImageAlignToText.RightCenter: case ImageAlignToText.RightBottom:
                        ir = new Rectangle(bounds.Right - img.Width, bounds.Top + (bounds.Height - img.Height) / 2, img.Width, img.Height);
                        bounds = Rectangle.FromLTRB(bounds.Left, bounds.Top, ir.Left - 4, bounds.Bottom); break;
                    case ImageAlignToText.TopLeft: case ImageAlignToText.TopCenter: case ImageAlignToText.TopRight:
                        ir = new Rectangle(bounds.Left + (bounds.Width - img.Width) / 2, bounds.Top, img.Width, img.Height);
                        bounds = Rectangle.FromLTRB(bounds.Left, ir.Bottom + 4, bounds.Right, bounds.Bottom); break;
                    case ImageAlignToText.BottomLeft: case ImageAlignToText.BottomCenter: case ImageAlignToText.BottomRight:
                        ir = new Rectangle(bounds.Left + (bounds.Width - img.Width) / 2, bounds.Bottom - img.Height, img.Width, img.Height);
                        bounds = Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, ir.Top - 4); break;
                    default:
                        ir = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - img.Height) / 2, img.Width, img.Height); break;
                }
                e.Graphics.DrawImage(img, ir);
            }
            var to = Appearance.TextOptions;
            var h = to.HAlignment == HorzAlignment.Default ? HorzAlignment.Near : to.HAlignment;
            var v = to.VAlignment == VertAlignment.Default ? VertAlignment.Top : to.VAlignment;
            bool wrap = to.WordWrap == WordWrap.Wrap || autoSizeMode == LabelAutoSizeMode.Vertical;
            var color = Enabled ? ForeColor : SystemColors.GrayText;
            TextPainter.Draw(e.Graphics, DisplayText, Font, color, bounds, h, v, wrap, allowHtmlString);
            if (LineVisible || !LineColor.IsEmpty && LineStyle != DashStyle.Solid)
            {
                int textWidth = TextPainter.Measure(e.Graphics, DisplayText, Font, allowHtmlString, 0).Width;
                using (var pen = new Pen(LineColor.IsEmpty ? SystemColors.ControlDark : LineColor) { DashStyle = LineStyle })
                    if (bounds.Left + textWidth + 4 < bounds.Right)
                        e.Graphics.DrawLine(pen, bounds.Left + textWidth + 4, Height / 2, bounds.Right, Height / 2);
            }
            base.OnPaint(e);
        }
    }

    /// <summary>The base of the suite's buttons: a self-drawn push button with text and image.</summary>
    public class BaseButton : BaseStyleControl, IButtonControl
    {
        bool pressed, hot, isDefault, allowHtmlString, allowFocus = true;
        Image image;
        ImageAlignToText imageAlignToText;
        ImageLocation imageLocation;

        public BaseButton()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            Size = new Size(75, 23);
        }

        public DialogResult DialogResult { get; set; }
        public Image Image { get => image; set { image = value; Invalidate(); } }
        public ImageAlignToText ImageAlignToText { get => imageAlignToText; set { imageAlignToText = value; Invalidate(); } }
        public ImageLocation ImageLocation { get => imageLocation; set { imageLocation = value; Invalidate(); } }
        public bool AllowHtmlString { get => allowHtmlString; set { allowHtmlString = value; Invalidate(); } }
        public bool AllowFocus { get => allowFocus; set { allowFocus = value; SetStyle(ControlStyles.Selectable, value); } }

        public void NotifyDefault(bool value) { isDefault = value; Invalidate(); }
        public void PerformClick() { if (CanSelect || Enabled) OnClick(EventArgs.Empty); }

        protected override void OnClick(EventArgs e)
        {
            var form = FindForm();
            if (form != null && DialogResult != DialogResult.None) form.DialogResult = DialogResult;
            base.OnClick(e);
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
        protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hot = false; pressed = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { if (e.Button == MouseButtons.Left) { pressed = true; if (allowFocus) Focus(); Invalidate(); } base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Space || keyData == Keys.Enter || base.IsInputKey(keyData);
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); if (!e.Handled && (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)) PerformClick(); }
        protected override bool ProcessMnemonic(char charCode)
        {
            if (Enabled && Visible && IsMnemonic(charCode, Text)) { PerformClick(); return true; }
            return base.ProcessMnemonic(charCode);
        }

        protected virtual Rectangle ContentBounds => new Rectangle(Padding.Left + 3, Padding.Top + 2, Width - Padding.Horizontal - 6, Height - Padding.Vertical - 4);

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);
            Color back = BackColor.A == 0 ? SystemColors.Control : BackColor;
            if (!Enabled) back = ControlPaint.Light(back, 0.5f);
            else if (pressed) back = ControlPaint.Dark(back, 0.05f);
            else if (hot) back = ControlPaint.Light(back, 0.3f);
            using (var b = new SolidBrush(back)) g.FillRectangle(b, rect);
            using (var p = new Pen(Focused || isDefault ? SystemColors.Highlight : SystemColors.ControlDark)) g.DrawRectangle(p, rect);

            var content = ContentBounds;
            var img = image;
            if (img != null)
            {
                Rectangle ir;
                if (imageAlignToText == ImageAlignToText.None && string.IsNullOrEmpty(Text) || imageLocation == ImageLocation.MiddleCenter)
                    ir = new Rectangle(content.Left + (content.Width - img.Width) / 2, content.Top + (content.Height - img.Height) / 2, img.Width, img.Height);
                else if (imageAlignToText == ImageAlignToText.TopCenter)
                {
                    ir = new Rectangle(content.Left + (content.Width - img.Width) / 2, content.Top, img.Width, img.Height);
                    content = Rectangle.FromLTRB(content.Left, ir.Bottom + 2, content.Right, content.Bottom);
                }
                else if (imageAlignToText >= ImageAlignToText.RightTop && imageAlignToText <= ImageAlignToText.RightBottom)
                {
                    ir = new Rectangle(content.Right - img.Width, content.Top + (content.Height - img.Height) / 2, img.Width, img.Height);
                    content = Rectangle.FromLTRB(content.Left, content.Top, ir.Left - 4, content.Bottom);
                }
                else
                {
                    ir = new Rectangle(content.Left, content.Top + (content.Height - img.Height) / 2, img.Width, img.Height);
                    content = Rectangle.FromLTRB(ir.Right + 4, content.Top, content.Right, content.Bottom);
                }
                if (Enabled) g.DrawImage(img, ir); else ControlPaint.DrawImageDisabled(g, img, ir.X, ir.Y, back);
            }
            var to = Appearance.TextOptions;
            var h = to.HAlignment == HorzAlignment.Default ? (imageAlignToText == ImageAlignToText.None || img == null ? HorzAlignment.Center : HorzAlignment.Near) : to.HAlignment;
            var v = to.VAlignment == VertAlignment.Default ? VertAlignment.Center : to.VAlignment;
            string text = allowHtmlString ? Text : Text.Replace("&&", "\u0001").Replace("&", string.Empty).Replace("\u0001", "&");
            TextPainter.Draw(g, text, Font, Enabled ? ForeColor : SystemColors.GrayText, content, h, v, to.WordWrap == WordWrap.Wrap || allowHtmlString, allowHtmlString);
            base.OnPaint(e);
        }
    }

    public class SimpleButton : BaseButton { }

    /// <summary>A button that shows its drop-down menu (ContextMenuStrip) under itself.</summary>
    public class DropDownButton : SimpleButton
    {
        public DropDownArrowStyle DropDownArrowStyle { get; set; }
        public object DropDownControl { get; set; }
        public bool ActAsDropDown { get; set; }

        protected override Rectangle ContentBounds
        {
            get { var r = base.ContentBounds; return DropDownArrowStyle == DropDownArrowStyle.Hide ? r : new Rectangle(r.X, r.Y, r.Width - 14, r.Height); }
        }

        public void ShowDropDown()
        {
            // Only a ContextMenuStrip is shown. Any other DropDownControl object falls back to the
            // button's own ContextMenuStrip, or to nothing. DevExpress also opens its own popup
            // menus and popup containers assigned here.
            var menu = DropDownControl as ContextMenuStrip ?? ContextMenuStrip;
            menu?.Show(this, new Point(0, Height));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (ActAsDropDown) ShowDropDown();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (DropDownArrowStyle != DropDownArrowStyle.Hide && e.X >= Width - 16) ShowDropDown();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (DropDownArrowStyle == DropDownArrowStyle.Hide) return;
            int x = Width - 12, y = Height / 2 - 2;
            using (var b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                e.Graphics.FillPolygon(b, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }
    }

    /// <summary>A panel with an optional one-pixel border.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles borderStyle;
        public PanelControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            LookAndFeel = new DevExpress.LookAndFeel.UserLookAndFeel(this);
            Appearance.Changed += (s, e) => { Appearance.ApplyTo(this); Invalidate(); };
        }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; PerformLayout(); Invalidate(); } }
        /// <summary>
        /// Stored only, and nothing in this stub reads it. In DevExpress it chooses whether a
        /// disabled panel and its children are painted with the disabled look.
        /// </summary>
        public bool UseDisabledStatePainter { get; set; } = true;
        /// <summary>
        /// Stored only: this stub never applies the controller's appearance, while DevExpress
        /// controls take their look from the assigned style controller.
        /// </summary>
        public IStyleController StyleController { get; set; }
        protected virtual bool HasBorder => borderStyle != BorderStyles.NoBorder;

        public override Rectangle DisplayRectangle
        {
            get { var r = base.DisplayRectangle; return HasBorder ? Rectangle.FromLTRB(r.Left + 1, r.Top + 1, r.Right - 1, r.Bottom - 1) : r; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (HasBorder)
                using (var p = new Pen(SystemColors.ControlDark)) e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel with a caption bar.</summary>
    public class GroupControl : PanelControl
    {
        bool showCaption = true;
        public GroupControl()
        {
            AppearanceCaption.Changed += (s, e) => { PerformLayout(); Invalidate(); };
        }
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public bool ShowCaption { get => showCaption; set { showCaption = value; PerformLayout(); Invalidate(); } }
        /// <summary>
        /// Never read here: the caption image is always drawn 6 pixels from the left edge.
        /// DevExpress offsets the image by this padding.
        /// </summary>
        public Padding CaptionImagePadding { get; set; }
        public Image CaptionImage { get; set; }
        protected override bool HasBorder => BorderStyle != BorderStyles.NoBorder;

        Font CaptionFont => AppearanceCaption.Options.UseFont ? AppearanceCaption.Font : Font;
        int CaptionHeight => showCaption ? CaptionFont.Height + 8 : 0;

        public override Rectangle DisplayRectangle
        {
            get { var r = base.DisplayRectangle; return Rectangle.FromLTRB(r.Left, r.Top + CaptionHeight, r.Right, r.Bottom); }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!showCaption) return;
            var bar = new Rectangle(0, 0, Width, CaptionHeight);
            using (var b = new SolidBrush(AppearanceCaption.Options.UseBackColor ? AppearanceCaption.BackColor : SystemColors.ControlLight))
                e.Graphics.FillRectangle(b, bar);
            using (var p = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawLine(p, 0, bar.Bottom - 1, Width, bar.Bottom - 1);
                e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }
            var textBounds = new Rectangle(6, 0, Width - 12, CaptionHeight);
            if (CaptionImage != null)
            {
                e.Graphics.DrawImage(CaptionImage, 6, (CaptionHeight - CaptionImage.Height) / 2, CaptionImage.Width, CaptionImage.Height);
                textBounds = Rectangle.FromLTRB(12 + CaptionImage.Width, 0, Width - 6, CaptionHeight);
            }
            var to = AppearanceCaption.TextOptions;
            TextPainter.Draw(e.Graphics, Text, CaptionFont, AppearanceCaption.Options.UseForeColor ? AppearanceCaption.ForeColor : ForeColor,
                textBounds, to.HAlignment == HorzAlignment.Default ? HorzAlignment.Near : to.HAlignment, VertAlignment.Center, false, false);
        }
    }

    /// <summary>A splitter between docked panels.</summary>
    public class SplitterControl : Splitter
    {
        public SplitterControl() { }
        public IStyleController StyleController { get; set; }
    }

    /// <summary>A panel that a popup container edit shows as its drop-down.</summary>
    public class PopupContainerControl : PanelControl
    {
        public PopupContainerControl() { Visible = false; }
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }
}
