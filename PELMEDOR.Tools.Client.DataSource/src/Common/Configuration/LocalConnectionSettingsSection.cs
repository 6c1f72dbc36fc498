/*
 * Holds the one setting of a direct connection, the schema name, kept in the defaultDataSchema
 * attribute of its node.
 */
using PELMEDOR.Tools.Common.Core.Configuration;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Common.DataSource.Configuration
{
    /// <summary>
    /// Настройки прямого соединения с БД.
    /// </summary>
    public class LocalConnectionSettingsSection : BaseSettingsSection
    {
        /// <summary>
        /// Node name used when no other is given, as ConnectionItemSettingsSection does for its
        /// Local field.
        /// </summary>
        public const string DefaultNodeName = "local";

        public LocalConnectionSettingsSection(string nodeName = DefaultNodeName)
            : base(nodeName)
        {
        }

        /// <summary>
        /// Схема БД, которой предваряются имена хранимых процедур.
        /// </summary>
        public string DefaultDataSchema = string.Empty;

        protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings)
        {
            // A missing attribute leaves an empty schema.
            DefaultDataSchema = node.ToString("./@defaultDataSchema", "");
        }

        protected override void DoSave(SafeXmlNode node)
        {
            node.AddAttribute("defaultDataSchema", DefaultDataSchema);
        }
    }
}
