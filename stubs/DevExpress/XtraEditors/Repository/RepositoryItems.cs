// Stand-in for DevExpress.XtraEditors.Repository (DevExpress WinForms), written from the callers:
// the settings and events of an editor kind, shared by a standalone editor and grid cells.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    public enum CalendarSelectionMode { Single, Multiple }

    /// <summary>Settings and events of one editor kind.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        int updateCount;
        bool readOnly, autoHeight = true;
        BorderStyles borderStyle;
        public RepositoryItem()
        {
            Appearance.Changed += (s, e) => OnPropertiesChanged();
            AppearanceDisabled.Changed += (s, e) => OnPropertiesChanged();
            DisplayFormat = new FormatInfo();
            EditFormat = new FormatInfo();
        }

        /// <summary>Raised when a setting changes, so the owning editor refreshes.</summary>
        public event EventHandler PropertiesChanged;
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event EventHandler Enter;
        public event EventHandler Leave;

        protected void OnPropertiesChanged() { if (updateCount == 0) PropertiesChanged?.Invoke(this, EventArgs.Empty); }
        protected void Set<T>(ref T field, T value) { field = value; OnPropertiesChanged(); }

        public virtual string EditorTypeName => string.Empty;
        public string Name { get; set; }
        public object Tag { get; set; }
        /// <summary>The editor this item belongs to (null for grid repository items).</summary>
        public BaseEdit OwnerEdit { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; }
        public FormatInfo EditFormat { get; }
        public bool ReadOnly { get => readOnly; set => Set(ref readOnly, value); }
        public bool AutoHeight { get => autoHeight; set => Set(ref autoHeight, value); }
        public BorderStyles BorderStyle { get => borderStyle; set => Set(ref borderStyle, value); }
        public DefaultBoolean AllowHtmlDraw { get; set; }
        public bool AllowFocused { get; set; } = true;
        public string NullText { get; set; } = string.Empty;
        public AccessibleRole AccessibleRole { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public int EditValueChangedDelay { get; set; }
        /// <summary>
        /// Here IsLoading is also true inside any BeginUpdate/EndUpdate span, Assign included. In
        /// DevExpress it marks only the BeginInit/EndInit initialization span.
        /// </summary>
        public bool IsLoading => updateCount > 0;

        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) OnPropertiesChanged(); }
        public void CancelUpdate() { if (updateCount > 0) updateCount--; }
        void ISupportInitialize.BeginInit() { BeginUpdate(); OnBeginInit(); }
        void ISupportInitialize.EndInit() { OnEndInit(); EndUpdate(); }
        protected virtual void OnBeginInit() { }
        protected virtual void OnEndInit() { }

        /// <summary>Copies the settings (not the events) of another item of this kind.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null) return;
            // Only the settings copied below carry over. AppearanceFocused, AppearanceReadOnly,
            // EditFormat, AccessibleRole and the EditValueChanged firing settings keep this item's
            // own values in this stub, while DevExpress's Assign copies the source item's full
            // settings.
            BeginUpdate();
            try
            {
                Appearance.Assign(item.Appearance); AppearanceDisabled.Assign(item.AppearanceDisabled);
                DisplayFormat.FormatType = item.DisplayFormat.FormatType; DisplayFormat.FormatString = item.DisplayFormat.FormatString;
                readOnly = item.readOnly; autoHeight = item.autoHeight; borderStyle = item.borderStyle;
                AllowHtmlDraw = item.AllowHtmlDraw; NullText = item.NullText; AllowFocused = item.AllowFocused;
            }
            finally { EndUpdate(); }
        }

        /// <summary>The text shown for a value: the display format, then CustomDisplayText.</summary>
        public virtual string GetDisplayText(object editValue) => GetDisplayText(DisplayFormat, editValue);
        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            string text = (editValue == null || editValue is DBNull) ? NullText : (format ?? DisplayFormat).GetDisplayText(editValue);
            return RaiseCustomDisplayText(editValue, text);
        }
        internal string RaiseCustomDisplayText(object value, string text)
        {
            if (CustomDisplayText == null) return text;
            var e = new CustomDisplayTextEventArgs(value, text);
            CustomDisplayText(OwnerEdit ?? (object)this, e);
            return e.DisplayText;
        }

        internal void RaiseEditValueChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
        internal bool RaiseEditValueChanging(object sender, ChangingEventArgs e) { EditValueChanging?.Invoke(sender, e); return !e.Cancel; }
        internal void RaiseClick(object sender) => Click?.Invoke(sender, EventArgs.Empty);
        internal void RaiseDoubleClick(object sender) => DoubleClick?.Invoke(sender, EventArgs.Empty);
        internal void RaiseKeyDown(object sender, KeyEventArgs e) => KeyDown?.Invoke(sender, e);
        internal void RaiseKeyUp(object sender, KeyEventArgs e) => KeyUp?.Invoke(sender, e);
        internal void RaiseKeyPress(object sender, KeyPressEventArgs e) => KeyPress?.Invoke(sender, e);
        internal void RaiseEnter(object sender) => Enter?.Invoke(sender, EventArgs.Empty);
        internal void RaiseLeave(object sender) => Leave?.Invoke(sender, EventArgs.Empty);
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        char passwordChar; int maxLength; string nullValuePrompt = string.Empty; bool nullValuePromptShowForEmptyValue;
        CharacterCasing casing;
        public override string EditorTypeName => "TextEdit";
        public char PasswordChar { get => passwordChar; set => Set(ref passwordChar, value); }
        public bool UseSystemPasswordChar { get; set; }
        public int MaxLength { get => maxLength; set => Set(ref maxLength, value); }
        public string NullValuePrompt { get => nullValuePrompt; set => Set(ref nullValuePrompt, value ?? string.Empty); }
        public bool NullValuePromptShowForEmptyValue { get => nullValuePromptShowForEmptyValue; set => Set(ref nullValuePromptShowForEmptyValue, value); }
        public CharacterCasing CharacterCasing { get => casing; set => Set(ref casing, value); }
        public MaskProperties Mask { get; } = new MaskProperties();
        public bool AllowNullInput { get; set; } = true;
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            // CharacterCasing, UseSystemPasswordChar, AllowNullInput and Mask are not copied in
            // this stub, unlike DevExpress, which copies them with the other text settings.
            if (item is RepositoryItemTextEdit t) { passwordChar = t.passwordChar; maxLength = t.maxLength; nullValuePrompt = t.nullValuePrompt; nullValuePromptShowForEmptyValue = t.nullValuePromptShowForEmptyValue; }
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        ScrollBars scrollBars = ScrollBars.Vertical; bool acceptsReturn = true, wordWrap = true;
        public override string EditorTypeName => "MemoEdit";
        public ScrollBars ScrollBars { get => scrollBars; set => Set(ref scrollBars, value); }
        public bool AcceptsReturn { get => acceptsReturn; set => Set(ref acceptsReturn, value); }
        public bool AcceptsTab { get; set; }
        public bool WordWrap { get => wordWrap; set => Set(ref wordWrap, value); }
        public int LinesCount { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles textEditStyle;
        EditorButton defaultButton;
        public RepositoryItemButtonEdit()
        {
            Buttons = new EditorButtonCollection();
            Buttons.CollectionChanged += (s, e) => OnPropertiesChanged();
            Buttons.Add(defaultButton = new EditorButton());
        }
        /// <summary>Designer code lists every button between BeginInit and EndInit, the default one included.</summary>
        protected override void OnBeginInit() { if (Buttons.Count == 1 && Buttons[0] == defaultButton) Buttons.Clear(); }
        protected override void OnEndInit() { if (Buttons.Count == 0) Buttons.Add(defaultButton); }
        public override string EditorTypeName => "ButtonEdit";
        public EditorButtonCollection Buttons { get; }
        public TextEditStyles TextEditStyle { get => textEditStyle; set => Set(ref textEditStyle, value); }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        internal void RaiseButtonClick(object sender, EditorButton button)
        {
            // Here both events fire together on a completed click, ButtonPressed first. DevExpress
            // raises ButtonPressed when the button is pushed down and ButtonClick only after the
            // click completes.
            var e = new ButtonPressedEventArgs(button);
            ButtonPressed?.Invoke(sender, e);
            ButtonClick?.Invoke(sender, e);
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemButtonEdit b)
            {
                textEditStyle = b.textEditStyle;
                Buttons.Clear();
                foreach (var button in b.Buttons)
                    Buttons.Add(new EditorButton(button.Kind, button.Caption, button.Width, button.Enabled, button.Visible, button.IsLeft,
                        button.ImageLocation, button.Image, button.Shortcut, button.Appearance, button.ToolTip, button.Tag, button.SuperTip, false));
            }
        }
    }

    /// <summary>A button edit with a drop-down part.</summary>
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public RepositoryItemPopupBase() { Buttons[0].Kind = ButtonPredefines.Combo; }
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();
        public Size PopupFormSize { get; set; }
        public Size PopupFormMinSize { get; set; }
        public bool ShowPopupCloseButton { get; set; } = true;
        public event CloseUpEventHandler CloseUp;
        public event CancelEventHandler QueryPopUp;
        public event EventHandler Popup;
        internal void RaiseCloseUp(object sender, CloseUpEventArgs e) => CloseUp?.Invoke(sender, e);
        internal void RaiseQueryPopUp(object sender, CancelEventArgs e) => QueryPopUp?.Invoke(sender, e);
        internal void RaisePopup(object sender) => Popup?.Invoke(sender, EventArgs.Empty);
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        bool sorted;
        public RepositoryItemComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "ComboBoxEdit";
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool Sorted { get => sorted; set => Set(ref sorted, value); }
        public int DropDownRows { get; set; } = 7;
        public bool CycleOnDblClick { get; set; } = true;
        public bool ImmediatePopup { get; set; }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        internal void RaiseSelectedIndexChanged(object sender)
        {
            SelectedIndexChanged?.Invoke(sender, EventArgs.Empty);
            SelectedValueChanged?.Invoke(sender, EventArgs.Empty);
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemComboBox c) { Items.Clear(); foreach (var i in c.Items) Items.Add(i); sorted = c.sorted; }
        }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        PopupContainerControl popupControl;
        public override string EditorTypeName => "PopupContainerEdit";
        public PopupContainerControl PopupControl { get => popupControl; set => Set(ref popupControl, value); }
        public bool CloseOnOuterMouseClick { get; set; } = true;
        public bool ShowPopupShadow { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        DateTime minValue = DateTime.MinValue, maxValue = DateTime.MinValue;
        public RepositoryItemDateEdit()
        {
            DisplayFormat.FormatType = FormatType.DateTime; DisplayFormat.FormatString = "d";
            EditFormat.FormatType = FormatType.DateTime; EditFormat.FormatString = "d";
        }
        public override string EditorTypeName => "DateEdit";
        public DateTime MinValue { get => minValue; set => Set(ref minValue, value); }
        public DateTime MaxValue { get => maxValue; set => Set(ref maxValue, value); }
        public DateTime NullDate { get; set; } = DateTime.MinValue;
        public bool ShowClear { get; set; } = true;
        public bool ShowToday { get; set; } = true;
        public CalendarSelectionMode SelectionMode { get; set; }
        /// <summary>The time part editors (kept for the designer; the time is edited in the date box).</summary>
        public RepositoryItemTimeEdit VistaTimeProperties { get; } = new RepositoryItemTimeEdit();
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
        public DefaultBoolean VistaDisplayMode { get; set; }
        public DefaultBoolean VistaEditTime { get; set; }
        public event EventHandler DateTimeChanged;
        internal void RaiseDateTimeChanged(object sender) => DateTimeChanged?.Invoke(sender, EventArgs.Empty);
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public override string EditorTypeName => "TimeEdit";
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal minValue, maxValue, increment = 1; bool isFloatValue = true;
        public RepositoryItemSpinEdit() { Buttons[0].Kind = ButtonPredefines.SpinUp; }
        public override string EditorTypeName => "SpinEdit";
        public decimal MinValue { get => minValue; set => Set(ref minValue, value); }
        public decimal MaxValue { get => maxValue; set => Set(ref maxValue, value); }
        public decimal Increment { get => increment; set => Set(ref increment, value); }
        public bool IsFloatValue { get => isFloatValue; set => Set(ref isFloatValue, value); }
        public event SpinEventHandler Spin;
        internal bool RaiseSpin(object sender, bool up) { var e = new SpinEventArgs(up); Spin?.Invoke(sender, e); return e.Handled; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = string.Empty; CheckStyles checkStyle; int radioGroupIndex = -1; bool allowGrayed;
        Image pictureChecked, pictureUnchecked; HorzAlignment glyphAlignment;
        public override string EditorTypeName => "CheckEdit";
        public string Caption { get => caption; set => Set(ref caption, value ?? string.Empty); }
        public CheckStyles CheckStyle { get => checkStyle; set => Set(ref checkStyle, value); }
        public int RadioGroupIndex { get => radioGroupIndex; set => Set(ref radioGroupIndex, value); }
        public bool AllowGrayed { get => allowGrayed; set => Set(ref allowGrayed, value); }
        public Image PictureChecked { get => pictureChecked; set => Set(ref pictureChecked, value); }
        public Image PictureUnchecked { get => pictureUnchecked; set => Set(ref pictureUnchecked, value); }
        public HorzAlignment GlyphAlignment { get => glyphAlignment; set => Set(ref glyphAlignment, value); }
        public bool AllowHtmlString { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public event EventHandler CheckedChanged;
        internal void RaiseCheckedChanged(object sender) => CheckedChanged?.Invoke(sender, EventArgs.Empty);

        /// <summary>The check state a value stands for.</summary>
        public CheckState GetStateByValue(object value)
        {
            if (Equals(value, ValueChecked) || (value is bool b && b && ValueChecked is bool)) return CheckState.Checked;
            if (AllowGrayed && Equals(value, ValueGrayed)) return CheckState.Indeterminate;
            return CheckState.Unchecked;
        }
        public object GetValueByState(CheckState state) => state == CheckState.Checked ? ValueChecked : state == CheckState.Indeterminate ? ValueGrayed : ValueUnchecked;
        /// <summary>
        /// The format argument is ignored, and only the Checked state reads "Checked". With
        /// AllowGrayed set and a value equal to ValueGrayed, the text is still "Unchecked" here,
        /// whereas DevExpress gives the grayed state its own text.
        /// </summary>
        public override string GetDisplayText(FormatInfo format, object editValue) => RaiseCustomDisplayText(editValue, GetStateByValue(editValue) == CheckState.Checked ? "Checked" : "Unchecked");
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            // AllowGrayed, ValueGrayed, RadioGroupIndex, GlyphAlignment and AllowHtmlString are
            // not copied here, while DevExpress copies them with the other check settings.
            if (item is RepositoryItemCheckEdit c) { caption = c.caption; checkStyle = c.checkStyle; pictureChecked = c.pictureChecked; pictureUnchecked = c.pictureUnchecked; ValueChecked = c.ValueChecked; ValueUnchecked = c.ValueUnchecked; }
        }
    }

    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        PictureSizeMode sizeMode;
        public override string EditorTypeName => "PictureEdit";
        public PictureSizeMode SizeMode { get => sizeMode; set => Set(ref sizeMode, value); }
        public DefaultBoolean ShowMenu { get; set; }
        public bool ShowZoomSubMenu { get; set; }
        public HorzAlignment PictureAlignment { get; set; }
        public override string GetDisplayText(FormatInfo format, object editValue) => RaiseCustomDisplayText(editValue, string.Empty);
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        int minimum, maximum = 100, step = 10; bool showTitle; ProgressViewStyle viewStyle;
        public override string EditorTypeName => "ProgressBarControl";
        public int Minimum { get => minimum; set => Set(ref minimum, value); }
        public int Maximum { get => maximum; set => Set(ref maximum, value); }
        public int Step { get => step; set => Set(ref step, value); }
        public bool ShowTitle { get => showTitle; set => Set(ref showTitle, value); }
        public ProgressViewStyle ProgressViewStyle { get => viewStyle; set => Set(ref viewStyle, value); }
        public bool PercentView { get; set; } = true;
    }

    /// <summary>Repository items kept by a grid or a persistent repository.</summary>
    public class RepositoryItemCollection : CollectionBase
    {
        public RepositoryItem this[int index] => (RepositoryItem)List[index];
        public int Add(RepositoryItem item) => List.Add(item);
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) List.Add(i); }
        public bool Contains(RepositoryItem item) => List.Contains(item);
        public void Remove(RepositoryItem item) => List.Remove(item);
    }
}
