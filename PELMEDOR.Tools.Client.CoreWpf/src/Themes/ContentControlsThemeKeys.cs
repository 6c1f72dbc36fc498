/*
 * Names flow and scroll container styles, each in plain, horizontal and vertical form; values are
 * implicit, starting at 0.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum ContentControlsThemeKeys
    {
        SimpleFlowContainerStyle,
        SimpleHorizontalFlowContainerStyle,
        SimpleVerticalFlowContainerStyle,
        SimpleScrollContainerStyle,
        SimpleHorizontalScrollContainerStyle,
        SimpleVerticalScrollContainerStyle,
    }
}
