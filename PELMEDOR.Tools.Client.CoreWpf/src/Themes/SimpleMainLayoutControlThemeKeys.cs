/*
 * Three layout theme entries: progress color, background brush and foreground brush.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum SimpleMainLayoutControlThemeKeys
    {
        ProgressColor,
        BackgroundBrush,
        ForegroundBrush
    }
}
