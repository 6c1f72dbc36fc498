// Stand-in for DevExpress.XtraBars items and the ribbon (DevExpress WinForms), written from the
// callers: bar items are commands with a caption and glyph; a RibbonControl shows its selected
// page's groups as rows of buttons (the item links) over a WinForms panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Stub bar items and a minimal ribbon. An item raises Changed when its caption, glyph, enabled
    /// state or check state changes, and that event bubbles through link collections, page groups
    /// and pages up to the RibbonControl. The ribbon then rebuilds its caption line, its page tabs
    /// and one GroupBox of ItemButtons for each visible group of the selected page. Rebuilds wait
    /// while ISupportInitialize.BeginInit is open, and group changes are batched through
    /// BeginInvoke once the handle exists.
    /// </summary>
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A command shown by bars and ribbons through its links.</summary>
    public class BarItem : Component
    {
        string caption = string.Empty; Image glyph, largeGlyph; bool enabled = true;
        internal event EventHandler Changed;
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public int Id { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public string Caption { get => caption; set { caption = value ?? string.Empty; OnChanged(); } }
        public Image Glyph { get => glyph; set { glyph = value; OnChanged(); } }
        public Image LargeGlyph { get => largeGlyph; set { largeGlyph = value; OnChanged(); } }
        public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }
        public BarItemPaintStyle PaintStyle { get; set; }
        public RibbonItemStyles RibbonStyle { get; set; } = RibbonItemStyles.All;
        /// <summary>
        /// Neither Hint nor SuperTip is ever shown by ItemButton, unlike DevExpress, which displays
        /// them as the item's tooltip.
        /// </summary>
        public string Hint { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public event ItemClickEventHandler ItemClick;

        /// <summary>Runs the command: ItemClick is raised.</summary>
        public void PerformClick() => OnClick(null);
        protected internal virtual void OnClick(BarItemLink link) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
    }

    public class BarButtonItem : BarItem { }

    /// <summary>A button that stays pressed while Checked.</summary>
    public class BarCheckItem : BarItem
    {
        bool isChecked;
        /// <summary>
        /// GroupIndex is stored but never read, so checking one item does not uncheck others that
        /// share a nonzero group index, unlike DevExpress, where such check items act as a radio
        /// group.
        /// </summary>
        public int GroupIndex { get; set; }
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnChanged();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }
        public event ItemClickEventHandler CheckedChanged;
        protected internal override void OnClick(BarItemLink link)
        {
            Checked = !Checked;
            base.OnClick(link);
        }
    }

    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }
        public bool AutoSize { get; set; } = true;
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public string Caption => Item.Caption;
    }

    /// <summary>The links of a bar, page group or toolbar.</summary>
    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        readonly List<BarItemLink> links = new List<BarItemLink>();
        internal event EventHandler Changed;
        public int Count => links.Count;
        public BarItemLink this[int index] => links[index];
        public BarItemLink Add(BarItem item) => Add(item, false);
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, beginGroup);
            links.Add(link);
            item.Changed += Item_Changed;
            Changed?.Invoke(this, EventArgs.Empty);
            return link;
        }
        public void Remove(BarItemLink link) { if (links.Remove(link)) { link.Item.Changed -= Item_Changed; Changed?.Invoke(this, EventArgs.Empty); } }
        public void Clear() { foreach (var l in links) l.Item.Changed -= Item_Changed; links.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        void Item_Changed(object sender, EventArgs e) => Changed?.Invoke(this, EventArgs.Empty);
        public IEnumerator<BarItemLink> GetEnumerator() => links.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => links.GetEnumerator();
    }

    public class BarItems : System.Collections.ObjectModel.Collection<BarItem>
    {
        public void AddRange(BarItem[] items) { foreach (var i in items) if (!Contains(i)) Add(i); }
    }

}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, MacOffice, Office2019, Office }
    [Flags] public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
    public enum ShowPageHeadersMode { Default, Show, Hide, ShowOnMultiplePages }

    public class RibbonPageGroup : Component
    {
        string text = string.Empty;
        internal event EventHandler Changed;
        public RibbonPageGroup() { ItemLinks.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); }
        public RibbonPageGroup(string text) : this() { this.text = text; }
        public string Name { get; set; }
        public string Text { get => text; set { text = value ?? string.Empty; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool ShowCaptionButton { get; set; } = true;
        public bool Visible { get; set; } = true;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonPageGroupCollection : System.Collections.ObjectModel.Collection<RibbonPageGroup>
    {
        internal event EventHandler Changed;
        public void AddRange(RibbonPageGroup[] groups) { foreach (var g in groups) Add(g); }
        protected override void InsertItem(int index, RibbonPageGroup item) { base.InsertItem(index, item); item.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class RibbonPage : Component
    {
        public RibbonPage() { Groups.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); }
        public RibbonPage(string text) : this() { Text = text; }
        internal event EventHandler Changed;
        public string Name { get; set; }
        public string Text { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public RibbonPageGroupCollection Groups { get; } = new RibbonPageGroupCollection();
    }

    public class RibbonPageCollection : System.Collections.ObjectModel.Collection<RibbonPage>
    {
        internal event EventHandler Changed;
        public void AddRange(RibbonPage[] pages) { foreach (var p in pages) Add(p); }
        protected override void InsertItem(int index, RibbonPage item) { base.InsertItem(index, item); item.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class RibbonQuickAccessToolbar
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public bool ShowCustomizeItem { get; set; } = true;
    }

    /// <summary>
    /// A ribbon docked at the top of its form: a caption line (the toolbar's static items), the
    /// page tabs and the selected page's groups of buttons.
    /// </summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly FlowLayoutPanel groupsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, Padding = new Padding(2) };
        readonly Label captionLabel = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };
        readonly TabStrip tabs;
        RibbonPage selectedPage;
        int updateCount;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 123;
            BackColor = SystemColors.Control;
            tabs = new TabStrip(this) { Dock = DockStyle.Top, Height = 22 };
            Controls.Add(groupsPanel);
            Controls.Add(tabs);
            Controls.Add(captionLabel);
            Pages.Changed += (s, e) => Rebuild();
            Toolbar.ItemLinks.Changed += (s, e) => Rebuild();
            ExpandCollapseItem = new BarButtonItem();
        }

        public BarItems Items { get; } = new BarItems();
        public RibbonPageCollection Pages { get; } = new RibbonPageCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public BarButtonItem ExpandCollapseItem { get; }
        public bool AllowMinimizeRibbon { get; set; } = true;
        public string ApplicationButtonText { get; set; }
        public int MaxItemId { get; set; }
        /// <summary>
        /// RibbonStyle, AllowMinimizeRibbon and ShowExpandCollapseButton are stored but nothing
        /// here reads them, unlike DevExpress, where they choose the ribbon's look and whether it
        /// can be minimized.
        /// </summary>
        public RibbonControlStyle RibbonStyle { get; set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public bool ShowCategoryInCaption { get; set; } = true;
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public ShowPageHeadersMode ShowPageHeadersMode { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; } = true;
        public RibbonPage SelectedPage
        {
            get => selectedPage ?? Pages.FirstOrDefault();
            set { selectedPage = value; SelectedPageChanged?.Invoke(this, EventArgs.Empty); Rebuild(); }
        }
        public event EventHandler SelectedPageChanged;

        void ISupportInitialize.BeginInit() => updateCount++;
        void ISupportInitialize.EndInit() { if (--updateCount <= 0) { updateCount = 0; Rebuild(); } }

        void Rebuild()
        {
            if (updateCount > 0) return;
            captionLabel.Text = string.Join("  ", Toolbar.ItemLinks.Select(l => l.Item.Caption).Where(c => !string.IsNullOrEmpty(c)));
            captionLabel.Visible = captionLabel.Text.Length > 0;
            // Only Hide hides the tabs, so ShowOnMultiplePages still shows them for a single page,
            // unlike DevExpress, which hides the page headers in that case.
            tabs.Visible = ShowPageHeadersMode != ShowPageHeadersMode.Hide && Pages.Count > 0;
            tabs.Invalidate();
            groupsPanel.SuspendLayout();
            foreach (Control c in groupsPanel.Controls.Cast<Control>().ToList()) c.Dispose();
            groupsPanel.Controls.Clear();
            var page = SelectedPage;
            if (page != null)
                foreach (var group in page.Groups.Where(g => g.Visible))
                    groupsPanel.Controls.Add(new GroupBox(group));
            groupsPanel.ResumeLayout(true);
            foreach (RibbonPageGroup g in page?.Groups ?? new RibbonPageGroupCollection()) { g.Changed -= Group_Changed; g.Changed += Group_Changed; }
        }
        void Group_Changed(object sender, EventArgs e) { if (!IsDisposed) BeginInvokeRebuild(); }
        bool rebuildPending;
        void BeginInvokeRebuild()
        {
            if (!IsHandleCreated) { Rebuild(); return; }
            if (rebuildPending) return;
            rebuildPending = true;
            BeginInvoke(new Action(() => { rebuildPending = false; Rebuild(); }));
        }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Rebuild(); }

        /// <summary>The tabs of the ribbon's pages.</summary>
        class TabStrip : Control
        {
            readonly RibbonControl owner;
            public TabStrip(RibbonControl owner) { this.owner = owner; SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true); }
            IEnumerable<KeyValuePair<RibbonPage, Rectangle>> Tabs()
            {
                int x = 4;
                foreach (var p in owner.Pages.Where(p => p.Visible))
                {
                    int w = TextRenderer.MeasureText(p.Text, Font).Width + 16;
                    yield return new KeyValuePair<RibbonPage, Rectangle>(p, new Rectangle(x, 0, w, Height));
                    x += w;
                }
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                foreach (var t in Tabs())
                {
                    bool sel = t.Key == owner.SelectedPage;
                    if (sel) { e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, t.Value); e.Graphics.DrawRectangle(SystemPens.ControlDark, t.Value.X, t.Value.Y, t.Value.Width - 1, t.Value.Height); }
                    TextRenderer.DrawText(e.Graphics, t.Key.Text, Font, t.Value, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                foreach (var t in Tabs()) if (t.Value.Contains(e.Location)) { owner.SelectedPage = t.Key; break; }
            }
        }

        /// <summary>A page group: its buttons in a row above its caption.</summary>
        class GroupBox : Panel
        {
            const int CaptionHeight = 16;
            readonly RibbonPageGroup group;
            public GroupBox(RibbonPageGroup group)
            {
                this.group = group;
                Margin = new Padding(0, 0, 4, 0);
                int x = 2, h = 0;
                foreach (var link in group.ItemLinks)
                {
                    var b = new ItemButton(link);
                    if (link.BeginGroup && x > 2) x += 6;
                    b.Location = new Point(x, 2);
                    Controls.Add(b);
                    x += b.Width + 2;
                    h = Math.Max(h, b.Height);
                }
                int captionWidth = TextRenderer.MeasureText(group.Text, Font).Width + 12;
                Size = new Size(Math.Max(x + 2, captionWidth), h + 4 + CaptionHeight);
                SetStyle(ControlStyles.ResizeRedraw, true);
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var r = new Rectangle(0, Height - CaptionHeight, Width, CaptionHeight);
                TextRenderer.DrawText(e.Graphics, group.Text, Font, r, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                e.Graphics.DrawLine(SystemPens.ControlDark, Width - 1, 2, Width - 1, Height - 2);
            }
        }

        /// <summary>One item link drawn as a flat button: large ones with the glyph above the caption; pressed while a check item is checked.</summary>
        class ItemButton : Control
        {
            readonly BarItemLink link;
            bool hot;
            public ItemButton(BarItemLink link)
            {
                this.link = link;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.Selectable, false);
                link.Item.Changed += Item_Changed;
                CalcSize();
            }
            bool Large => (link.Item.RibbonStyle & RibbonItemStyles.Large) != 0;
            Image Glyph => Large ? link.Item.LargeGlyph ?? link.Item.Glyph : link.Item.Glyph;
            void CalcSize()
            {
                var text = TextRenderer.MeasureText(link.Item.Caption, Font);
                var img = Glyph;
                Size = Large ? new Size(Math.Max(50, Math.Max(text.Width, Math.Min(32, img?.Width ?? 32)) + 8), 54)
                             : new Size(text.Width + (img != null ? 20 : 0) + 8, 22);
            }
            void Item_Changed(object sender, EventArgs e) { if (IsDisposed) return; Enabled = link.Item.Enabled; CalcSize(); Invalidate(); }
            bool Pressed => link.Item is BarCheckItem c && c.Checked;
            protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
            protected override void OnMouseLeave(EventArgs e) { hot = false; Invalidate(); base.OnMouseLeave(e); }
            protected override void OnClick(EventArgs e) { base.OnClick(e); if (link.Item.Enabled) link.Item.OnClick(link); }
            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                if (Pressed || hot)
                {
                    using (var b = new SolidBrush(Pressed ? SystemColors.ControlDark : SystemColors.ControlLight)) g.FillRectangle(b, ClientRectangle);
                    g.DrawRectangle(SystemPens.ControlDarkDark, 0, 0, Width - 1, Height - 1);
                }
                var img = Glyph;
                var color = link.Item.Enabled ? SystemColors.ControlText : SystemColors.GrayText;
                if (Large)
                {
                    if (img != null) { int s = Math.Min(32, img.Height); g.DrawImage(img, (Width - s * img.Width / Math.Max(1, img.Height)) / 2, 3, s * img.Width / Math.Max(1, img.Height), s); }
                    TextRenderer.DrawText(g, link.Item.Caption, Font, new Rectangle(0, 36, Width, Height - 36), color, TextFormatFlags.HorizontalCenter | TextFormatFlags.Top);
                }
                else
                {
                    int x = 4;
                    if (img != null) { g.DrawImage(img, x, (Height - 16) / 2, 16, 16); x += 20; }
                    TextRenderer.DrawText(g, link.Item.Caption, Font, new Rectangle(x, 0, Width - x, Height), color, TextFormatFlags.VerticalCenter);
                }
            }
            protected override void Dispose(bool disposing) { link.Item.Changed -= Item_Changed; base.Dispose(disposing); }
        }
    }
}

namespace DevExpress.XtraBars.Docking { internal static class NamespaceMarker { } }
