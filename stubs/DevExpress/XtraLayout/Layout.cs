// Stand-in for DevExpress.XtraLayout (DevExpress WinForms), written from the callers: a layout
// control places each item at the bounds the designer gave it (Location/Size inside its group),
// stretching the parts of a row or column that are not of fixed size when the control is larger
// or smaller than designed, hiding items with Visibility = Never (a neighbour takes their room);
// an item's caption is drawn at its left (or top) and its control placed beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout.Utils;
using Padding = DevExpress.XtraLayout.Utils.Padding;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    /// <summary>The padding or spacing of a layout item.</summary>
    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int All { get => Left == Right && Left == Top && Left == Bottom ? Left : -1; set { Left = Right = Top = Bottom = value; } }
        public int Width => Left + Right;
        public int Height => Top + Bottom;
        public static readonly Padding Empty = new Padding(0);
        public static bool operator ==(Padding a, Padding b) => a.Left == b.Left && a.Right == b.Right && a.Top == b.Top && a.Bottom == b.Bottom;
        public static bool operator !=(Padding a, Padding b) => !(a == b);
        public override bool Equals(object obj) => obj is Padding p && p == this;
        public override int GetHashCode() => Left ^ (Right << 8) ^ (Top << 16) ^ (Bottom << 24);
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }
    public enum TextAlignMode { AlignInLayoutControl, AlignInGroups, AlignInGroupsRecursive, CustomSize, AutoSize, AlignInControl, AlignInLayout }
    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize }
    public enum TextAlignModeGroup { UseParentOptions, AlignLocal, AlignWithChildren, AutoSize, CustomSize }

    public class OptionsItemText
    {
        internal event EventHandler Changed;
        TextAlignMode mode; int distance = 5;
        public TextAlignMode TextAlignMode { get => mode; set { mode = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int TextToControlDistance { get => distance; set { distance = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }
    public class OptionsItemTextGroup
    {
        internal event EventHandler Changed;
        TextAlignModeGroup mode; int distance = -1;
        public TextAlignModeGroup TextAlignMode { get => mode; set { mode = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int TextToControlDistance { get => distance; set { distance = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }
    public class OptionsView
    {
        public bool HighlightFocusedItem { get; set; }
        public bool UseSkinIndents { get; set; } = true;
        public bool UseDefaultDragAndDropRendering { get; set; } = true;
        public bool DrawItemBorders { get; set; }
    }
    public class OptionsFocus
    {
        public bool AllowFocusTabbedGroups { get; set; } = true;
        public bool AllowFocusControlOnActivatedTabPage { get; set; }
        public bool AllowFocusGroups { get; set; } = true;
    }
    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
        public bool ShowPropertyGrid { get; set; }
    }
    /// <summary>The appearances a layout control hands to its items and editors.</summary>
    public class LayoutAppearanceCollection
    {
        public AppearanceObject Control { get; } = new AppearanceObject();
        public AppearanceObject ControlFocused { get; } = new AppearanceObject();
        public AppearanceObject ControlDisabled { get; } = new AppearanceObject();
        public AppearanceObject ControlReadOnly { get; } = new AppearanceObject();
        public AppearanceObject DisabledLayoutItem { get; } = new AppearanceObject();
        public AppearanceObject DisabledLayoutGroupCaption { get; } = new AppearanceObject();
    }

    /// <summary>The items of a group.</summary>
    public class LayoutItemCollection : CollectionBase, IEnumerable<BaseLayoutItem>
    {
        readonly LayoutGroup owner;
        internal LayoutItemCollection(LayoutGroup owner) { this.owner = owner; }
        public BaseLayoutItem this[int index] => (BaseLayoutItem)List[index];
        public int Add(BaseLayoutItem item) => List.Add(item);
        public void AddRange(BaseLayoutItem[] items) { owner.BeginUpdate(); try { foreach (var i in items) if (!List.Contains(i)) List.Add(i); } finally { owner.EndUpdate(); } }
        public void Remove(BaseLayoutItem item) { if (List.Contains(item)) List.Remove(item); }
        public bool Contains(BaseLayoutItem item) => List.Contains(item);
        public int IndexOf(BaseLayoutItem item) => List.IndexOf(item);
        public BaseLayoutItem FindByName(string name) { foreach (BaseLayoutItem i in List) if (i.Name == name) return i; return null; }
        protected override void OnInsertComplete(int index, object value) { ((BaseLayoutItem)value).SetParent(owner); owner.OnItemsChanged(); }
        protected override void OnRemoveComplete(int index, object value) { ((BaseLayoutItem)value).SetParent(null); owner.OnItemsChanged(); }
        protected override void OnClear() { foreach (BaseLayoutItem i in List) i.SetParent(null); }
        protected override void OnClearComplete() => owner.OnItemsChanged();
        IEnumerator<BaseLayoutItem> IEnumerable<BaseLayoutItem>.GetEnumerator() { foreach (BaseLayoutItem i in List) yield return i; }
    }

    /// <summary>An element of a layout: its designed place in its group, padding, caption and visibility.</summary>
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        Point location; Size size; Padding padding = new Padding(2), spacing;
        string text = string.Empty; bool textVisible = true;
        LayoutVisibility visibility;
        Size minSize, maxSize;
        SizeConstraintsType sizeConstraintsType;
        Locations textLocation = Locations.Default;
        Size textSize;
        int textToControlDistance = -1;

        public BaseLayoutItem()
        {
            AppearanceItemCaption.Changed += (s, e) => OnChanged();
        }

        public string Name { get; set; }
        public object Tag { get; set; }
        public string CustomizationFormText { get; set; }
        public LayoutGroup Parent { get; private set; }
        internal void SetParent(LayoutGroup group) { Parent = group; OnParentChanged(); }
        protected virtual void OnParentChanged() { }
        /// <summary>The layout control the item is shown in.</summary>
        public virtual LayoutControl Owner => Parent?.Owner;

        public Point Location { get => location; set { location = value; OnChanged(); } }
        public Size Size { get => size; set { size = value; OnChanged(); } }
        public int Width { get => size.Width; set => Size = new Size(value, size.Height); }
        public int Height { get => size.Height; set => Size = new Size(size.Width, value); }
        public int X => location.X;
        public int Y => location.Y;
        /// <summary>Where the item is now, in its layout control's client coordinates.</summary>
        public Rectangle Bounds { get; internal set; }
        public Padding Padding { get => padding; set { padding = value; OnChanged(); } }
        public Padding Spacing { get => spacing; set { spacing = value; OnChanged(); } }
        public virtual string Text { get => text; set { text = value ?? string.Empty; OnChanged(); } }
        public bool TextVisible { get => textVisible; set { textVisible = value; OnChanged(); } }
        public Size TextSize { get => textSize; set { textSize = value; OnChanged(); } }
        public Locations TextLocation { get => textLocation; set { textLocation = value; OnChanged(); } }
        public int TextToControlDistance { get => textToControlDistance < 0 ? Parent?.ActiveTextToControlDistance ?? 5 : textToControlDistance; set { textToControlDistance = value; OnChanged(); } }
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public LayoutVisibility Visibility { get => visibility; set { visibility = value; OnChanged(); } }
        /// <summary>Whether the item is shown at run time (its own and its groups' visibility).</summary>
        public bool Visible => (visibility == LayoutVisibility.Always || visibility == LayoutVisibility.OnlyInRuntime) && (Parent == null || Parent.Visible);
        public Size MinSize { get => minSize; set { minSize = value; OnChanged(); } }
        public Size MaxSize { get => maxSize; set { maxSize = value; OnChanged(); } }
        public SizeConstraintsType SizeConstraintsType { get => sizeConstraintsType; set { sizeConstraintsType = value; OnChanged(); } }
        public bool AllowHide { get; set; } = true;
        public bool AllowHotTrack { get; set; } = true;
        public bool AllowHtmlStringInCaption { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public virtual bool IsGroup => false;

        int updateCount;
        public virtual void BeginInit() => updateCount++;
        public virtual void EndInit() { if (updateCount > 0 && --updateCount == 0) OnChanged(); }
        public void BeginUpdate() => BeginInit();
        public void EndUpdate() => EndInit();
        protected bool IsUpdating => updateCount > 0;

        /// <summary>Asks the layout control to place its items again.</summary>
        protected internal virtual void OnChanged()
        {
            if (updateCount > 0) return;
            Owner?.OnLayoutChanged();
        }

        /// <summary>Whether the item keeps its designed width (or height) when the layout grows or shrinks.</summary>
        protected internal virtual bool IsFixed(bool horizontal)
        {
            // MinSize and MaxSize serve here only to decide whether an item keeps its size; a
            // stretchable item is never held within them. With Custom constraints, DevExpress
            // keeps each item within its MinSize and MaxSize as the layout resizes.
            if (sizeConstraintsType == SizeConstraintsType.Custom)
            {
                int min = horizontal ? minSize.Width : minSize.Height, max = horizontal ? maxSize.Width : maxSize.Height;
                return max > 0 && max <= min;
            }
            return false;
        }

        /// <summary>The caption's font and colour: the item's own appearance, then its groups', then the control's.</summary>
        internal AppearanceObject CaptionAppearance
        {
            get
            {
                var a = new AppearanceObject();
                for (var it = this; it != null; it = it.Parent)
                {
                    var src = it == this ? AppearanceItemCaption : it.AppearanceItemCaption;
                    if (!a.Options.UseFont && src.Options.UseFont) a.Font = src.Font;
                    if (!a.Options.UseForeColor && src.Options.UseForeColor) a.ForeColor = src.ForeColor;
                    if (!a.Options.UseTextOptions && src.Options.UseTextOptions)
                    {
                        a.TextOptions.HAlignment = src.TextOptions.HAlignment; a.TextOptions.VAlignment = src.TextOptions.VAlignment;
                        a.TextOptions.WordWrap = src.TextOptions.WordWrap; a.Options.UseTextOptions = true;
                    }
                }
                if (!a.Options.UseFont && Owner != null) a.Font = Owner.Font;
                return a;
            }
        }

        /// <summary>The length the item takes along an axis when it keeps its size.</summary>
        internal virtual int NaturalLength(bool horizontal) => horizontal ? size.Width : size.Height;

        /// <summary>Places the item (and what it holds) at the given bounds.</summary>
        internal virtual void Arrange(Rectangle bounds) { Bounds = bounds; }
        internal virtual void Hide() { Bounds = Rectangle.Empty; }
        internal virtual void Paint(Graphics g) { }
    }

    /// <summary>An item that shows a control with a caption.</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        Control control;
        bool controlHiddenByLayout;
        TextAlignModeItem textAlignMode;

        public Control Control
        {
            get => control;
            set
            {
                if (control == value) return;
                if (control is IXtraResizableControl old) old.Changed -= Resizable_Changed;
                control = value;
                if (control is IXtraResizableControl r) r.Changed += Resizable_Changed;
                if (control != null && Owner != null && control.Parent != Owner) Owner.Controls.Add(control);
                OnChanged();
            }
        }
        void Resizable_Changed(object sender, EventArgs e) => OnChanged();
        protected override void OnParentChanged()
        {
            if (control != null && Owner != null && control.Parent != Owner) Owner.Controls.Add(control);
        }

        public TextAlignModeItem TextAlignMode { get => textAlignMode; set { textAlignMode = value; OnChanged(); } }
        public ContentAlignment ControlAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public Size ControlMinSize { get; set; }
        public Size ControlMaxSize { get; set; }
        public bool ContentVisible { get; set; } = true;

        protected internal override bool IsFixed(bool horizontal)
        {
            if (SizeConstraintsType == SizeConstraintsType.Custom) return base.IsFixed(horizontal);
            if (control is IXtraResizableControl r)
            {
                int min = horizontal ? r.MinSize.Width : r.MinSize.Height, max = horizontal ? r.MaxSize.Width : r.MaxSize.Height;
                return max > 0 && max <= min;
            }
            // Single-line editors keep their height.
            return !horizontal && control is BaseEdit && !(control is MemoEdit);
        }

        /// <summary>A control that states a fixed size along the axis is given that size (plus the padding and caption).</summary>
        internal override int NaturalLength(bool horizontal)
        {
            if (SizeConstraintsType != SizeConstraintsType.Custom && control is IXtraResizableControl r)
            {
                int min = horizontal ? r.MinSize.Width : r.MinSize.Height, max = horizontal ? r.MaxSize.Width : r.MaxSize.Height;
                if (max > 0 && max <= min) return min + (horizontal ? Padding.Width : Padding.Height);
            }
            return base.NaturalLength(horizontal);
        }

        /// <summary>The caption's size: the designer's TextSize, else the measured text.</summary>
        internal Size CaptionSize(Graphics g)
        {
            if (!TextVisible || string.IsNullOrEmpty(Text)) return Size.Empty;
            // Each caption is sized on its own here, from TextSize or its measured text. Under
            // DevExpress's default TextAlignMode, AlignInLayoutControl, all captions in the
            // control share one width.
            if (TextSize.Width > 0 && textAlignMode != TextAlignModeItem.AutoSize) return TextSize;
            var s = DevExpress.Utils.Text.TextPainter.Measure(g, Text, CaptionAppearance.Font, AllowHtmlStringInCaption, 0);
            return new Size(s.Width, Math.Max(s.Height, TextSize.Height));
        }

        Rectangle captionBounds;

        internal override void Arrange(Rectangle bounds)
        {
            base.Arrange(bounds);
            var inner = new Rectangle(bounds.Left + Padding.Left, bounds.Top + Padding.Top, Math.Max(0, bounds.Width - Padding.Width), Math.Max(0, bounds.Height - Padding.Height));
            captionBounds = Rectangle.Empty;
            using (var g = Owner?.CreateGraphics())
            {
                var cs = g != null ? CaptionSize(g) : Size.Empty;
                if (cs.Width > 0 || cs.Height > 0)
                {
                    int dist = TextToControlDistance;
                    switch (TextLocation)
                    {
                        case Locations.Top:
                            captionBounds = new Rectangle(inner.Left, inner.Top, inner.Width, cs.Height);
                            inner = Rectangle.FromLTRB(inner.Left, Math.Min(inner.Bottom, captionBounds.Bottom + dist), inner.Right, inner.Bottom); break;
                        case Locations.Bottom:
                            captionBounds = new Rectangle(inner.Left, inner.Bottom - cs.Height, inner.Width, cs.Height);
                            inner = Rectangle.FromLTRB(inner.Left, inner.Top, inner.Right, Math.Max(inner.Top, captionBounds.Top - dist)); break;
                        case Locations.Right:
                            captionBounds = new Rectangle(inner.Right - cs.Width, inner.Top, cs.Width, inner.Height);
                            inner = Rectangle.FromLTRB(inner.Left, inner.Top, Math.Max(inner.Left, captionBounds.Left - dist), inner.Bottom); break;
                        default:
                            captionBounds = new Rectangle(inner.Left, inner.Top, cs.Width, inner.Height);
                            inner = Rectangle.FromLTRB(Math.Min(inner.Right, captionBounds.Right + dist), inner.Top, inner.Right, inner.Bottom); break;
                    }
                }
            }
            if (control == null) return;
            if (controlHiddenByLayout) { control.Visible = true; controlHiddenByLayout = false; }
            control.Bounds = inner;
        }

        internal override void Hide()
        {
            base.Hide();
            if (control != null && control.Visible) { control.Visible = false; controlHiddenByLayout = true; }
        }

        internal override void Paint(Graphics g)
        {
            if (captionBounds.IsEmpty || !TextVisible) return;
            var a = CaptionAppearance;
            var h = a.TextOptions.HAlignment == HorzAlignment.Default ? HorzAlignment.Near : a.TextOptions.HAlignment;
            var v = a.TextOptions.VAlignment == VertAlignment.Default ? (TextLocation == Locations.Top ? VertAlignment.Top : VertAlignment.Center) : a.TextOptions.VAlignment;
            bool enabled = control == null || control.Enabled;
            var color = !enabled ? (Owner?.Appearance.DisabledLayoutItem.Options.UseForeColor == true ? Owner.Appearance.DisabledLayoutItem.ForeColor : SystemColors.GrayText)
                : a.Options.UseForeColor ? a.ForeColor : Owner?.ForeColor ?? SystemColors.ControlText;
            DevExpress.Utils.Text.TextPainter.Draw(g, Text, a.Font, color, captionBounds, h, v, a.TextOptions.WordWrap == WordWrap.Wrap, AllowHtmlStringInCaption);
        }
    }

    /// <summary>Empty room in a layout.</summary>
    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem() { TextVisible = false; }
    }

    /// <summary>An item that shows only its text.</summary>
    public class SimpleLabelItem : BaseLayoutItem
    {
        public SimpleLabelItem() { }
        public Image Image { get; set; }
        public Size ImageSize { get; set; }
        protected internal override bool IsFixed(bool horizontal) => base.IsFixed(horizontal) || !horizontal && SizeConstraintsType != SizeConstraintsType.Custom;
        internal override void Paint(Graphics g)
        {
            if (!TextVisible || Bounds.IsEmpty) return;
            var r = new Rectangle(Bounds.Left + Padding.Left, Bounds.Top + Padding.Top, Bounds.Width - Padding.Width, Bounds.Height - Padding.Height);
            if (Image != null) { g.DrawImage(Image, r.Left, r.Top + (r.Height - Image.Height) / 2, Image.Width, Image.Height); r = Rectangle.FromLTRB(r.Left + Image.Width + 4, r.Top, r.Right, r.Bottom); }
            var a = CaptionAppearance;
            var h = a.TextOptions.HAlignment == HorzAlignment.Default ? HorzAlignment.Near : a.TextOptions.HAlignment;
            var v = a.TextOptions.VAlignment == VertAlignment.Default ? VertAlignment.Center : a.TextOptions.VAlignment;
            DevExpress.Utils.Text.TextPainter.Draw(g, Text, a.Font, a.Options.UseForeColor ? a.ForeColor : Owner?.ForeColor ?? SystemColors.ControlText,
                r, h, v, a.TextOptions.WordWrap != WordWrap.NoWrap, AllowHtmlStringInCaption);
        }
    }

    /// <summary>A group of items, with an optional framed caption; it lays out its items.</summary>
    public class LayoutGroup : BaseLayoutItem
    {
        bool groupBordersVisible = true;
        LayoutControl ownerControl;

        public LayoutGroup()
        {
            Items = new LayoutItemCollection(this);
            Padding = new Padding(0);
            AppearanceGroup.Changed += (s, e) => OnChanged();
            OptionsItemText.Changed += (s, e) => OnChanged();
        }

        public LayoutItemCollection Items { get; }
        public int Count => Items.Count;
        public BaseLayoutItem this[int index] => Items[index];
        public AppearanceObject AppearanceGroup { get; } = new AppearanceObject();
        public OptionsItemTextGroup OptionsItemText { get; } = new OptionsItemTextGroup();
        public bool GroupBordersVisible { get => groupBordersVisible; set { groupBordersVisible = value; OnChanged(); } }
        public bool AllowDrawBackground { get; set; } = true;
        public bool AllowCustomizeChildren { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        bool enabled = true;
        /// <summary>Enables or disables the controls of every item in the group.</summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                foreach (BaseLayoutItem i in Items)
                    if (i is LayoutControlItem lci && lci.Control != null) lci.Control.Enabled = value;
                    else if (i is LayoutGroup g) g.Enabled = value;
                OnChanged();
            }
        }
        public bool ExpandButtonVisible { get; set; }
        /// <summary>
        /// Arrange and Paint here ignore Expanded, so a group set to collapsed still lays out and
        /// draws its items. In DevExpress a collapsed group hides its items.
        /// </summary>
        public bool Expanded { get; set; } = true;
        public Image CaptionImage { get; set; }
        public System.Windows.Forms.Padding CaptionImagePadding { get; set; }
        public override bool IsGroup => true;

        internal void SetOwnerControl(LayoutControl owner) => ownerControl = owner;
        public override LayoutControl Owner => ownerControl ?? Parent?.Owner;

        internal int ActiveTextToControlDistance => OptionsItemText.TextToControlDistance >= 0 ? OptionsItemText.TextToControlDistance
            : Parent?.ActiveTextToControlDistance ?? Owner?.OptionsItemText.TextToControlDistance ?? 5;

        internal void OnItemsChanged() => OnChanged();

        public T AddItem<T>(T item) where T : BaseLayoutItem { Items.Add(item); return item; }
        public LayoutControlItem AddItem() => AddItem(new LayoutControlItem());
        public LayoutControlItem AddItem(string text, Control control) => AddItem(new LayoutControlItem { Text = text, Control = control });
        public EmptySpaceItem AddItem(EmptySpaceItem item) => AddItem<EmptySpaceItem>(item);
        public LayoutControlGroup AddGroup() => AddItem(new LayoutControlGroup());
        public void Remove(BaseLayoutItem item) { if (item is LayoutControlItem lci && lci.Control != null) lci.Control.Visible = false; Items.Remove(item); }
        public void Clear() { Items.Clear(); }

        bool ShowsCaption => groupBordersVisible && TextVisible;
        int CaptionHeight => ShowsCaption ? Math.Max(21, (AppearanceGroup.Options.UseFont ? AppearanceGroup.Font : Owner?.Font ?? Control.DefaultFont).Height + 8) : 0;
        /// <summary>Space between the group's edge and its items.</summary>
        internal System.Windows.Forms.Padding Insets
            => groupBordersVisible ? new System.Windows.Forms.Padding(12, 12 + CaptionHeight, 12, 12)
             : new System.Windows.Forms.Padding(Padding.Left, Padding.Top, Padding.Right, Padding.Bottom);

        protected internal override bool IsFixed(bool horizontal)
        {
            if (SizeConstraintsType == SizeConstraintsType.Custom) return base.IsFixed(horizontal);
            var visible = Items.Cast<BaseLayoutItem>().Where(i => i.Visible).ToList();
            return visible.Count > 0 && visible.All(i => i.IsFixed(horizontal));
        }

        /// <summary>The least size the items need (fixed parts kept, stretchable parts at half).</summary>
        internal Size MinimumClientSize
        {
            get
            {
                var visible = VisibleRects(out var hidden);
                var x = BuildAxis(visible, hidden, true); var y = BuildAxis(visible, hidden, false);
                return new Size((int)x.MinLength, (int)y.MinLength);
            }
        }

        /// <summary>The size the group needs along an axis when nothing stretches (hidden items taking no room).</summary>
        internal override int NaturalLength(bool horizontal)
        {
            if (SizeConstraintsType == SizeConstraintsType.Custom && IsFixed(horizontal)) return base.NaturalLength(horizontal);
            var visible = VisibleRects(out var hidden);
            var ins = Insets;
            return (int)BuildAxis(visible, hidden, horizontal).NaturalLength + (horizontal ? ins.Horizontal : ins.Vertical);
        }

        /// <summary>
        /// Visible items with their designed bounds; an item that may stretch is widened (or made taller)
        /// over hidden items right beside it, so it takes their room.
        /// </summary>
        List<KeyValuePair<BaseLayoutItem, Rectangle>> VisibleRects(out List<Rectangle> hidden)
        {
            var all = Items.Cast<BaseLayoutItem>().ToList();
            hidden = all.Where(i => !i.Visible).Select(i => new Rectangle(i.Location, i.Size)).ToList();
            var list = new List<KeyValuePair<BaseLayoutItem, Rectangle>>();
            foreach (var i in all.Where(i => i.Visible))
            {
                var r = new Rectangle(i.Location, i.Size);
                bool growX = !i.IsFixed(true), growY = !i.IsFixed(false), grown = true;
                while (grown)
                {
                    grown = false;
                    foreach (var h in hidden)
                    {
                        if (growX && h.Top == r.Top && h.Height == r.Height && h.Left == r.Right && !OverlapsVisible(all, i, new Rectangle(r.Right, r.Top, h.Width, r.Height))) { r.Width += h.Width; grown = true; }
                        else if (growY && h.Left == r.Left && h.Width == r.Width && h.Top == r.Bottom && !OverlapsVisible(all, i, new Rectangle(r.Left, r.Bottom, r.Width, h.Height))) { r.Height += h.Height; grown = true; }
                    }
                }
                list.Add(new KeyValuePair<BaseLayoutItem, Rectangle>(i, r));
            }
            return list;
        }
        static bool OverlapsVisible(List<BaseLayoutItem> all, BaseLayoutItem self, Rectangle r)
            => all.Any(o => o != self && o.Visible && new Rectangle(o.Location, o.Size).IntersectsWith(r));

        /// <summary>
        /// One axis of the items: the designed cut lines (item edges) and, for each part between two
        /// cuts, the length it keeps and whether it may stretch. A part under a fixed-size item is
        /// fixed (a fixed group there takes its natural length); a part under no visible item takes
        /// no room; a part under stretchable items only stretches.
        /// </summary>
        class Axis
        {
            public List<int> Cuts = new List<int>();
            public List<double> Lengths = new List<double>();
            public List<bool> Fixed = new List<bool>();
            public double NaturalLength => Lengths.Sum();
            public double MinLength { get { double t = 0; for (int k = 0; k < Lengths.Count; k++) t += Fixed[k] ? Lengths[k] : Lengths[k] * 0.5; return t; } }

            /// <summary>The new position of every cut when the parts share the actual length.</summary>
            public Dictionary<int, int> Map(int actual)
            {
                double fixedLen = 0, flexLen = 0;
                for (int k = 0; k < Lengths.Count; k++) if (Fixed[k]) fixedLen += Lengths[k]; else flexLen += Lengths[k];
                double scale = flexLen > 0 ? Math.Max(0, actual - fixedLen) / flexLen : 1;
                var map = new Dictionary<int, int>();
                double pos = 0;
                if (Cuts.Count > 0) map[Cuts[0]] = 0;
                for (int k = 0; k < Lengths.Count; k++)
                {
                    pos += Fixed[k] ? Lengths[k] : Lengths[k] * scale;
                    map[Cuts[k + 1]] = (int)Math.Round(pos);
                }
                return map;
            }
        }

        static Axis BuildAxis(List<KeyValuePair<BaseLayoutItem, Rectangle>> visible, List<Rectangle> hidden, bool horizontal)
        {
            int Lo(Rectangle r) => horizontal ? r.Left : r.Top;
            int Hi(Rectangle r) => horizontal ? r.Right : r.Bottom;
            var axis = new Axis();
            var set = new SortedSet<int> { 0 };
            foreach (var kv in visible) { set.Add(Lo(kv.Value)); set.Add(Hi(kv.Value)); }
            axis.Cuts = set.ToList();
            for (int k = 0; k + 1 < axis.Cuts.Count; k++)
            {
                int a = axis.Cuts[k], b = axis.Cuts[k + 1];
                var covering = visible.Where(kv => Lo(kv.Value) <= a && Hi(kv.Value) >= b).ToList();
                double length = b - a; bool isFixed;
                if (covering.Count == 0)
                {
                    // Room of hidden or removed items only: it closes up.
                    isFixed = true;
                    length = 0;
                }
                else
                {
                    var fixedItems = covering.Where(kv => kv.Key.IsFixed(horizontal)).ToList();
                    isFixed = fixedItems.Count > 0;
                    var exact = fixedItems.FirstOrDefault(kv => Lo(kv.Value) == a && Hi(kv.Value) == b);
                    if (exact.Key != null) length = exact.Key.NaturalLength(horizontal);
                }
                axis.Lengths.Add(length);
                axis.Fixed.Add(isFixed);
            }
            return axis;
        }

        internal override void Arrange(Rectangle bounds)
        {
            base.Arrange(bounds);
            var ins = Insets;
            var client = new Rectangle(bounds.Left + ins.Left, bounds.Top + ins.Top, Math.Max(0, bounds.Width - ins.Horizontal), Math.Max(0, bounds.Height - ins.Vertical));
            var visible = VisibleRects(out var hidden);
            var mx = BuildAxis(visible, hidden, true).Map(client.Width);
            var my = BuildAxis(visible, hidden, false).Map(client.Height);
            foreach (var kv in visible)
            {
                var r = kv.Value;
                int l = mx[r.Left], t = my[r.Top], rt = mx[r.Right], bt = my[r.Bottom];
                kv.Key.Arrange(new Rectangle(client.Left + l, client.Top + t, rt - l, bt - t));
            }
            foreach (BaseLayoutItem i in Items) if (!i.Visible) i.Hide();
        }

        internal override void Hide()
        {
            base.Hide();
            foreach (BaseLayoutItem i in Items) i.Hide();
        }

        internal override void Paint(Graphics g)
        {
            if (Bounds.IsEmpty) return;
            // Frames and caption bars here use fixed system colours and fixed 12-pixel insets, and
            // LookAndFeel is not consulted. DevExpress paints groups with the active skin.
            if (groupBordersVisible)
            {
                var r = Bounds;
                int ch = CaptionHeight;
                var frame = new Rectangle(r.Left + 2, r.Top + 2, r.Width - 5, r.Height - 5);
                using (var p = new Pen(SystemColors.ControlDark)) g.DrawRectangle(p, frame);
                if (ShowsCaption)
                {
                    var bar = new Rectangle(frame.Left + 1, frame.Top + 1, frame.Width - 1, ch);
                    using (var b = new SolidBrush(AppearanceGroup.Options.UseBackColor ? AppearanceGroup.BackColor : SystemColors.ControlLight)) g.FillRectangle(b, bar);
                    var font = AppearanceGroup.Options.UseFont ? AppearanceGroup.Font : Owner?.Font ?? Control.DefaultFont;
                    var to = AppearanceGroup.TextOptions;
                    DevExpress.Utils.Text.TextPainter.Draw(g, Text, font, AppearanceGroup.Options.UseForeColor ? AppearanceGroup.ForeColor : SystemColors.ControlText,
                        Rectangle.Inflate(bar, -6, 0), to.HAlignment == HorzAlignment.Default ? HorzAlignment.Near : to.HAlignment, VertAlignment.Center, false, AllowHtmlStringInCaption);
                }
            }
            foreach (BaseLayoutItem i in Items) if (i.Visible) i.Paint(g);
        }
    }

    public class LayoutControlGroup : LayoutGroup
    {
        public TextAlignModeGroup TextAlignMode { get => OptionsItemText.TextAlignMode; set => OptionsItemText.TextAlignMode = value; }
        public DefaultBoolean ShowTabPageCloseButton { get; set; }
    }

    /// <summary>A control that lays out its controls through a tree of layout items (Root).</summary>
    public class LayoutControl : ContainerControl, IStyleController, ISupportInitialize
    {
        LayoutControlGroup root;
        int updateCount;
        bool layingOut;

        public LayoutControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            LookAndFeel = new UserLookAndFeel(this);
            Root = new LayoutControlGroup { GroupBordersVisible = false, TextVisible = false };
            OptionsItemText.Changed += (s, e) => OnLayoutChanged();
            Appearance.Control.Changed += (s, e) => PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Changed;
        public event EventHandler PropertiesChanged;
        event EventHandler IStyleController.PropertiesChanged { add => PropertiesChanged += value; remove => PropertiesChanged -= value; }
        AppearanceObject IStyleController.Appearance => Appearance.Control;
        BorderStyles IStyleController.BorderStyle => BorderStyles.Default;

        public UserLookAndFeel LookAndFeel { get; }
        public LayoutAppearanceCollection Appearance { get; } = new LayoutAppearanceCollection();
        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsFocus OptionsFocus { get; } = new OptionsFocus();
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public bool AllowCustomization { get; set; } = true;
        public bool AllowCustomizationMenu { get; set; } = true;
        public new bool AutoScroll { get => base.AutoScroll; set => base.AutoScroll = value; }

        public LayoutControlGroup Root
        {
            get => root;
            set
            {
                if (root == value) return;
                root?.SetOwnerControl(null);
                root = value;
                root?.SetOwnerControl(this);
                OnLayoutChanged();
            }
        }

        /// <summary>Every item of the tree, groups included.</summary>
        public IEnumerable<BaseLayoutItem> Items
        {
            get
            {
                var stack = new Stack<BaseLayoutItem>();
                if (root != null) stack.Push(root);
                while (stack.Count > 0)
                {
                    var i = stack.Pop();
                    yield return i;
                    if (i is LayoutGroup g) foreach (BaseLayoutItem c in g.Items) stack.Push(c);
                }
            }
        }

        public LayoutControlItem GetItemByControl(Control control) => Items.OfType<LayoutControlItem>().FirstOrDefault(i => i.Control == control);

        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) OnLayoutChanged(); }
        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();
        /// <summary>
        /// Here BestFit only lays the items out again and changes no item sizes. In DevExpress it
        /// resizes layout items to fit their contents.
        /// </summary>
        public void BestFit() => OnLayoutChanged();
        /// <summary>Removes every item from the root group and disposes the items' controls.</summary>
        public void Clear()
        {
            var controls = Items.OfType<LayoutControlItem>().Select(i => i.Control).Where(c => c != null).ToList();
            root?.Clear();
            controls.ForEach(c => c.Dispose());
        }

        internal void OnLayoutChanged()
        {
            if (updateCount > 0 || layingOut) return;
            PerformLayout();
            Invalidate();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (root == null || updateCount > 0 || layingOut) return;
            layingOut = true;
            try
            {
                var client = ClientSize;
                var ins = root.Insets;
                var min = root.MinimumClientSize;
                int w = Math.Max(client.Width, min.Width + ins.Horizontal), h = Math.Max(client.Height, min.Height + ins.Vertical);
                AutoScrollMinSize = w > client.Width || h > client.Height ? new Size(w > client.Width ? w : 0, h > client.Height ? h : 0) : Size.Empty;
                var origin = AutoScrollPosition;
                root.Arrange(new Rectangle(origin.X, origin.Y, w, h));
            }
            finally { layingOut = false; }
        }

        /// <summary>
        /// The branch for an editor with no StyleController does nothing here. In DevExpress,
        /// editors inside a layout control take their appearance from its Appearance.Control
        /// settings.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); if (e.Control is BaseEdit be && be.StyleController == null) { } }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); OnLayoutChanged(); }
        protected override void OnScroll(ScrollEventArgs se) { base.OnScroll(se); PerformLayout(); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            root?.Paint(e.Graphics);
        }
    }
}

namespace DevExpress.XtraLayout.Customization { internal static class NamespaceMarker { } }
