/*
 * One named connection entry. UseLocal selects direct or remote mode, but both subsections are
 * always loaded and saved, so switching mode keeps the other mode's values.
 */
using PELMEDOR.Tools.Common.Core.Configuration;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Common.DataSource.Configuration
{
    /// <summary>
    /// Одно соединение: прямое (Local) или через сервер приложений (Remote).
    /// </summary>
    public class ConnectionItemSettingsSection : BaseSettingsSection
    {
        /// <summary>
        /// Unlike the subsections, the node name has no default and comes from the caller.
        /// </summary>
        public ConnectionItemSettingsSection(string nodeName)
            : base(nodeName)
        {
        }

        public string Name = string.Empty;
        public bool UseLocal;
        public readonly LocalConnectionSettingsSection Local = new LocalConnectionSettingsSection();
        public readonly RemoteConnectionSettingsSection Remote = new RemoteConnectionSettingsSection();

        /// <summary>
        /// Имя соединения, если своё не задано: "Прямое соединение" или адрес сервера.
        /// </summary>
        public string DefaultConnectionName
        {
            // For a remote connection with no ServerAddress this yields an empty string.
            get { return UseLocal ? "Прямое соединение" : Remote.ServerAddress; }
        }

        protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings)
        {
            // Missing attributes give an empty name and remote mode.
            Name = node.ToString("./@name", "");
            UseLocal = node.ToBoolean("./@useLocal", false);
            // Both subsections read from this same node whatever UseLocal says.
            Local.Load(node, settingsVersion, mergeSettings);
            Remote.Load(node, settingsVersion, mergeSettings);
        }

        protected override void DoSave(SafeXmlNode node)
        {
            node.AddAttribute("name", Name);
            node.AddAttribute("useLocal", UseLocal);
            Local.Save(node);
            Remote.Save(node);
        }
    }
}
