using System;
using System.Drawing;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    /// <summary>
    /// Элемент навигатора и вид ссылки на него.
    /// </summary>
    public class NavItemData
    {
        /// <summary>Вид ссылки: какие значения показывать и каким цветом.</summary>
        public readonly NavItemLinkData Link = new NavItemLinkData();
    }

    /// <summary>
    /// Вид ссылки навигатора со значениями (см. CaptionLinkWithValueLabel).
    /// </summary>
    public class NavItemLinkData
    {
        public bool ValueVisible = true;
        public bool Value2Visible = true;
        public Color ValueForeColor = Color.Black;
        public Color Value2ForeColor = Color.Black;
    }

    /// <summary>
    /// Аргументы выбора элемента навигатора.
    /// </summary>
    public class NavItemSelectedEventArgs<TNavItemData> : EventArgs
        where TNavItemData : NavItemData
    {
        public NavItemSelectedEventArgs(TNavItemData navItem)
        {
            NavItem = navItem;
        }

        public TNavItemData NavItem { get; private set; }
    }
}
