// Stand-in for DevExpress.Skins (DevExpress WinForms), written from the callers. There are no
// skin files: a skin answers with system colours and plain painters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins
{
    /// <summary>A registered skin (its name; nothing is painted from it here).</summary>
    public class SkinContainer
    {
        public SkinContainer(string skinName, string description) { SkinName = skinName; Description = description; }
        public string SkinName { get; }
        public string Description { get; }
    }

    public class SkinContainerCollection : System.Collections.ObjectModel.Collection<SkinContainer>
    {
        /// <summary>The skin of that name, or null.</summary>
        public SkinContainer this[string skinName] { get { foreach (var s in this) if (s.SkinName == skinName) return s; return null; } }
    }

    /// <summary>
    /// Keeps the skins known by name: the suite's own ones and those of registered skin assemblies,
    /// whose public classes describe each skin in a string[] property SkinInfo* (element 0 the name,
    /// element 1 the description).
    /// </summary>
    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();
        readonly List<Assembly> assemblies = new List<Assembly>();
        public SkinManager()
        {
            // Only these four names are known when the manager is made, whereas DevExpress lists
            // all of its bundled skins; the containers hold a name and description but no skin
            // data.
            foreach (var name in new[] { "DevExpress Style", "Blue", "Black", "Office 2013" }) Skins.Add(new SkinContainer(name, name));
        }
        public SkinContainerCollection Skins { get; } = new SkinContainerCollection();
        public IList<Assembly> RegisteredAssemblies => assemblies.AsReadOnly();
        public void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));
            if (assemblies.Contains(assembly)) return;
            assemblies.Add(assembly);
            // Only each skin's name and description are read, from the assembly's SkinInfo
            // string[] properties, and a name already known is skipped. DevExpress instead loads
            // the skin's own resources so that it can be painted.
            foreach (var type in assembly.GetExportedTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) continue;
                object instance = null;
                foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (prop.PropertyType != typeof(string[]) || !prop.Name.StartsWith("SkinInfo") || prop.GetIndexParameters().Length > 0) continue;
                    if (instance == null) instance = Activator.CreateInstance(type);
                    var info = (string[])prop.GetValue(instance);
                    if (info == null || info.Length == 0 || string.IsNullOrEmpty(info[0]) || Skins[info[0]] != null) continue;
                    Skins.Add(new SkinContainer(info[0], info.Length > 1 ? info[1] : info[0]));
                }
            }
        }
        /// <summary>
        /// Both do nothing here; in DevExpress they turn on skinned title bars for forms and for
        /// MDI child forms.
        /// </summary>
        public static void EnableFormSkins() { }
        public static void EnableMdiFormSkins() { }
    }

    /// <summary>Names of a skin's common colours.</summary>
    public static class CommonColors
    {
        public const string Control = "Control", ControlText = "ControlText", Window = "Window", WindowText = "WindowText",
            Highlight = "Highlight", HighlightText = "HighlightText", DisabledText = "DisabledText", DisabledControl = "DisabledControl",
            Info = "Info", InfoText = "InfoText", HotTrackedColor = "HotTrackedColor";
    }

    /// <summary>The colours of a skin: each name maps to the system colour of that name.</summary>
    public class SkinColors
    {
        /// <summary>
        /// Answers with system colours, and for any other name with the known colour of that name
        /// or Color.Empty, while a DevExpress skin takes its colours from the skin itself.
        /// </summary>
        public Color GetColor(string name)
        {
            switch (name)
            {
                case CommonColors.Control: return SystemColors.Control;
                case CommonColors.ControlText: return SystemColors.ControlText;
                case CommonColors.Window: return SystemColors.Window;
                case CommonColors.WindowText: return SystemColors.WindowText;
                case CommonColors.Highlight: return SystemColors.Highlight;
                case CommonColors.HighlightText: return SystemColors.HighlightText;
                case CommonColors.DisabledText: return SystemColors.GrayText;
                case CommonColors.DisabledControl: return SystemColors.Control;
                case CommonColors.Info: return SystemColors.Info;
                case CommonColors.InfoText: return SystemColors.InfoText;
                case CommonColors.HotTrackedColor: return SystemColors.HotTrack;
            }
            var known = Color.FromName(name);
            return known.IsKnownColor ? known : Color.Empty;
        }
    }

    public class SkinProperties
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public int GetInteger(string name) => values.TryGetValue(name, out var v) ? Convert.ToInt32(v) : 0;
        public void SetValue(string name, object value) => values[name] = value;
    }

    /// <summary>A named element of a skin, drawn as a flat, bordered area.</summary>
    public class SkinElement
    {
        public SkinElement(string name) { ElementName = name; }
        public string ElementName { get; }
        public Color BackColor { get; set; } = SystemColors.Control;
        public Color BorderColor { get; set; } = SystemColors.ControlDark;
    }

    public class Skin
    {
        readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();
        public Skin(string name) { Name = name; }
        public string Name { get; }
        public SkinColors Colors { get; } = new SkinColors();
        public SkinProperties Properties { get; } = new SkinProperties();
        public SkinElement this[string elementName]
        {
            get
            {
                if (!elements.TryGetValue(elementName, out var e)) elements[elementName] = e = new SkinElement(elementName);
                return e;
            }
        }
    }

    public static class CommonSkins
    {
        static readonly Skin skin = new Skin("Common");
        /// <summary>
        /// The look and feel is ignored and one shared skin is returned, while DevExpress returns
        /// the common skin of the look and feel's active skin.
        /// </summary>
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) => skin;
    }

    public class SkinElementInfo : ObjectInfoArgs
    {
        public SkinElementInfo(SkinElement element) { Element = element; }
        public SkinElementInfo(SkinElement element, Rectangle bounds) : base(bounds) { Element = element; }
        public SkinElement Element { get; }
    }

    /// <summary>Fills a skin element's bounds with its colour and draws its border.</summary>
    public class SkinElementPainter : ObjectPainter
    {
        public static SkinElementPainter Default { get; } = new SkinElementPainter();
        /// <summary>
        /// Draws a flat fill and a one-pixel border inside the bounds, where DevExpress paints the
        /// element's image from the skin.
        /// </summary>
        public override void DrawObject(ObjectInfoArgs e)
        {
            if (e?.Cache == null) return;
            var el = (e as SkinElementInfo)?.Element;
            e.Cache.FillRectangle(el?.BackColor ?? SystemColors.Control, e.Bounds);
            e.Cache.DrawRectangle(el?.BorderColor ?? SystemColors.ControlDark, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
        }
    }

    /// <summary>The border of a text box under a skin.</summary>
    public class SkinTextBorderPainter : BorderPainter
    {
        public SkinTextBorderPainter(UserLookAndFeel lookAndFeel) { LookAndFeel = lookAndFeel; }
        public UserLookAndFeel LookAndFeel { get; }
    }
}

namespace DevExpress.Skins.Info
{
    /// <summary>Describes a skin kept in an assembly's resources.</summary>
    public class SkinBlobXmlCreator
    {
        public SkinBlobXmlCreator(string skinName, string skinResourcePath, Assembly assembly)
        { SkinName = skinName; SkinResourcePath = skinResourcePath; Assembly = assembly; }
        public string SkinName { get; }
        public string SkinResourcePath { get; }
        public Assembly Assembly { get; }
    }
}
