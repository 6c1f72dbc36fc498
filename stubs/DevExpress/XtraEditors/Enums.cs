// Stand-in for DevExpress.XtraEditors enumerations and event types (DevExpress WinForms), written from the callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
    public enum DropDownArrowStyle { Default, SplitButton, Show, Hide }
    public enum MessageBeepSound { None, Default, Information, Question, Warning, Error }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Undo, Redo, Delete, Minus, Plus, OK, Combo, SpinUp, SpinDown, SpinLeft, SpinRight, Search, Clear, Separator, DropDown }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum CheckStyles { Standard, Radio, Style1, Style2, Style3, Style4, Style5, Style6, Style7, Style8, Style9, Style10, Style11, Style12, Style13, Style14, Style15, Style16, UserDefined }
    public enum ProgressViewStyle { Broken, Solid }
    public enum EditValueChangedFiringMode { Default, Buffered }
    public enum PopupCloseMode { Normal, Cancel, Immediate, CloseUpKey, ButtonClick }

    /// <summary>One button of a button edit: its kind, caption, image and state.</summary>
    public class EditorButton
    {
        bool enabled = true, visible = true;
        internal event EventHandler Changed;
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public EditorButton(ButtonPredefines kind, string caption) : this(kind) { Caption = caption; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip,
            object tag, SuperToolTip superTip, bool enableImageTransparency) : this(kind, caption)
        {
            // The enableImageTransparency argument is dropped in this stub. DevExpress uses it to
            // decide whether the button image is drawn with transparency.
            Width = width; this.enabled = enabled; this.visible = visible; IsLeft = isLeft; ImageLocation = imageLocation;
            Image = image; Shortcut = shortcut; if (appearance != null) Appearance.Assign(appearance); ToolTip = toolTip; Tag = tag; SuperTip = superTip;
        }
        void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// In this stub only Enabled, Visible and Image raise Changed. Edits to Kind, Caption,
        /// Width and the other auto-properties therefore never reach the owning collection's
        /// CollectionChanged event. The DevExpress EditorButton reports changes to its other
        /// properties as well.
        /// </summary>
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = string.Empty;
        public int Width { get; set; } = -1;
        public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }
        public bool Visible { get => visible; set { visible = value; OnChanged(); } }
        public bool IsLeft { get; set; }
        public ImageLocation ImageLocation { get; set; }
        Image image;
        public Image Image { get => image; set { image = value; OnChanged(); } }
        public KeyShortcut Shortcut { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public int Index => Collection?.IndexOf(this) ?? -1;
        internal EditorButtonCollection Collection { get; set; }

        /// <summary>The text shown on the button: its caption, else a sign for its kind.</summary>
        internal string DisplayCaption
        {
            get
            {
                if (!string.IsNullOrEmpty(Caption) && Kind == ButtonPredefines.Glyph) return Caption;
                // These text signs stand in for the skin glyph images that DevExpress paints for
                // predefined button kinds.
                switch (Kind)
                {
                    case ButtonPredefines.Combo: case ButtonPredefines.Down: case ButtonPredefines.DropDown: return "▾";
                    case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "×";
                    case ButtonPredefines.Right: return "›";
                    case ButtonPredefines.Left: return "‹";
                    case ButtonPredefines.Up: return "▴";
                    case ButtonPredefines.Redo: return "↻";
                    case ButtonPredefines.Undo: return "↺";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "−";
                    case ButtonPredefines.OK: return "✓";
                    case ButtonPredefines.Search: return "⌕";
                    case ButtonPredefines.Glyph: return Image != null ? string.Empty : Caption;
                    default: return "…";
                }
            }
        }
    }

    public class EditorButtonCollection : System.Collections.ObjectModel.Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { item.Collection = this; item.Changed += ItemChanged; base.InsertItem(index, item); Raise(); }
        protected override void RemoveItem(int index) { this[index].Changed -= ItemChanged; base.RemoveItem(index); Raise(); }
        protected override void ClearItems() { foreach (var b in this) b.Changed -= ItemChanged; base.ClearItems(); Raise(); }
        protected override void SetItem(int index, EditorButton item) { item.Collection = this; item.Changed += ItemChanged; base.SetItem(index, item); Raise(); }
        void ItemChanged(object sender, EventArgs e) => Raise();
        void Raise() => CollectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value) : this(value, true) { }
        public CloseUpEventArgs(object value, bool acceptValue) : this(value, acceptValue, PopupCloseMode.Normal) { }
        public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode) { Value = value; AcceptValue = acceptValue; CloseMode = closeMode; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
        public int Index { get; }
        public CheckState State { get; }
    }
    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    public class SpinEventArgs : HandledEventArgs
    {
        public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
        public bool IsSpinUp { get; }
    }
    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    /// <summary>An item of a checked list box: a value, its description and check state.</summary>
    public class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) : this(value) { checkState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) : this(value) { Description = description; }
        public CheckedListBoxItem(object value, string description, CheckState checkState) : this(value, description) { this.checkState = checkState; }
        public CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled) : this(value, description, checkState) { Enabled = enabled; }
        public object Value { get; set; }
        public string Description { get; set; }
        CheckState checkState;
        internal event EventHandler CheckStateChanged;
        public CheckState CheckState { get => checkState; set { if (checkState == value) return; checkState = value; CheckStateChanged?.Invoke(this, EventArgs.Empty); } }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public override string ToString() => Description ?? Convert.ToString(Value);
    }

    /// <summary>Items of a combo box editor.</summary>
    public class ComboBoxItemCollection : System.Collections.CollectionBase
    {
        int updateCount;
        public event EventHandler CollectionChanged;
        public object this[int index] { get => List[index]; set => List[index] = value; }
        public int Add(object item) => List.Add(item);
        public void AddRange(object[] items) { BeginUpdate(); try { foreach (var i in items) List.Add(i); } finally { EndUpdate(); } }
        public void AddRange(System.Collections.ICollection items) { BeginUpdate(); try { foreach (var i in items) List.Add(i); } finally { EndUpdate(); } }
        public void Insert(int index, object item) => List.Insert(index, item);
        public void Remove(object item) => List.Remove(item);
        public bool Contains(object item) => List.Contains(item);
        public int IndexOf(object item) => List.IndexOf(item);
        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; Raise(); } }
        void Raise() { if (updateCount == 0) CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnInsertComplete(int index, object value) => Raise();
        protected override void OnRemoveComplete(int index, object value) => Raise();
        protected override void OnClearComplete() => Raise();
        protected override void OnSetComplete(int index, object oldValue, object newValue) => Raise();
    }

    /// <summary>The edit mask of a text editor (kept; numeric masks are enforced by SpinEdit).</summary>
    public class MaskProperties
    {
        public string EditMask { get; set; } = string.Empty;
        public bool UseMaskAsDisplayFormat { get; set; }
    }
}
