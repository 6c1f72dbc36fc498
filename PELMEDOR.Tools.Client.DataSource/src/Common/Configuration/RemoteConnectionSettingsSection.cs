/*
 * Holds the settings for reaching the application server over the network, covering transport,
 * security and an optional proxy, and builds the service address from them. Every field maps to
 * one attribute of the same name in camel case, except UserCerificate, which is stored as
 * userCertificate. Missing attributes load as empty strings, 0 or false.
 */
using PELMEDOR.Tools.Common.Core.Configuration;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Common.DataSource.Configuration
{
    /// <summary>
    /// Настройки соединения с сервером приложений.
    /// </summary>
    public class RemoteConnectionSettingsSection : BaseSettingsSection
    {
        /// <summary>
        /// Node name used when no other is given, as ConnectionItemSettingsSection does for its
        /// Remote field.
        /// </summary>
        public const string DefaultNodeName = "remote";

        public RemoteConnectionSettingsSection(string nodeName = DefaultNodeName)
            : base(nodeName)
        {
        }

        public string ServerAddress = string.Empty;
        public int ServerPort;
        public string ApplicationCode = string.Empty;
        public bool UseTcpTransport;
        public bool UseSecuredChannel;
        public bool UseHttps;
        public string UserCerificate = string.Empty;
        public bool UseProxy;
        public string ProxyAddress = string.Empty;
        public int ProxyPort;
        public bool UseProxyAuth;
        public string ProxyLogin = string.Empty;
        public string ProxyPassword = string.Empty;

        /// <summary>
        /// Адрес сервиса: ServerAddress, если в нём уже указана схема, иначе схема по виду транспорта
        /// (net.tcp, https, http), адрес и порт, например "http://127.0.0.1:8080/".
        /// </summary>
        public string ActivationUrl
        {
            get
            {
                if (ServerAddress.Contains("://"))
                    return ServerAddress;
                // TCP takes precedence over the other flags. https needs both UseSecuredChannel
                // and UseHttps; UseHttps alone still gives http.
                string scheme = UseTcpTransport ? "net.tcp" : (UseSecuredChannel && UseHttps ? "https" : "http");
                return ServerPort > 0
                    ? string.Format("{0}://{1}:{2}/", scheme, ServerAddress, ServerPort)
                    : string.Format("{0}://{1}/", scheme, ServerAddress);
            }
        }

        protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings)
        {
            ServerAddress = node.ToString("./@serverAddress", "");
            ServerPort = node.ToInt32("./@serverPort", 0);
            ApplicationCode = node.ToString("./@applicationCode", "");
            UseTcpTransport = node.ToBoolean("./@useTcpTransport", false);
            UseSecuredChannel = node.ToBoolean("./@useSecuredChannel", false);
            UseHttps = node.ToBoolean("./@useHttps", false);
            UserCerificate = node.ToString("./@userCertificate", "");
            UseProxy = node.ToBoolean("./@useProxy", false);
            ProxyAddress = node.ToString("./@proxyAddress", "");
            ProxyPort = node.ToInt32("./@proxyPort", 0);
            UseProxyAuth = node.ToBoolean("./@useProxyAuth", false);
            ProxyLogin = node.ToString("./@proxyLogin", "");
            ProxyPassword = node.ToString("./@proxyPassword", "");
        }

        /// <summary>
        /// All fields are written whatever the transport or proxy flags say, so values of unused
        /// options survive a save and reload.
        /// </summary>
        protected override void DoSave(SafeXmlNode node)
        {
            node.AddAttribute("serverAddress", ServerAddress);
            node.AddAttribute("serverPort", ServerPort);
            node.AddAttribute("applicationCode", ApplicationCode);
            node.AddAttribute("useTcpTransport", UseTcpTransport);
            node.AddAttribute("useSecuredChannel", UseSecuredChannel);
            node.AddAttribute("useHttps", UseHttps);
            node.AddAttribute("userCertificate", UserCerificate);
            node.AddAttribute("useProxy", UseProxy);
            node.AddAttribute("proxyAddress", ProxyAddress);
            node.AddAttribute("proxyPort", ProxyPort);
            node.AddAttribute("useProxyAuth", UseProxyAuth);
            node.AddAttribute("proxyLogin", ProxyLogin);
            node.AddAttribute("proxyPassword", ProxyPassword);
        }
    }
}
