/*
 * Names diagram connector color, brush, arrow styles and connector decorator template entries.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum DiagramControlsThemeKeys
    {
        ConnectorColor,
        ConnectorBrush,
        ArrowGridStyle,
        ArrowSymbolArrowStyle,
        ArrowSymbolDiamondStyle,
        ConnectorDecoratorTemplate,
    }
}
