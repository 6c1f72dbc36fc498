/*
 * Groups XAML mapping constants for four areas: core, themes, helpers and controls. Each area has
 * a short prefix, the CLR namespace it maps and a namespace definition URI. Because these are
 * const, each value is copied into any assembly that reads it when that assembly is built, so
 * changing one needs those assemblies rebuilt.
 */
namespace PELMEDOR.Tools.Client.CoreWpf
{
    public static class XmlNamespaceConstants
    {
        public const string CorePrefix = "st";
        public const string CoreNamespace = "PELMEDOR.Tools.Client.CoreWpf";
        public const string CoreNamespaceDefinition = "http://www.vendor.example/winfx/2011/xaml/core";

        public const string ThemesPrefix = "stt";
        public const string ThemesNamespace = "PELMEDOR.Tools.Client.CoreWpf.Themes";
        public const string ThemesNamespaceDefinition = "http://www.vendor.example/winfx/2011/xaml/themes";

        public const string HelpersPrefix = "sth";
        public const string HelpersNamespace = "PELMEDOR.Tools.Client.CoreWpf.Helpers";
        public const string HelpersNamespaceDefinition = "http://www.vendor.example/winfx/2011/xaml/helpers";

        public const string ControlsPrefix = "stc";
        public const string ControlsNamespace = "PELMEDOR.Tools.Client.CoreWpf.Controls";
        public const string ControlsNamespaceDefinition = "http://www.vendor.example/winfx/2011/xaml/controls";
    }
}
