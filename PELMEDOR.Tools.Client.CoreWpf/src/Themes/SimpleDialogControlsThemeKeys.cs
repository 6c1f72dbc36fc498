/*
 * Names dialog theme entries: background, loading indicator color, group caption, hyperlink button
 * look, and header background and pattern image. Values are implicit, from 0 in declaration order.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum SimpleDialogControlsThemeKeys
    {
        BackgroundColor,
        BackgroundBrush,
        LoadingIndicatorForegroundColor,
        GroupCaptionForegroundBrush,
        GroupCaptionStyle,
        HyperlinkButtonStyle,
        HyperlinkButtonBorderBrush,
        HyperlinkButtonBackgroundBrush,
        VerticalHyperlinkButtonTextBrush,
        VerticalHyperlinkButtonSeparatorColor,
        HeaderBackgroundBrush,
        HeaderBackgroundPatternImageSource,
    }
}
