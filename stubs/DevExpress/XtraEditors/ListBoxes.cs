// Stand-in for DevExpress.XtraEditors list boxes (DevExpress WinForms), written from the callers:
// a self-drawn list whose view info lays out one ItemInfo per visible item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        public ListBoxDrawItemEventArgs(Graphics graphics, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
        { Graphics = graphics; Appearance = appearance; Bounds = bounds; Item = item; Index = index; State = state; }
        public Graphics Graphics { get; }
        public AppearanceObject Appearance { get; }
        public Rectangle Bounds { get; }
        public object Item { get; }
        public int Index { get; }
        public DrawItemState State { get; }
        public bool Handled { get; set; }
    }
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>A self-drawn list of items with one selected item and a vertical scroll bar.</summary>
    public abstract class BaseListBoxControl : BaseStyleControl
    {
        readonly VScrollBar scroll = new VScrollBar { Visible = false };
        int selectedIndex = -1, topIndex, hotIndex = -1;

        protected BaseListBoxControl()
        {
            SetStyle(ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            Size = new Size(120, 95);
            scroll.ValueChanged += (s, e) => { topIndex = scroll.Value; Invalidate(); };
            Controls.Add(scroll);
        }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        public event ListBoxDrawItemEventHandler DrawItem;

        public abstract int ItemCount { get; }
        public abstract object GetItem(int index);
        /// <summary>The value an item stands for (what DrawItem hands out).</summary>
        public virtual object GetItemValue(int index) => GetItem(index);
        public virtual string GetItemText(int index) => Convert.ToString(GetItemValue(index));

        /// <summary>
        /// The item height is read-only here and always equals the font height plus 4. In
        /// DevExpress list boxes, ItemHeight can be set.
        /// </summary>
        public int ItemHeight => Font.Height + 4;
        public int TopIndex { get => topIndex; set { topIndex = Math.Max(0, Math.Min(value, Math.Max(0, ItemCount - VisibleCount))); if (scroll.Visible) scroll.Value = Math.Min(topIndex, scroll.Maximum); Invalidate(); } }
        protected int VisibleCount => Math.Max(1, (ClientSize.Height - 2 * BorderWidth) / ItemHeight);
        protected int BorderWidth => ActiveBorderStyle == BorderStyles.NoBorder ? 0 : 1;
        internal int HotIndex => hotIndex;

        /// <summary>
        /// Only one item can be selected here. DevExpress list boxes also allow several selected
        /// items through SelectionMode and SelectedIndices.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value < -1 || value >= ItemCount) value = -1;
                if (selectedIndex == value) return;
                selectedIndex = value;
                MakeVisible(value);
                Invalidate();
                OnSelectedIndexChanged();
            }
        }
        public object SelectedItem
        {
            get => selectedIndex >= 0 && selectedIndex < ItemCount ? GetItem(selectedIndex) : null;
            set { for (int i = 0; i < ItemCount; i++) if (Equals(GetItem(i), value) || Equals(GetItemValue(i), value)) { SelectedIndex = i; return; } SelectedIndex = -1; }
        }
        public object SelectedValue => selectedIndex >= 0 && selectedIndex < ItemCount ? GetItemValue(selectedIndex) : null;

        protected virtual void OnSelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void MakeVisible(int index)
        {
            if (index < 0) return;
            if (index < topIndex) TopIndex = index;
            else if (index >= topIndex + VisibleCount) TopIndex = index - VisibleCount + 1;
        }

        /// <summary>Call when the items changed: fixes the selection and the scroll bar.</summary>
        protected void OnItemsChanged()
        {
            if (selectedIndex >= ItemCount) { selectedIndex = -1; OnSelectedIndexChanged(); }
            UpdateScrollBar();
            Invalidate();
        }

        void UpdateScrollBar()
        {
            bool need = ItemCount > VisibleCount;
            scroll.Visible = need;
            if (need)
            {
                scroll.Minimum = 0; scroll.LargeChange = VisibleCount; scroll.SmallChange = 1;
                scroll.Maximum = ItemCount - 1;
                scroll.SetBounds(ClientSize.Width - BorderWidth - SystemInformation.VerticalScrollBarWidth, BorderWidth, SystemInformation.VerticalScrollBarWidth, ClientSize.Height - 2 * BorderWidth);
            }
            else topIndex = 0;
        }

        protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); UpdateScrollBar(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); UpdateScrollBar(); Invalidate(); }

        /// <summary>The rectangle the items are laid out in.</summary>
        public Rectangle ItemsBounds
        {
            get
            {
                int b = BorderWidth;
                return new Rectangle(b, b, ClientSize.Width - 2 * b - (scroll.Visible ? scroll.Width : 0), ClientSize.Height - 2 * b);
            }
        }

        public new BaseListBoxViewInfo ViewInfo => (BaseListBoxViewInfo)base.ViewInfo;
        protected override BaseStyleControlViewInfo CreateViewInfo() => new BaseListBoxViewInfo(this);

        public int IndexFromPoint(Point p)
        {
            ViewInfo.CalcItemsInfo();
            foreach (var info in ViewInfo.VisibleItems) if (info.Bounds.Contains(p)) return info.Index;
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            ViewInfo.CalcItemsInfo();
            var appearance = new AppearanceObject();
            appearance.Assign(Appearance);
            if (!appearance.Options.UseFont) appearance.Font = Font;
            foreach (var item in ViewInfo.VisibleItems)
            {
                var info = DrawCheck(g, item);
                bool selected = info.Index == selectedIndex;
                var state = selected ? DrawItemState.Selected : DrawItemState.Default;
                if (selected && Focused) state |= DrawItemState.Focus;
                var args = new ListBoxDrawItemEventArgs(g, appearance, info.Bounds, GetItemValue(info.Index), info.Index, state);
                DrawItem?.Invoke(this, args);
                if (args.Handled) continue;
                DrawItemCore(g, info, selected);
            }
            base.OnPaint(e);
        }

        /// <summary>Draws what an item shows before DrawItem (a check box); DrawItem and the text get the rest of the item.</summary>
        protected virtual ItemInfo DrawCheck(Graphics g, ItemInfo info) => info;

        /// <summary>
        /// Items are painted with fixed system colors. DevExpress paints list items with the active
        /// skin or look-and-feel.
        /// </summary>
        protected virtual void DrawItemCore(Graphics g, ItemInfo info, bool selected)
        {
            bool hot = info.Index == hotIndex && !selected;
            if (selected || hot)
                using (var b = new SolidBrush(selected ? SystemColors.Highlight : SystemColors.ControlLight)) g.FillRectangle(b, info.Bounds);
            TextRenderer.DrawText(g, info.Text, Font, info.TextRect, selected ? SystemColors.HighlightText : Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus) Focus();
            int index = IndexFromPoint(e.Location);
            if (index >= 0) { SelectedIndex = index; OnItemClick(index, e); }
        }
        protected virtual void OnItemClick(int index, MouseEventArgs e) { }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexFromPoint(e.Location);
            if (index != hotIndex) { hotIndex = index; Invalidate(); }
        }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); hotIndex = -1; Invalidate(); }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); TopIndex -= Math.Sign(e.Delta) * 3; }
        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Space || base.IsInputKey(keyData);
        /// <summary>
        /// Only Up, Down, PageUp and PageDown move the selection here. Home and End are ignored,
        /// while DevExpress list boxes use them to jump to the first and last item.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Down && selectedIndex < ItemCount - 1) { SelectedIndex++; e.Handled = true; }
            else if (e.KeyCode == Keys.Up && selectedIndex > 0) { SelectedIndex--; e.Handled = true; }
            else if (e.KeyCode == Keys.PageDown) { SelectedIndex = Math.Min(ItemCount - 1, Math.Max(0, selectedIndex) + VisibleCount); e.Handled = true; }
            else if (e.KeyCode == Keys.PageUp) { SelectedIndex = Math.Max(0, selectedIndex - VisibleCount); e.Handled = true; }
        }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }

    /// <summary>Items of a checked list box; a plain value added is wrapped in a CheckedListBoxItem.</summary>
    public class CheckedListBoxItemCollection : CollectionBase
    {
        internal event EventHandler Changed;
        internal event EventHandler ItemCheckStateChanged;
        public CheckedListBoxItem this[int index] => (CheckedListBoxItem)List[index];
        public int Add(object value) => List.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value));
        public int Add(object value, bool isChecked) => List.Add(new CheckedListBoxItem(value, isChecked));
        public int Add(object value, string description) => List.Add(new CheckedListBoxItem(value, description));
        public void AddRange(CheckedListBoxItem[] items) { foreach (var i in items) List.Add(i); }
        public void Remove(CheckedListBoxItem item) => List.Remove(item);
        public int IndexOf(CheckedListBoxItem item) => List.IndexOf(item);
        void OnItemCheckStateChanged(object sender, EventArgs e) => ItemCheckStateChanged?.Invoke(sender, e);
        protected override void OnInsertComplete(int index, object value) { ((CheckedListBoxItem)value).CheckStateChanged += OnItemCheckStateChanged; Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnRemoveComplete(int index, object value) { ((CheckedListBoxItem)value).CheckStateChanged -= OnItemCheckStateChanged; Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnClear() { foreach (CheckedListBoxItem i in List) i.CheckStateChanged -= OnItemCheckStateChanged; }
        protected override void OnClearComplete() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A list box whose items carry check boxes; ItemCheck follows each change of a check state.</summary>
    public class CheckedListBoxControl : BaseListBoxControl, ISupportInitialize
    {
        public CheckedListBoxControl()
        {
            Items.Changed += (s, e) => OnItemsChanged();
            Items.ItemCheckStateChanged += (s, e) =>
            {
                var item = (CheckedListBoxItem)s;
                Invalidate();
                ItemCheck?.Invoke(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(Items.IndexOf(item), item.CheckState));
            };
        }

        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public bool CheckOnClick { get; set; }
        /// <summary>
        /// ItemCheck is the only check event here and is raised after the state has changed.
        /// DevExpress also raises ItemChecking before the change, and a handler can cancel the
        /// change there.
        /// </summary>
        public event DevExpress.XtraEditors.Controls.ItemCheckEventHandler ItemCheck;

        public override int ItemCount => Items.Count;
        public override object GetItem(int index) => Items[index];
        public override object GetItemValue(int index) => Items[index].Value;
        public override string GetItemText(int index) => Items[index].ToString();

        public CheckState GetItemCheckState(int index) => Items[index].CheckState;
        public bool GetItemChecked(int index) => Items[index].CheckState == CheckState.Checked;
        /// <summary>Changes a check state; ItemCheck follows.</summary>
        public void SetItemCheckState(int index, CheckState state) => Items[index].CheckState = state;
        public void SetItemChecked(int index, bool value) => SetItemCheckState(index, value ? CheckState.Checked : CheckState.Unchecked);

        int GlyphSize => Math.Min(13, ItemHeight - 2);
        protected override ItemInfo DrawCheck(Graphics g, ItemInfo info)
        {
            var item = Items[info.Index];
            var glyph = new Rectangle(info.Bounds.Left + 2, info.Bounds.Top + (info.Bounds.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
            ControlPaint.DrawCheckBox(g, glyph, item.CheckState == CheckState.Checked ? ButtonState.Checked | ButtonState.Flat
                : item.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive | ButtonState.Flat : ButtonState.Flat);
            return new ItemInfo(info.Index, info.Item, info.Text, Rectangle.FromLTRB(glyph.Right + 2, info.Bounds.Top, info.Bounds.Right, info.Bounds.Bottom));
        }

        protected override void OnItemClick(int index, MouseEventArgs e)
        {
            var item = Items[index];
            if (!item.Enabled) return;
            if (CheckOnClick || e.X < ItemsBounds.Left + GlyphSize + 4)
                SetItemCheckState(index, item.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && SelectedIndex >= 0) { SetItemChecked(SelectedIndex, !GetItemChecked(SelectedIndex)); e.Handled = true; }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>One laid-out list item.</summary>
    public class ItemInfo
    {
        public ItemInfo(int index, object item, string text, Rectangle bounds) { Index = index; Item = item; Text = text; Bounds = bounds; TextRect = Rectangle.Inflate(bounds, -3, 0); }
        public int Index { get; }
        public object Item { get; }
        public string Text { get; set; }
        public Rectangle Bounds { get; set; }
        public Rectangle TextRect { get; set; }
    }

    public class BaseListBoxViewInfo : BaseStyleControlViewInfo
    {
        public BaseListBoxViewInfo(BaseListBoxControl owner) : base(owner) { }
        public new BaseListBoxControl OwnerControl => (BaseListBoxControl)base.OwnerControl;
        public List<ItemInfo> VisibleItems { get; } = new List<ItemInfo>();

        /// <summary>Lays out the visible items from the top index down.</summary>
        protected internal virtual void CalcItemsInfo()
        {
            VisibleItems.Clear();
            var owner = OwnerControl;
            var area = owner.ItemsBounds;
            int h = owner.ItemHeight;
            for (int i = owner.TopIndex, y = area.Top; i < owner.ItemCount && y < area.Bottom; i++, y += h)
                VisibleItems.Add(CreateItemInfo(new Rectangle(area.Left, y, area.Width, h), owner.GetItem(i), owner.GetItemText(i), i));
        }

        protected virtual ItemInfo CreateItemInfo(Rectangle bounds, object item, string text, int index) => new ItemInfo(index, item, text, bounds);
    }
}
