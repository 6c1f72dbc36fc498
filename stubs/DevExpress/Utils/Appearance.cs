// Stand-in for DevExpress.Utils appearance types (DevExpress WinForms), written from the callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum Locations { Default, Left, Top, Right, Bottom }
    public enum GroupElementLocation { Default, BeforeText, AfterText }
    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>Which values of an <see cref="AppearanceObject"/> are in force.</summary>
    public class AppearanceOptions
    {
        internal event EventHandler Changed;
        bool useFont, useForeColor, useBackColor, useTextOptions, useImage, useBorderColor;
        void Set(ref bool field, bool value) { if (field == value) return; field = value; Changed?.Invoke(this, EventArgs.Empty); }
        public bool UseFont { get => useFont; set => Set(ref useFont, value); }
        public bool UseForeColor { get => useForeColor; set => Set(ref useForeColor, value); }
        public bool UseBackColor { get => useBackColor; set => Set(ref useBackColor, value); }
        public bool UseTextOptions { get => useTextOptions; set => Set(ref useTextOptions, value); }
        public bool UseImage { get => useImage; set => Set(ref useImage, value); }
        public bool UseBorderColor { get => useBorderColor; set => Set(ref useBorderColor, value); }
    }

    /// <summary>Text alignment, wrapping and trimming of an appearance.</summary>
    public class TextOptions
    {
        internal event EventHandler Changed;
        HorzAlignment h; VertAlignment v; WordWrap wrap; Trimming trimming;
        public HorzAlignment HAlignment { get => h; set { h = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public VertAlignment VAlignment { get => v; set { v = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public WordWrap WordWrap { get => wrap; set { wrap = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Trimming Trimming { get => trimming; set { trimming = value; Changed?.Invoke(this, EventArgs.Empty); } }

        /// <summary>The alignment as a WinForms ContentAlignment (Default counts as Near/Center).</summary>
        public ContentAlignment ToContentAlignment()
        {
            int col = h == HorzAlignment.Center ? 1 : h == HorzAlignment.Far ? 2 : 0;
            int row = v == VertAlignment.Top ? 0 : v == VertAlignment.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }

        public StringFormat GetStringFormat()
        {
            var sf = new StringFormat();
            sf.Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            sf.LineAlignment = v == VertAlignment.Top ? StringAlignment.Near : v == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (wrap == WordWrap.NoWrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
            switch (trimming)
            {
                case Trimming.None: sf.Trimming = StringTrimming.None; break;
                case Trimming.Character: sf.Trimming = StringTrimming.Character; break;
                case Trimming.Word: sf.Trimming = StringTrimming.Word; break;
                case Trimming.EllipsisWord: sf.Trimming = StringTrimming.EllipsisWord; break;
                case Trimming.EllipsisPath: sf.Trimming = StringTrimming.EllipsisPath; break;
                default: sf.Trimming = StringTrimming.EllipsisCharacter; break;
            }
            return sf;
        }
    }

    /// <summary>
    /// Font, colours, image and text options of a visual element. Setting a value switches its
    /// Options.Use* flag on; <see cref="Changed"/> tells the owner to apply it.
    /// </summary>
    public class AppearanceObject : IDisposable
    {
        Font font; Color foreColor, backColor, backColor2, borderColor; Image image; LinearGradientMode gradientMode;
        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
            Options.Changed += (s, e) => OnChanged();
            TextOptions.Changed += (s, e) => { OnChanged(); };
        }
        public event EventHandler Changed;
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }
        public Font Font { get => font ?? System.Windows.Forms.Control.DefaultFont; set { font = value; Options.UseFont = value != null; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor2 { get => backColor2; set { backColor2 = value; OnChanged(); } }
        public Color BorderColor { get => borderColor; set { borderColor = value; Options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
        public Image Image { get => image; set { image = value; Options.UseImage = value != null; OnChanged(); } }
        public LinearGradientMode GradientMode { get => gradientMode; set { gradientMode = value; OnChanged(); } }

        /// <summary>The font when set (and in use), else null.</summary>
        public Font GetFont() => Options.UseFont ? font : null;

        public void Assign(AppearanceObject source)
        {
            if (source == null) return;
            font = source.font; foreColor = source.foreColor; backColor = source.backColor; backColor2 = source.backColor2;
            borderColor = source.borderColor; image = source.image; gradientMode = source.gradientMode;
            Options.UseFont = source.Options.UseFont; Options.UseForeColor = source.Options.UseForeColor;
            Options.UseBackColor = source.Options.UseBackColor; Options.UseTextOptions = source.Options.UseTextOptions;
            Options.UseImage = source.Options.UseImage; Options.UseBorderColor = source.Options.UseBorderColor;
            TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment;
            TextOptions.WordWrap = source.TextOptions.WordWrap; TextOptions.Trimming = source.TextOptions.Trimming;
            OnChanged();
        }

        public void Reset()
        {
            font = null; foreColor = backColor = backColor2 = borderColor = Color.Empty; image = null;
            Options.UseFont = Options.UseForeColor = Options.UseBackColor = Options.UseTextOptions = Options.UseImage = Options.UseBorderColor = false;
            OnChanged();
        }

        /// <summary>Applies the values in use to a WinForms control.</summary>
        public void ApplyTo(System.Windows.Forms.Control control)
        {
            if (control == null) return;
            if (Options.UseFont && font != null) control.Font = font;
            if (Options.UseForeColor && !foreColor.IsEmpty) control.ForeColor = foreColor;
            if (Options.UseBackColor && !backColor.IsEmpty) control.BackColor = backColor;
        }

        public void Dispose() { }

    }

    /// <summary>Appearance kept with designer-serialized objects (editor buttons).</summary>
    public class SerializableAppearanceObject : AppearanceObject { }

    /// <summary>Display format of a value: a format type and a .NET format string.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;
        public IFormatProvider Format { get; set; }

        public string GetDisplayText(object value)
        {
            if (value == null || value is DBNull) return string.Empty;
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString))
            {
                string fs = FormatString.Contains("{") ? FormatString : "{0:" + FormatString + "}";
                try { return string.Format(Format ?? System.Globalization.CultureInfo.CurrentCulture, fs, value); }
                catch (FormatException) { }
            }
            return Convert.ToString(value);
        }
    }

    /// <summary>A keyboard shortcut.</summary>
    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(System.Windows.Forms.Keys.None);
        public KeyShortcut() : this(System.Windows.Forms.Keys.None) { }
        public KeyShortcut(System.Windows.Forms.Keys key) { Key = key; }
        public System.Windows.Forms.Keys Key { get; }
        public bool IsExist => Key != System.Windows.Forms.Keys.None;
        public override string ToString() => IsExist ? new System.Windows.Forms.KeysConverter().ConvertToString(Key) : string.Empty;
    }
}
