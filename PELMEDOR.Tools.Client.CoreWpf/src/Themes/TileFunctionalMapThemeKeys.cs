/*
 * Names functional block map entries: a template selector, wrap and grid panel templates, and
 * style and data template pairs for items, item panels and group panels.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Themes
{
    public enum TileFunctionalMapThemeKeys
    {
        FunctionalBlockDataTemplateSelector,
        FunctionalBlockWrapPanelTemplate,
        FunctionalBlockGridPanelTemplate,
        FunctionalBlockItemStyle,
        FunctionalBlockItemDataTemplate,
        FunctionalBlockItemsPanelStyle,
        FunctionalBlockItemsPanelDataTemplate,
        FunctionalBlockGroupsPanelStyle,
        FunctionalBlockGroupsPanelDataTemplate
    }
}
