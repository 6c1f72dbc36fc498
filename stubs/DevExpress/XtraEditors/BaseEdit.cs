// Stand-in for DevExpress.XtraEditors.BaseEdit (DevExpress WinForms), written from the callers:
// an editor is a bordered WinForms control hosting one plain WinForms input control; its value is
// EditValue, its settings and events live in its repository item (Properties).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BaseEdit : BaseControl
    {
        RepositoryItem properties;
        object editValue, oldEditValue;
        IStyleController styleController;
        Control inner;
        int updatingInner;

        public BaseEdit()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Selectable, false);
            BackColor = SystemColors.Window;
            var item = CreateRepositoryItem();
            item.OwnerEdit = this;
            SetProperties(item);
        }

        /// <summary>The repository item of this editor's kind, found by <see cref="EditorTypeName"/>.</summary>
        protected virtual RepositoryItem CreateRepositoryItem()
        {
            var info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            return info != null ? info.CreateRepositoryItem() : new RepositoryItem();
        }

        public virtual string EditorTypeName => "BaseEdit";
        protected override Size DefaultSize => new Size(100, 20);

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItem Properties => properties;

        void SetProperties(RepositoryItem item)
        {
            if (item == null || item == properties) return;
            if (properties != null) properties.PropertiesChanged -= Properties_Changed;
            properties = item;
            properties.PropertiesChanged += Properties_Changed;
            OnPropertiesChanged();
        }
        void Properties_Changed(object sender, EventArgs e) => OnPropertiesChanged();

        public IStyleController StyleController
        {
            get => styleController;
            set
            {
                if (styleController != null) styleController.PropertiesChanged -= Properties_Changed;
                styleController = value;
                if (styleController != null) styleController.PropertiesChanged += Properties_Changed;
                OnPropertiesChanged();
            }
        }

        // ---- events kept by the repository item, raised with the editor as sender ----
        public event EventHandler EditValueChanged { add => properties.EditValueChanged += value; remove => properties.EditValueChanged -= value; }
        public event ChangingEventHandler EditValueChanging { add => properties.EditValueChanging += value; remove => properties.EditValueChanging -= value; }
        public event CustomDisplayTextEventHandler CustomDisplayText { add => properties.CustomDisplayText += value; remove => properties.CustomDisplayText -= value; }

        // ---- value ----
        [Bindable(true)]
        public virtual object EditValue { get => editValue; set => SetEditValue(value, false); }
        public object OldEditValue => oldEditValue;
        public bool IsModified { get; set; }
        public bool ReadOnly { get => properties.ReadOnly; set => properties.ReadOnly = value; }
        public bool EnterMoveNextControl { get; set; }
        public bool UseOptimizedRendering { get; set; }
        public bool IsEditorActive => ContainsFocus;
        public new bool Focused => ContainsFocus;
        public bool InplaceType { get; set; }
        string errorText = string.Empty;
        /// <summary>
        /// The error is shown by a single WinForms ErrorProvider shared by all editors, which puts
        /// a non-blinking icon beside the control, whereas the suite draws its error icon inside
        /// the editor.
        /// </summary>
        public string ErrorText { get => errorText; set { errorText = value ?? string.Empty; ErrorIcon.SetError(this, errorText); } }
        static ErrorProvider errorIcon;
        static ErrorProvider ErrorIcon => errorIcon ?? (errorIcon = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink });

        /// <summary>Turns a value into the type this editor keeps (e.g. decimal for a spin edit).</summary>
        protected virtual object ConvertEditValue(object value) => value;

        /// <summary>
        /// Sets the value: EditValueChanging may cancel it, EditValueChanged follows. The hosted
        /// control shows the new value unless the value came from its own text.
        /// </summary>
        protected internal void SetEditValue(object value, bool byUser, bool fromInner = false)
        {
            value = ConvertEditValue(value);
            if (Equals(value, editValue) && (value == null || value.GetType() == editValue?.GetType())) { if (!byUser) UpdateInnerFromValue(); return; }
            var args = new ChangingEventArgs(editValue, value);
            if (!properties.RaiseEditValueChanging(this, args)) { UpdateInnerFromValue(); return; }
            oldEditValue = editValue;
            editValue = args.NewValue;
            if (byUser) IsModified = true;
            if (!fromInner || !Equals(args.NewValue, value)) UpdateInnerFromValue();
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanged()
        {
            properties.RaiseEditValueChanged(this);
            base.OnTextChanged(EventArgs.Empty);
        }

        /// <summary>The text shown for the current value (display format, then CustomDisplayText).</summary>
        public virtual string DisplayText => properties.GetDisplayText(editValue);

        public override string Text
        {
            get => inner != null ? InnerText : DisplayText;
            set => EditValue = value;
        }
        protected virtual string InnerText => inner.Text;

        public virtual bool DoValidate() { var e = new CancelEventArgs(); OnValidating(e); if (e.Cancel) return false; OnValidated(EventArgs.Empty); return true; }
        public virtual void SelectAll() { }
        public virtual void Reset() { EditValue = null; IsModified = false; }
        /// <summary>
        /// Does nothing here, unlike the suite, where SendKey passes the key to the editor as if it
        /// had been pressed.
        /// </summary>
        public void SendKey(Keys key) { }

        // ---- the hosted control ----
        /// <summary>The plain WinForms control that does the editing.</summary>
        protected Control InnerControl => inner;

        protected void SetInnerControl(Control control)
        {
            inner = control;
            control.KeyDown += (s, e) => { OnKeyDown(e); if (!e.Handled && e.KeyCode == Keys.Enter && EnterMoveNextControl) { Parent?.SelectNextControl(this, true, true, true, true); e.Handled = true; } };
            control.KeyUp += (s, e) => OnKeyUp(e);
            control.KeyPress += (s, e) => OnKeyPress(e);
            control.Click += (s, e) => OnClick(e);
            control.DoubleClick += (s, e) => OnDoubleClick(e);
            control.MouseDown += (s, e) => OnMouseDown(Translate(e));
            control.MouseUp += (s, e) => OnMouseUp(Translate(e));
            control.MouseMove += (s, e) => OnMouseMove(Translate(e));
            control.MouseEnter += (s, e) => OnMouseEnter(e);
            control.MouseLeave += (s, e) => { if (!ClientRectangle.Contains(PointToClient(Cursor.Position))) OnMouseLeave(e); };
            control.GotFocus += (s, e) => { properties.RaiseEnter(this); UpdateInnerFromValue(); };
            control.LostFocus += (s, e) => { properties.RaiseLeave(this); UpdateInnerFromValue(); };
            Controls.Add(control);
            ApplyProperties();
            UpdateInnerFromValue();
        }
        MouseEventArgs Translate(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + inner.Left, e.Y + inner.Top, e.Delta);

        protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); properties.RaiseKeyDown(this, e); }
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); properties.RaiseKeyUp(this, e); }
        protected override void OnKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); properties.RaiseKeyPress(this, e); }
        protected override void OnClick(EventArgs e) { base.OnClick(e); properties.RaiseClick(this); }
        protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); properties.RaiseDoubleClick(this); }

        /// <summary>True while the hosted control is being filled from the value (its change events are then not the user's).</summary>
        protected bool IsUpdatingInner => updatingInner > 0;

        protected void UpdateInnerFromValue()
        {
            if (inner == null) return;
            updatingInner++;
            try { UpdateInner(); } finally { updatingInner--; }
        }
        /// <summary>Shows the value in the hosted control.</summary>
        protected virtual void UpdateInner() { }

        /// <summary>Passes the settings to the hosted control.</summary>
        protected virtual void ApplyProperties()
        {
            if (inner == null) return;
            var app = properties.Appearance;
            Font font = app.Options.UseFont ? app.Font : styleController != null && styleController.Appearance.Options.UseFont ? styleController.Appearance.Font : null;
            if (font != null) Font = font; else ResetFont();
            if (!Enabled && properties.AppearanceDisabled.Options.UseForeColor) inner.ForeColor = properties.AppearanceDisabled.ForeColor;
            else inner.ForeColor = app.Options.UseForeColor ? app.ForeColor : SystemColors.WindowText;
            var back = !Enabled && properties.AppearanceDisabled.Options.UseBackColor ? properties.AppearanceDisabled.BackColor
                : app.Options.UseBackColor ? app.BackColor : SystemColors.Window;
            if (back.A == 255) { BackColor = back; inner.BackColor = back; }
        }

        protected virtual void OnPropertiesChanged()
        {
            ApplyProperties();
            UpdateInnerFromValue();
            PerformLayout();
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); ApplyProperties(); }
        protected override void OnTabStopChanged(EventArgs e) { base.OnTabStopChanged(e); if (inner != null) inner.TabStop = TabStop; }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); PerformLayout(); }
        protected bool HasBorder
        {
            get
            {
                var bs = properties.BorderStyle == BorderStyles.Default && styleController != null ? styleController.BorderStyle : properties.BorderStyle;
                return bs != BorderStyles.NoBorder;
            }
        }
        protected int BorderWidth => HasBorder ? 1 : 0;
        public int PreferredHeight => (inner?.PreferredSize.Height ?? Font.Height) + 2 * BorderWidth + 4;
        public override Size GetPreferredSize(Size proposedSize) => new Size(Math.Max(Width, 20), PreferredHeight);

        /// <summary>The area of the hosted control (inside the border, beside the buttons).</summary>
        protected virtual Rectangle EditArea => Rectangle.Inflate(ClientRectangle, -BorderWidth - 2, -BorderWidth - 1);

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (inner == null) return;
            var r = EditArea;
            int h = InnerFillsHeight ? r.Height : Math.Min(r.Height, inner.PreferredSize.Height);
            inner.SetBounds(r.X, r.Y + (r.Height - h) / 2, Math.Max(0, r.Width), Math.Max(0, h));
        }
        protected virtual bool InnerFillsHeight => false;

        /// <summary>
        /// The border is a one-pixel rectangle, highlighted while focused and drawn the same under
        /// any look and feel, whereas the suite paints editor borders through its skins.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (HasBorder)
                using (var p = new Pen(Focused ? SystemColors.Highlight : SystemColors.ControlDark))
                    e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }

        /// <summary>Focuses the hosted control (the editor itself takes no focus).</summary>
        public new bool Focus() => inner != null && inner.CanFocus ? inner.Focus() : base.Focus();
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (inner != null && inner.CanFocus) inner.Focus(); }
        protected override void Select(bool directed, bool forward) { if (inner != null) inner.Select(); else base.Select(directed, forward); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); Invalidate(); }
    }
}
