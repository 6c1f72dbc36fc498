using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.Core;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    // Обработчик события
    public delegate void NavItemSelectedEventHandler<TNavItemData>(object sender,
        NavItemSelectedEventArgs<TNavItemData> e) where TNavItemData : NavItemData;
}
