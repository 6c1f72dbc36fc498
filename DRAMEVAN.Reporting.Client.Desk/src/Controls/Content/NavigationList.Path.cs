using System;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Цепочка навигации главного окна: кнопка "МЕНЮ" (переход в главное меню) и наименование текущей
    /// страницы.
    /// </summary>
    public partial class NavigationList
    {
        private bool _menuClickAttached;

        /// <summary>
        /// Нажатие на кнопку "МЕНЮ".
        /// </summary>
        public event EventHandler MenuClick;

        /// <summary>
        /// Показать текущую страницу; menuVisible - показывать ли кнопку перехода в меню.
        /// </summary>
        internal void ShowPage(NavigationItem page, bool menuVisible)
        {
            if (!_menuClickAttached)
            {
                xtraGlassButton1.Click += (sender, e) => MenuClick?.Invoke(this, e);
                _menuClickAttached = true;
            }
            xtraGlassButton1.Visible = menuVisible;
            xtraGlassButton2.Text = page.Caption;
            xtraGlassButton2.Width = TextRenderer.MeasureText(page.Caption, xtraGlassButton2.Font).Width + 40;
        }
    }
}
