namespace DRAMEVAN.Tools.Crypto.API.Settings
{
    /// <summary>
    /// The OCSP and TSP addresses signing works with.
    /// </summary>
    public class CryptoSettingsProviderInfo
    {
        public string OcspUrl { get; set; }

        public string TspUrl { get; set; }
    }

    /// <summary>
    /// Holds the addresses the callers set before they sign; until then the ones of the library's settings.
    /// </summary>
    public static class CryptoSettingsProvider
    {
        private static CryptoSettingsProviderInfo _info = new CryptoSettingsProviderInfo
        {
            OcspUrl = Properties.Settings.Default.OCSP_SERVER_URL,
            TspUrl = Properties.Settings.Default.TSP_SERVER_URL
        };

        public static void Init(CryptoSettingsProviderInfo info)
        {
            _info = info;
        }
    }
}
