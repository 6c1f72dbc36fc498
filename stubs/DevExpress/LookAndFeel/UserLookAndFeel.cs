// Stand-in for DevExpress.LookAndFeel (DevExpress WinForms), written from the callers. There are
// no skins here: a look and feel only keeps its settings, and the controls draw with system colours.
using System;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }
    public enum ActiveLookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    /// <summary>The look and feel of a control, or the application default (<see cref="Default"/>).</summary>
    public class UserLookAndFeel
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel(null);
        public static UserLookAndFeel Default => defaultLookAndFeel;

        readonly object owner;
        string skinName = "DevExpress Style";
        LookAndFeelStyle style = LookAndFeelStyle.Skin;
        bool useDefault = true, useWindowsXPTheme;

        public UserLookAndFeel(object ownerControl) { owner = ownerControl; }

        public event EventHandler StyleChanged;
        void OnStyleChanged() => StyleChanged?.Invoke(this, EventArgs.Empty);

        public object OwnerControl => owner;
        public string SkinName { get => skinName; set { skinName = value; OnStyleChanged(); } }
        public LookAndFeelStyle Style { get => style; set { style = value; OnStyleChanged(); } }
        public bool UseDefaultLookAndFeel { get => useDefault; set { useDefault = value; OnStyleChanged(); } }
        public bool UseWindowsXPTheme { get => useWindowsXPTheme; set { useWindowsXPTheme = value; OnStyleChanged(); } }

        /// <summary>The settings in force: this object's own, or the default's when it uses the default.</summary>
        UserLookAndFeel Active => useDefault && this != defaultLookAndFeel ? defaultLookAndFeel : this;
        public ActiveLookAndFeelStyle ActiveStyle
        {
            get
            {
                var a = Active;
                if (a.useWindowsXPTheme) return ActiveLookAndFeelStyle.WindowsXP;
                return (ActiveLookAndFeelStyle)Enum.Parse(typeof(ActiveLookAndFeelStyle), a.style.ToString());
            }
        }
        public string ActiveSkinName => Active.skinName;

        public void SetSkinStyle(string skinName) { this.skinName = skinName; style = LookAndFeelStyle.Skin; useWindowsXPTheme = false; useDefault = false; OnStyleChanged(); }
        public void SetWindowsXPStyle() { useWindowsXPTheme = true; useDefault = false; OnStyleChanged(); }
        public void SetDefaultStyle() { useDefault = true; OnStyleChanged(); }
        public void Assign(UserLookAndFeel source)
        {
            if (source == null) return;
            skinName = source.skinName; style = source.style; useDefault = source.useDefault; useWindowsXPTheme = source.useWindowsXPTheme;
            OnStyleChanged();
        }
    }
}
