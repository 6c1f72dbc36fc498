// Stand-in for DevExpress.XtraNavBar (DevExpress WinForms), written from the callers: a side bar of
// groups (caption headers that expand or collapse) holding item links (image and caption); clicking
// a link raises LinkClicked. Its view info decides which parts hot-track; a group painter and its
// client painter give the group client area its indents and background.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraNavBar.ViewInfo;

namespace DevExpress.XtraNavBar
{
    public enum NavBarHitTest { None, GroupCaption, GroupCaptionButton, GroupClient, GroupBottom, GroupBottomButton, Link, LinkCaption, LinkImage, UpButton, DownButton, ContentButton, ExpandButton }
    [Flags] public enum NavBarState { Normal = 0, Hot = 1, Pressed = 2, Selected = 4, Disabled = 8 }
    public enum NavBarGroupStyle { Default, LargeIconsText, SmallIconsText, LargeIconsList, SmallIconsList, ControlContainer }

    public class NavBarLinkEventArgs : EventArgs
    {
        public NavBarLinkEventArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; }
    }
    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class NavBarGroupEventArgs : EventArgs
    {
        public NavBarGroupEventArgs(NavBarGroup group) { Group = group; }
        public NavBarGroup Group { get; }
    }
    public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

    public class NavElement : Component
    {
        string caption = string.Empty;
        internal event EventHandler Changed;
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        public string Name { get; set; }
        public object Tag { get; set; }
        public string Caption { get => caption; set { caption = value ?? string.Empty; OnChanged(); } }
        public string Hint { get; set; }
        Image smallImage, largeImage;
        public Image SmallImage { get => smallImage; set { smallImage = value; OnChanged(); } }
        public Image LargeImage { get => largeImage; set { largeImage = value; OnChanged(); } }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// Neither this Appearance nor the control's own Appearance is read when drawing. In
        /// DevExpress, appearances supply the fonts and colours of the painted elements.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class NavBarItem : NavElement
    {
        public NavBarItem() { }
        public NavBarItem(string caption) { Caption = caption; }
        public bool Enabled { get; set; } = true;
        public event NavBarLinkEventHandler LinkClicked;
        public event NavBarLinkEventHandler LinkPressed;
        internal void RaiseLinkClicked(NavBarItemLink link) => LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link));
        internal void RaiseLinkPressed(NavBarItemLink link) => LinkPressed?.Invoke(this, new NavBarLinkEventArgs(link));
    }

    public class NavBarItemLink
    {
        internal NavBarItemLink(NavBarItem item, NavBarGroup group) { Item = item; Group = group; }
        public NavBarItem Item { get; }
        public NavBarGroup Group { get; }
        public string Caption => Item.Caption;
        public bool Visible => Item.Visible;
    }

    public class NavLinkCollection : IEnumerable<NavBarItemLink>
    {
        readonly NavBarGroup group;
        readonly List<NavBarItemLink> links = new List<NavBarItemLink>();
        internal event EventHandler Changed;
        internal NavLinkCollection(NavBarGroup group) { this.group = group; }
        public int Count => links.Count;
        public NavBarItemLink this[int index] => links[index];
        public NavBarItemLink Add(NavBarItem item) { var l = new NavBarItemLink(item, group); links.Add(l); Changed?.Invoke(this, EventArgs.Empty); return l; }
        public void AddRange(NavBarItemLink[] items) { foreach (var l in items) links.Add(new NavBarItemLink(l.Item, group)); Changed?.Invoke(this, EventArgs.Empty); }
        public void Remove(NavBarItemLink link) { links.Remove(link); Changed?.Invoke(this, EventArgs.Empty); }
        public void Clear() { links.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public IEnumerator<NavBarItemLink> GetEnumerator() => links.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => links.GetEnumerator();
    }

    public class NavBarGroup : NavElement
    {
        bool expanded;
        public NavBarGroup() { ItemLinks = new NavLinkCollection(this); ItemLinks.Changed += (s, e) => OnChanged(); }
        public NavBarGroup(string caption) : this() { Caption = caption; }
        public NavLinkCollection ItemLinks { get; }
        public bool Expanded { get => expanded; set { expanded = value; OnChanged(); } }
        public NavBarGroupStyle GroupStyle { get; set; }
        public Control ControlContainer { get; set; }
        public int GroupClientHeight { get; set; }
        public NavBarItemLink AddItem() { var item = new NavBarItem(); return ItemLinks.Add(item); }
    }

    public class NavBarGroupCollection : System.Collections.ObjectModel.Collection<NavBarGroup>
    {
        internal event EventHandler Changed;
        public void AddRange(NavBarGroup[] groups) { foreach (var g in groups) Add(g); }
        protected override void InsertItem(int index, NavBarGroup item) { base.InsertItem(index, item); item.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class NavBarItemCollection : System.Collections.ObjectModel.Collection<NavBarItem>
    {
        public void AddRange(NavBarItem[] items) { foreach (var i in items) Add(i); }
    }

    public class OptionsNavPane
    {
        public int ExpandedWidth { get; set; }
        public bool ShowExpandButton { get; set; } = true;
        public bool ShowOverflowPanel { get; set; } = true;
    }

    /// <summary>A side bar of groups with item links.</summary>
    public class NavBarControl : Control, ISupportInitialize
    {
        int updateCount;
        object hotObject;
        NavBarViewInfo viewInfo;
        BaseNavGroupPainter groupPainter;
        readonly VScrollBar scroll = new VScrollBar { Visible = false, Dock = DockStyle.Right };
        readonly List<KeyValuePair<object, Rectangle>> hitMap = new List<KeyValuePair<object, Rectangle>>();

        public NavBarControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            Groups.Changed += (s, e) => Refresh();
            scroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(scroll);
        }

        public NavBarGroupCollection Groups { get; } = new NavBarGroupCollection();
        public NavBarItemCollection Items { get; } = new NavBarItemCollection();
        public NavBarGroup ActiveGroup { get; set; }
        public OptionsNavPane OptionsNavPane { get; } = new OptionsNavPane();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public NavBarItemLink SelectedLink { get; set; }
        public event NavBarLinkEventHandler LinkClicked;
        public event NavBarGroupEventHandler GroupExpanded;
        public event NavBarGroupEventHandler GroupCollapsed;

        public NavBarViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());
        protected virtual NavBarViewInfo CreateViewInfo() => new SkinExplorerBarNavBarViewInfo(this);
        public BaseNavGroupPainter GroupPainter => groupPainter ?? (groupPainter = CreateGroupPainter());
        protected virtual BaseNavGroupPainter CreateGroupPainter() => new SkinExplorerBarNavGroupPainter(this);

        public void BeginInit() => updateCount++;
        public void EndInit() { if (updateCount > 0 && --updateCount == 0) Refresh(); }
        public void BeginUpdate() => BeginInit();
        public void EndUpdate() => EndInit();
        public override void Refresh() { if (updateCount == 0) base.Refresh(); }

        int CaptionHeight => Font.Height + 12;
        int LinkHeight => Math.Max(Font.Height + 6, 20);

        /// <summary>The parts of the bar at their places (filled while painting).</summary>
        public NavBarHitTest CalcHitInfo(Point p, out object element)
        {
            // Unlike DevExpress, whose CalcHitInfo takes a point and returns a NavBarHitInfo
            // object, this one returns only the kind of hit and passes out the element. It can
            // only report GroupCaption, LinkImage, LinkCaption, GroupClient or None. It also finds
            // nothing until OnPaint has filled the hit map.
            foreach (var kv in hitMap)
                if (kv.Value.Contains(p))
                {
                    element = kv.Key;
                    if (kv.Key is NavBarGroup) return NavBarHitTest.GroupCaption;
                    if (kv.Key is NavBarItemLink link) return p.X < kv.Value.Left + 22 && link.Item.SmallImage != null ? NavBarHitTest.LinkImage : NavBarHitTest.LinkCaption;
                    return NavBarHitTest.GroupClient;
                }
            element = null;
            return NavBarHitTest.None;
        }

        /// <summary>
        /// Groups and links are painted here with system brushes and fixed sizes. Only the group
        /// client background goes through the client painter. In DevExpress, painting of every part
        /// goes through the view's painters and the skin.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            hitMap.Clear();
            var g = e.Graphics;
            int width = ClientSize.Width - (scroll.Visible ? scroll.Width : 0);
            int y = -(scroll.Visible ? scroll.Value : 0);
            var clientPainter = GroupPainter.ClientPainter;
            using (var cache = new GraphicsCache(g))
            {
                foreach (var group in Groups.Where(gr => gr.Visible))
                {
                    var cap = new Rectangle(0, y, width, CaptionHeight);
                    hitMap.Add(new KeyValuePair<object, Rectangle>(group, cap));
                    bool hot = hotObject == group;
                    g.FillRectangle(hot ? SystemBrushes.ControlLight : SystemBrushes.Control, cap);
                    g.DrawLine(SystemPens.ControlDark, cap.Left, cap.Bottom - 1, cap.Right, cap.Bottom - 1);
                    int tx = 6;
                    var img = group.SmallImage ?? group.LargeImage;
                    if (img != null) { int s = Math.Min(img.Height, cap.Height - 4); g.DrawImage(img, 4, cap.Top + (cap.Height - s) / 2, s * img.Width / Math.Max(1, img.Height), s); tx = 8 + s; }
                    using (var bold = new Font(Font, FontStyle.Bold))
                        TextRenderer.DrawText(g, group.Caption, bold, new Rectangle(tx, cap.Top, width - tx - 20, cap.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    TextRenderer.DrawText(g, group.Expanded ? "▴" : "▾", Font, new Rectangle(width - 20, cap.Top, 16, cap.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                    y = cap.Bottom;
                    if (!group.Expanded) continue;
                    var links = group.ItemLinks.Where(l => l.Visible).ToList();
                    var info = new NavGroupClientInfoArgs(group, cache, Rectangle.Empty);
                    int top = clientPainter.GetClientIndent(info, IndentType.Top), left = clientPainter.GetClientIndent(info, IndentType.Left);
                    int bottom = clientPainter.GetClientIndent(info, IndentType.Bottom);
                    var client = new Rectangle(0, y, width, top + links.Count * LinkHeight + bottom + 4);
                    info.Bounds = client;
                    clientPainter.DrawBackground(info);
                    hitMap.Add(new KeyValuePair<object, Rectangle>(new object(), client));
                    int ly = client.Top + top + 2;
                    foreach (var link in links)
                    {
                        var r = new Rectangle(left + 4, ly, width - left - 8, LinkHeight);
                        hitMap.Insert(0, new KeyValuePair<object, Rectangle>(link, r));
                        bool selected = SelectedLink == link, lhot = hotObject == link;
                        if (selected) g.FillRectangle(SystemBrushes.Highlight, r);
                        else if (lhot) g.FillRectangle(SystemBrushes.ControlLight, r);
                        int lx = r.Left + 2;
                        // GroupStyle is never read, so links are always drawn as a list with
                        // 16-pixel small images. In DevExpress, the large-icon group styles show
                        // LargeImage instead.
                        if (link.Item.SmallImage != null) { g.DrawImage(link.Item.SmallImage, lx, r.Top + (r.Height - 16) / 2, 16, 16); lx += 20; }
                        using (var f = lhot ? new Font(Font, FontStyle.Underline) : null)
                            TextRenderer.DrawText(g, link.Caption, f ?? Font, new Rectangle(lx, r.Top, r.Right - lx, r.Height),
                                selected ? SystemColors.HighlightText : link.Item.Enabled ? SystemColors.HotTrack : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                        ly += LinkHeight;
                    }
                    y = client.Bottom;
                }
            }
            int total = y + (scroll.Visible ? scroll.Value : 0);
            bool need = total > ClientSize.Height;
            if (need != scroll.Visible) { scroll.Visible = need; Invalidate(); }
            if (need) { scroll.Maximum = total; scroll.LargeChange = Math.Max(1, ClientSize.Height); scroll.SmallChange = LinkHeight; }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var hit = CalcHitInfo(e.Location, out var element);
            if (!ViewInfo.ValidHotTracks.Contains(hit)) element = null;
            if (element != hotObject) { hotObject = element; Invalidate(); }
            Cursor = element is NavBarItemLink ? Cursors.Hand : Cursors.Default;
        }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); hotObject = null; Invalidate(); }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); if (scroll.Visible) scroll.Value = Math.Max(0, Math.Min(scroll.Maximum - scroll.LargeChange + 1, scroll.Value - Math.Sign(e.Delta) * LinkHeight * 3)); }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            CalcHitInfo(e.Location, out var element);
            if (element is NavBarGroup group)
            {
                group.Expanded = !group.Expanded;
                ActiveGroup = group;
                (group.Expanded ? GroupExpanded : GroupCollapsed)?.Invoke(this, new NavBarGroupEventArgs(group));
                Invalidate();
            }
            else if (element is NavBarItemLink link && link.Item.Enabled)
            {
                SelectedLink = link;
                Invalidate();
                link.Item.RaiseLinkPressed(link);
                link.Item.RaiseLinkClicked(link);
                LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link));
            }
        }
    }

    public enum IndentType { Left, Top, Right, Bottom }

    /// <summary>A group's client area being drawn.</summary>
    public class NavGroupClientInfoArgs : ObjectInfoArgs
    {
        public NavGroupClientInfoArgs(NavBarGroup group, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) { Group = group; }
        public NavBarGroup Group { get; }
    }

    public class CustomDrawObjectEventArgs : EventArgs
    {
        public CustomDrawObjectEventArgs(ObjectInfoArgs info) { ObjectInfo = info; }
        public ObjectInfoArgs ObjectInfo { get; }
        public GraphicsCache Cache => ObjectInfo.Cache;
        public Graphics Graphics => ObjectInfo.Graphics;
        public Rectangle RealBounds => ObjectInfo.Bounds;
        public bool Handled { get; set; }
    }

    /// <summary>Names of the nav pane skin's elements and options.</summary>
    public static class NavPaneSkins
    {
        public const string SkinGroupClient = "GroupClient", SkinGroupClientWithBorder = "GroupClientWithBorder", OptGroupClientTopIndent = "GroupClientTopIndent";
        static readonly Skin skin = CreateSkin();
        static Skin CreateSkin()
        {
            var s = new Skin("NavPane");
            s.Properties.SetValue(OptGroupClientTopIndent, 2);
            s[SkinGroupClient].BorderColor = SystemColors.Window;
            s[SkinGroupClient].BackColor = SystemColors.Window;
            s[SkinGroupClientWithBorder].BackColor = SystemColors.Window;
            return s;
        }
        /// <summary>
        /// The argument is ignored, and the same fixed skin built from system colours is returned
        /// every time. DevExpress instead returns the NavPane skin of the look and feel it is
        /// given.
        /// </summary>
        public static Skin GetSkin(object lookAndFeelOrControl) => skin;
    }
}

namespace DevExpress.XtraNavBar.ViewInfo
{
    /// <summary>Which parts of a nav bar track the mouse and which states a press gives them.</summary>
    public class NavBarViewInfo
    {
        NavBarHitTest[] hotTracks, pressedInfo; NavBarState[] pressedStates;
        public NavBarViewInfo(NavBarControl navBar) { NavBar = navBar; }
        public NavBarControl NavBar { get; }
        public NavBarHitTest[] ValidHotTracks => hotTracks ?? (hotTracks = CreateValidHotTracks());
        public NavBarHitTest[] ValidPressedInfo => pressedInfo ?? (pressedInfo = CreateValidPressedInfo());
        public NavBarState[] ValidPressedStateInfo => pressedStates ?? (pressedStates = CreateValidPressedStateInfo());
        protected virtual NavBarHitTest[] CreateValidHotTracks() => new[] { NavBarHitTest.GroupCaption, NavBarHitTest.LinkCaption, NavBarHitTest.LinkImage, NavBarHitTest.Link };
        protected virtual NavBarHitTest[] CreateValidPressedInfo() => new[] { NavBarHitTest.GroupCaption, NavBarHitTest.LinkCaption, NavBarHitTest.LinkImage, NavBarHitTest.Link };
        protected virtual NavBarState[] CreateValidPressedStateInfo() => new[] { NavBarState.Pressed, NavBarState.Pressed, NavBarState.Pressed, NavBarState.Pressed };
    }
    public class SkinExplorerBarNavBarViewInfo : NavBarViewInfo { public SkinExplorerBarNavBarViewInfo(NavBarControl navBar) : base(navBar) { } }

    /// <summary>Draws a nav bar's groups; its client painter draws the group client areas.</summary>
    public class BaseNavGroupPainter
    {
        BaseNavGroupClientPainter clientPainter;
        public BaseNavGroupPainter(NavBarControl navBar) { NavBar = navBar; }
        public NavBarControl NavBar { get; }
        public BaseNavGroupClientPainter ClientPainter => clientPainter ?? (clientPainter = CreateGroupClientPainter());
        protected virtual BaseNavGroupClientPainter CreateGroupClientPainter() => new BaseNavGroupClientPainter(this);
    }
    public class SkinExplorerBarNavGroupPainter : BaseNavGroupPainter
    {
        public SkinExplorerBarNavGroupPainter(NavBarControl navBar) : base(navBar) { }
        protected override BaseNavGroupClientPainter CreateGroupClientPainter() => new SkinExplorerBarNavGroupClientPainter(this);
    }

    public class BaseNavGroupClientPainter
    {
        public BaseNavGroupClientPainter(BaseNavGroupPainter groupPainter) { GroupPainter = groupPainter; }
        public BaseNavGroupPainter GroupPainter { get; }
        public NavBarControl NavBar => GroupPainter.NavBar;
        public int GetClientIndent(NavGroupClientInfoArgs e, IndentType indent) => CalcClientIndent(e, indent);
        protected virtual int CalcClientIndent(NavGroupClientInfoArgs e, IndentType indent) => indent == IndentType.Top || indent == IndentType.Bottom ? 2 : 4;
        public void DrawBackground(NavGroupClientInfoArgs e) => DrawBackgroundCore(e, new CustomDrawObjectEventArgs(e));
        protected virtual void DrawBackgroundCore(NavGroupClientInfoArgs e, CustomDrawObjectEventArgs custom) => e.Cache.FillRectangle(SystemColors.Window, e.Bounds);
    }
    public class SkinExplorerBarNavGroupClientPainter : BaseNavGroupClientPainter
    {
        public SkinExplorerBarNavGroupClientPainter(BaseNavGroupPainter groupPainter) : base(groupPainter) { }
        protected override void DrawBackgroundCore(NavGroupClientInfoArgs e, CustomDrawObjectEventArgs custom)
            => ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, new SkinElementInfo(NavPaneSkins.GetSkin(NavBar)[NavPaneSkins.SkinGroupClient], e.Bounds));
    }
}
