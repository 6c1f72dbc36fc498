/*
 * Names for the settings XML. The plain names are used when writing the root element and its
 * version attribute, and the XPath forms select that same element and attribute relative to the
 * current node when reading.
 */
namespace RENMENO.Tools4.Common.Core.Configuration
{
    internal sealed class AppSettingsElementsName
    {
        internal const string SettingsNode = "applicationSettings";
        internal const string SettingsVersionAttr = "settingsVersion";
    }

    internal sealed class AppSettingsElementsNameXPath
    {
        internal const string SettingsNode = "./applicationSettings";
        internal const string SettingsVersionAttr = "./@settingsVersion";
    }
}
