// Stand-in for DevExpress.XtraEditors text editors (DevExpress WinForms), written from the callers:
// TextEdit/MemoEdit over a WinForms TextBox, ButtonEdit adding its editor buttons beside it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : BaseEdit
    {
        readonly TextBox box;
        bool showingPrompt;

        public TextEdit()
        {
            box = CreateTextBox();
            box.BorderStyle = System.Windows.Forms.BorderStyle.None;
            box.TextChanged += Box_TextChanged;
            SetInnerControl(box);
        }

        protected virtual TextBox CreateTextBox() => new TextBox();
        protected TextBox TextBox => box;
        public override string EditorTypeName => "TextEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        public int SelectionStart { get => box.SelectionStart; set => box.SelectionStart = value; }
        public int SelectionLength { get => box.SelectionLength; set => box.SelectionLength = value; }
        public string SelectedText { get => box.SelectedText; set => box.SelectedText = value; }
        public override void SelectAll() => box.SelectAll();
        public void DeselectAll() => box.DeselectAll();
        public void ScrollToCaret() => box.ScrollToCaret();

        protected override string InnerText => showingPrompt ? string.Empty : box.Text;

        void Box_TextChanged(object sender, EventArgs e)
        {
            if (IsUpdatingInner || showingPrompt) return;
            OnTextEdited(box.Text);
        }
        /// <summary>The user changed the text: it becomes the value.</summary>
        protected virtual void OnTextEdited(string text) => SetEditValue(text, true, true);

        /// <summary>The text shown while editing (the value in its edit format).</summary>
        protected virtual string EditText
        {
            get
            {
                var v = EditValue;
                if (v == null || v is DBNull) return string.Empty;
                if (v is string s) return s;
                return Properties.EditFormat.FormatType != FormatType.None ? Properties.EditFormat.GetDisplayText(v) : Convert.ToString(v);
            }
        }

        protected bool IsNullValue => EditValue == null || EditValue is DBNull || (Properties is RepositoryItemTextEdit t && t.NullValuePromptShowForEmptyValue && string.Empty.Equals(EditValue));

        protected override void UpdateInner()
        {
            bool focused = box.Focused;
            var props = Properties;
            showingPrompt = !focused && IsNullValue && !string.IsNullOrEmpty(props.NullValuePrompt);
            string text;
            if (showingPrompt) text = props.NullValuePrompt;
            else if (focused && TextEditable) text = EditText;
            else text = EditValue == null || EditValue is DBNull ? (IsNullValue && !(EditValue is string) ? props.NullText : string.Empty) : DisplayText;
            if (box.Text != text)
            {
                box.Text = text;
                if (focused) box.SelectionStart = box.TextLength;
            }
            ApplyTextBoxStyle();
        }
        protected virtual bool TextEditable => true;

        void ApplyTextBoxStyle()
        {
            var props = Properties;
            box.PasswordChar = showingPrompt ? '\0' : props.PasswordChar;
            box.UseSystemPasswordChar = !showingPrompt && props.UseSystemPasswordChar;
            if (showingPrompt) box.ForeColor = SystemColors.GrayText;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (box == null) return;
            var props = Properties;
            box.ReadOnly = props.ReadOnly || !TextEditable;
            // A MaxLength of 0 caps the text at 32767 characters in this stub, while DevExpress
            // treats 0 as no length limit.
            box.MaxLength = props.MaxLength > 0 ? props.MaxLength : 32767;
            box.CharacterCasing = props.CharacterCasing;
            var h = props.Appearance.TextOptions.HAlignment;
            box.TextAlign = h == HorzAlignment.Center ? HorizontalAlignment.Center : h == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            if (box.ReadOnly) box.BackColor = BackColor;
            ApplyTextBoxStyle();
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            TextBox.Multiline = true;
            TextBox.AcceptsReturn = true;
            Size = new Size(100, 96);
            ApplyProperties();
        }
        public override string EditorTypeName => "MemoEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
        public string[] Lines { get => TextBox.Lines; set => EditValue = string.Join(Environment.NewLine, value ?? new string[0]); }
        protected override bool InnerFillsHeight => true;
        protected override Rectangle EditArea => Rectangle.Inflate(ClientRectangle, -BorderWidth - 1, -BorderWidth - 1);
        public override Size GetPreferredSize(Size proposedSize) => Size;

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (TextBox == null || !(base.Properties is RepositoryItemMemoEdit props)) return;
            TextBox.ScrollBars = props.ScrollBars;
            TextBox.AcceptsReturn = props.AcceptsReturn;
            TextBox.AcceptsTab = props.AcceptsTab;
            TextBox.WordWrap = props.WordWrap;
        }
    }

    /// <summary>A text editor with buttons (EditorButton) beside the text.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly List<EditorButtonControl> buttonControls = new List<EditorButtonControl>();

        public ButtonEdit() { RebuildButtons(); }
        public override string EditorTypeName => "ButtonEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public event ButtonPressedEventHandler ButtonClick { add => Properties.ButtonClick += value; remove => Properties.ButtonClick -= value; }
        public event ButtonPressedEventHandler ButtonPressed { add => Properties.ButtonPressed += value; remove => Properties.ButtonPressed -= value; }

        protected override bool TextEditable => Properties.TextEditStyle == TextEditStyles.Standard;

        /// <summary>A button was clicked: ButtonPressed and ButtonClick are raised.</summary>
        protected virtual void OnButtonClick(EditorButton button) => Properties.RaiseButtonClick(this, button);
        public void PerformClick(EditorButton button) { if (button != null) OnButtonClick(button); }

        protected override void OnPropertiesChanged()
        {
            RebuildButtons();
            base.OnPropertiesChanged();
        }

        void RebuildButtons()
        {
            if (TextBox == null) return;
            var buttons = base.Properties is RepositoryItemButtonEdit p ? p.Buttons : null;
            var wanted = new List<EditorButton>();
            if (buttons != null) foreach (var b in buttons) if (b.Visible) wanted.Add(b);
            bool same = wanted.Count == buttonControls.Count;
            for (int i = 0; same && i < wanted.Count; i++) same = buttonControls[i].Button == wanted[i];
            if (!same)
            {
                foreach (var c in buttonControls) { Controls.Remove(c); c.Dispose(); }
                buttonControls.Clear();
                foreach (var b in wanted)
                {
                    var c = new EditorButtonControl(b);
                    c.Click += (s, e) => { if (!Properties.ReadOnly || b.Kind != ButtonPredefines.Combo) OnButtonClick(((EditorButtonControl)s).Button); };
                    buttonControls.Add(c);
                    Controls.Add(c);
                }
            }
            foreach (var c in buttonControls) { c.Enabled = c.Button.Enabled; c.Invalidate(); }
            TextBox.Visible = Properties.TextEditStyle != TextEditStyles.HideTextEditor;
            PerformLayout();
        }

        int ButtonWidth(EditorButtonControl c)
        {
            if (c.Button.Width > 0) return c.Button.Width;
            if (c.Button.Image != null) return Math.Max(18, c.Button.Image.Width + 6);
            var caption = c.Button.DisplayCaption;
            return caption.Length > 1 ? TextRenderer.MeasureText(caption, Font).Width + 8 : 18;
        }

        protected override Rectangle EditArea
        {
            get
            {
                var r = base.EditArea;
                int right = 0, left = 0;
                foreach (var c in buttonControls) if (c.Button.IsLeft) left += ButtonWidth(c); else right += ButtonWidth(c);
                return Rectangle.FromLTRB(r.Left + left, r.Top, r.Right - right, r.Bottom);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int b = BorderWidth;
            int x = Width - b, lx = b;
            foreach (var c in buttonControls)
            {
                int w = ButtonWidth(c);
                if (c.Button.IsLeft) { c.SetBounds(lx, b, w, Height - 2 * b); lx += w; }
                else { x -= w; c.SetBounds(x, b, w, Height - 2 * b); }
            }
        }

        /// <summary>One editor button drawn as a flat push button.</summary>
        internal class EditorButtonControl : Control
        {
            bool hot, pressed;
            public EditorButtonControl(EditorButton button)
            {
                Button = button;
                SetStyle(ControlStyles.Selectable, false);
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                Cursor = Cursors.Default;
                if (!string.IsNullOrEmpty(button.ToolTip)) ToolTipController.DefaultController.SetToolTip(this, button.ToolTip);
                if (button.SuperTip != null) ToolTipController.DefaultController.SetSuperTip(this, button.SuperTip);
            }
            public EditorButton Button { get; }
            protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
            protected override void OnMouseLeave(EventArgs e) { hot = pressed = false; Invalidate(); base.OnMouseLeave(e); }
            protected override void OnMouseDown(MouseEventArgs e) { pressed = true; Invalidate(); base.OnMouseDown(e); }
            protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                var back = pressed ? SystemColors.ControlDark : hot ? SystemColors.ControlLight : SystemColors.Control;
                using (var br = new SolidBrush(back)) g.FillRectangle(br, ClientRectangle);
                using (var p = new Pen(SystemColors.ControlDark)) g.DrawLine(p, 0, 0, 0, Height);
                if (Button.Image != null)
                {
                    var img = Button.Image;
                    var r = new Rectangle((Width - img.Width) / 2, (Height - img.Height) / 2, img.Width, img.Height);
                    if (Enabled) g.DrawImage(img, r); else ControlPaint.DrawImageDisabled(g, img, r.X, r.Y, back);
                }
                else
                {
                    var font = Button.Appearance.Options.UseFont ? Button.Appearance.Font : Font;
                    TextRenderer.DrawText(g, Button.DisplayCaption, font, ClientRectangle, Enabled ? SystemColors.ControlText : SystemColors.GrayText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
                }
            }
        }
    }
}
