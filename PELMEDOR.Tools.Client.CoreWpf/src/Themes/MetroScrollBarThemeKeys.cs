/*
 * Names scroll bar part styles, backgrounds, hover brush and width entries, numbered from 0.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum MetroScrollBarThemeKeys
    {
        IncrementDecrementButton,
        ScrollBarPageButton,
        ScrollBarThumb,
        HorizontalScrollBarBackground,
        VerticalScrollBarBackground,
        MetroScrollBar,
        ScrollBarHoverBrush,
        ScrollBarWidth,
    }
}
