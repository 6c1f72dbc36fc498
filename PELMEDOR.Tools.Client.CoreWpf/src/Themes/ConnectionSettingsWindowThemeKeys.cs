/*
 * Names connection settings window theme entries: a page style, image sources for the logo,
 * buttons and connection item states, plus the link presenter's text brush and template. Members
 * take implicit values from 0, so reordering renumbers them.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum ConnectionSettingsWindowThemeKeys
    {
        BaseConnectionSettingsPageStyle,
        MainLogoImageSource,
        ExportButtonImageSource,
        ImportButtonImageSource,
        PrevButtonImageSource,
        NextButtonImageSource,
        OkButtonImageSource,
        CancelButtonImageSource,
        ConnectionItemImageSource,
        DefaultConnectionItemImageSource,
        NewConnectionItemImageSource,
        EditConnectionItemImageSource,
        DeleteConnectionItemImageSource,
        ConnectionItemLinkPresenterTextBrush,
        ConnectionItemLinkPresenterTemplate,
    }
}
