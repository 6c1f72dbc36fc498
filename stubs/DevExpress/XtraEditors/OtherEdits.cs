// Stand-in for DevExpress.XtraEditors check, spin, picture and progress editors (DevExpress WinForms),
// written from the callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A check box (or radio button with RadioGroupIndex) drawn with its caption; the value is bool.</summary>
    public class CheckEdit : BaseEdit
    {
        bool hot;
        public CheckEdit()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            BackColor = Color.Transparent;
            EditValue = false;
        }
        public override string EditorTypeName => "CheckEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;
        public event EventHandler CheckedChanged { add => Properties.CheckedChanged += value; remove => Properties.CheckedChanged -= value; }
        public event EventHandler CheckStateChanged;

        public CheckState CheckState
        {
            get => Properties.GetStateByValue(EditValue);
            set => EditValue = Properties.GetValueByState(value);
        }
        public bool Checked { get => CheckState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }

        protected override object ConvertEditValue(object value) => value ?? Properties.ValueUnchecked;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (Checked && Properties.RadioGroupIndex >= 0 && Parent != null)
                foreach (Control c in Parent.Controls)
                    if (c != this && c is CheckEdit other && other.Properties.RadioGroupIndex == Properties.RadioGroupIndex && other.Checked)
                        other.Checked = false;
            Properties.RaiseCheckedChanged(this);
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        public void Toggle()
        {
            if (Properties.ReadOnly) return;
            // A radio item is switched on by a click, never off.
            if (Properties.RadioGroupIndex >= 0) { if (!Checked) SetEditValue(Properties.ValueChecked, true); return; }
            var next = CheckState == CheckState.Checked ? CheckState.Unchecked
                : CheckState == CheckState.Unchecked && Properties.AllowGrayed ? CheckState.Indeterminate
                : CheckState == CheckState.Indeterminate ? CheckState.Unchecked : CheckState.Checked;
            if (next == CheckState.Indeterminate && !Properties.AllowGrayed) next = CheckState.Checked;
            SetEditValue(Properties.GetValueByState(next), true);
        }

        public override string Text { get => Properties.Caption; set => Properties.Caption = value; }

        protected override void OnClick(EventArgs e) { if (CanFocus) Focus(); Toggle(); base.OnClick(e); }
        protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hot = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); if (e.KeyCode == Keys.Space) Toggle(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        protected override void ApplyProperties()
        {
            var app = Properties.Appearance;
            if (app.Options.UseFont) Font = app.Font;
            else if (StyleController != null && StyleController.Appearance.Options.UseFont) Font = StyleController.Appearance.Font;
            if (app.Options.UseForeColor) ForeColor = app.ForeColor;
            if (app.Options.UseBackColor) BackColor = app.BackColor;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var p = Properties;
            var picture = Checked ? p.PictureChecked : p.PictureUnchecked;
            Rectangle glyph;
            if (picture != null)
            {
                glyph = new Rectangle(2, (Height - picture.Height) / 2, picture.Width, picture.Height);
                g.DrawImage(picture, glyph);
            }
            else
            {
                int size = 13;
                glyph = new Rectangle(2, (Height - size) / 2, size, size);
                var state = (Checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? 0 : ButtonState.Inactive) | (hot ? 0 : ButtonState.Flat);
                if (p.CheckStyle == CheckStyles.Radio || p.RadioGroupIndex >= 0) ControlPaint.DrawRadioButton(g, glyph, state);
                else ControlPaint.DrawCheckBox(g, glyph, CheckState == CheckState.Indeterminate ? state | ButtonState.Checked | ButtonState.Inactive : state);
            }
            var textBounds = Rectangle.FromLTRB(glyph.Right + 4, 0, Width, Height);
            var to = p.Appearance.TextOptions;
            bool html = p.AllowHtmlString || p.AllowHtmlDraw == DefaultBoolean.True;
            TextPainter.Draw(g, p.Caption, Font, Enabled ? ForeColor : SystemColors.GrayText, textBounds,
                to.HAlignment == HorzAlignment.Default ? HorzAlignment.Near : to.HAlignment, VertAlignment.Center, to.WordWrap == WordWrap.Wrap, html);
            if (Focused) ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(textBounds, 0, -1));
        }
    }

    /// <summary>A numeric editor over a WinForms NumericUpDown; the value is decimal.</summary>
    public class SpinEdit : BaseEdit
    {
        readonly SpinBox box;

        class SpinBox : NumericUpDown
        {
            public SpinEdit Owner;
            public override void UpButton() { if (!Owner.Properties.RaiseSpin(Owner, true)) base.UpButton(); }
            public override void DownButton() { if (!Owner.Properties.RaiseSpin(Owner, false)) base.DownButton(); }
        }

        public SpinEdit()
        {
            box = new SpinBox { Owner = this, BorderStyle = System.Windows.Forms.BorderStyle.None, Minimum = decimal.MinValue, Maximum = decimal.MaxValue };
            box.ValueChanged += (s, e) => { if (!IsUpdatingInner) SetEditValue(box.Value, true, true); };
            // A typed number is the value at once: the box itself parses its text only when it loses focus,
            // after the editor's Validated and Leave have reached the page.
            box.TextChanged += (s, e) => { if (!IsUpdatingInner && decimal.TryParse(box.Text, out var d)) SetEditValue(d, true, true); };
            SetInnerControl(box);
            EditValue = 0m;
        }
        public override string EditorTypeName => "SpinEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;
        public event SpinEventHandler Spin { add => Properties.Spin += value; remove => Properties.Spin -= value; }

        public decimal Value { get => EditValue is decimal d ? d : 0m; set => EditValue = value; }
        protected override bool InnerFillsHeight => true;

        protected override object ConvertEditValue(object value)
        {
            decimal d;
            try { d = value == null || value is DBNull ? 0m : Convert.ToDecimal(value); } catch { d = 0m; }
            var p = Properties;
            if (!p.IsFloatValue) d = Math.Round(d);
            if (p.MaxValue > p.MinValue || p.MaxValue != 0 || p.MinValue != 0) d = Math.Max(p.MinValue, Math.Min(p.MaxValue, d));
            return d;
        }

        protected override void UpdateInner()
        {
            if (box == null) return;
            var v = Value;
            if (v < box.Minimum) box.Minimum = v;
            if (v > box.Maximum) box.Maximum = v;
            box.Value = v;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (box == null) return;
            var p = Properties;
            bool limited = p.MaxValue > p.MinValue || p.MaxValue != 0 || p.MinValue != 0;
            box.Minimum = limited ? p.MinValue : decimal.MinValue;
            box.Maximum = limited ? p.MaxValue : decimal.MaxValue;
            box.Increment = p.Increment;
            box.DecimalPlaces = p.IsFloatValue ? 2 : 0;
            box.ReadOnly = p.ReadOnly;
            box.InterceptArrowKeys = !p.ReadOnly;
            var h = p.Appearance.TextOptions.HAlignment;
            box.TextAlign = h == HorzAlignment.Center ? HorizontalAlignment.Center : h == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }
    }

    /// <summary>A progress bar; the value (Position) is an int between Minimum and Maximum.</summary>
    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl() { EditValue = 0; }
        public override string EditorTypeName => "ProgressBarControl";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;
        /// <summary>
        /// The value is only stored; this stub never reads it, so no progress appears in the
        /// Windows taskbar, unlike DevExpress, where setting it to true shows the bar's progress
        /// there.
        /// </summary>
        public bool ShowProgressInTaskBar { get; set; }

        public int Position { get => EditValue is int i ? i : 0; set => EditValue = value; }
        protected override object ConvertEditValue(object value)
        {
            int v;
            try { v = value == null || value is DBNull ? 0 : Convert.ToInt32(value); } catch { v = 0; }
            return Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, v));
        }
        public void PerformStep() => Position += Properties.Step;
        public void Increment(int value) => Position += value;
        public void Reset() => Position = Properties.Minimum;
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); Invalidate(); }
        protected override void ApplyProperties() { var app = Properties.Appearance; if (app.Options.UseFont) Font = app.Font; Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var p = Properties;
            g.Clear(SystemColors.Window);
            var r = Rectangle.Inflate(ClientRectangle, -2, -2);
            int range = Math.Max(1, p.Maximum - p.Minimum);
            int filled = (int)((long)r.Width * (Position - p.Minimum) / range);
            var color = p.Appearance.Options.UseForeColor ? p.Appearance.ForeColor : SystemColors.Highlight;
            using (var b = new SolidBrush(color))
            {
                if (p.ProgressViewStyle == ProgressViewStyle.Broken)
                {
                    int block = Math.Max(4, r.Height * 2 / 3);
                    for (int x = 0; x + block <= filled; x += block + 2) g.FillRectangle(b, r.Left + x, r.Top, block, r.Height);
                }
                else g.FillRectangle(b, r.Left, r.Top, filled, r.Height);
            }
            if (p.ShowTitle)
            {
                string title = p.PercentView ? (100L * (Position - p.Minimum) / range) + "%" : Position.ToString();
                TextRenderer.DrawText(g, title, Font, ClientRectangle, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            base.OnPaint(e);
        }
    }
}
