/*
 * Names breadcrumb navigator theme entries: item border backgrounds for normal, active and
 * inactive states, a text brush and item styles. Members number from 0 in order.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum BreadcrumbNavigatorThemeKeys
    {
        ItemOuterBorderBackgroundBrush,
        NormalItemInnerBorderBackgroundBrush,
        ActiveItemInnerBorderBackgroundBrush,
        InactiveItemInnerBorderBackgroundBrush,
        ItemTextForegroundBrush,
        ItemBackgroundStyle,
        ItemForegroundStyle,
        HomeItemForegroundStyle,
    }
}
