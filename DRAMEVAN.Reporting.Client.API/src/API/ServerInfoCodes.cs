/*
 * Holds three integer codes, 1 to 3, for kinds of server information.
 */
namespace DRAMEVAN.Reporting.Client.API {
    class ServerInfoCodes {

        public const int RegionServerInfo = 1;
        public const int ServerCertificate = 2;
        public const int CertificatesProviderUrl = 3;
    }
}
