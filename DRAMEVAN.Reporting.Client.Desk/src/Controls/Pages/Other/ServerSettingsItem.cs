/*
 * Holds one remote server's address, port, transport and channel flags, active state and user
 * credentials as read-only properties, all set once in the constructor from a RemoteServer; the
 * private setters are not used anywhere else in the class.
 */
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Tools.Common.Misc;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    public class ServerSettingsItem
    {
        public string ServerAddress { get; private set; }

        public string UserLogin { get; private set; }

        /// <summary>
        /// The password is held as raw bytes rather than a string.
        /// </summary>
        public byte[] UserPassword { get; private set; }

        public CryptoHelper.CertificateCredentials UserCertCredentials { get; private set; }

        public decimal ServerPort { get; private set; }

        public bool UseTcpProtocol { get; private set; }

        public bool UseSecuredChannel { get; private set; }

        public bool IsActive { get; private set; }

        public ServerSettingsItem(API.DataSource.RemoteServer.RemoteServer server)
        {
            this.ServerAddress = server.ServerAddress;
            // Builds a new CertificateCredentials from the server's client certificate credentials
            // instead of holding the server's own object.
            this.UserCertCredentials = new CryptoHelper.CertificateCredentials(server.ClientCertificateCredentials);
            this.UserLogin = server.SettingsUserLogin;
            // The password passes through Copy() rather than being assigned directly from the
            // server.
            this.UserPassword = server.SettingsUserPassword.Copy();
            this.ServerPort = server.ServerPort;
            this.UseTcpProtocol = server.UseTcpTransport;
            this.UseSecuredChannel = server.UseSecuredChannel;
            this.IsActive = server.IsActive;
        }

    }
}
