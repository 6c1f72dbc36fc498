/*
 * Accepts a server certificate only if its chain builds with revocation checking switched off;
 * apart from one rejected problem code, the code passed in does not decide the result.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace PELMEDOR.Tools.Client.Core.Helpers
{
    /// <summary>
    /// Политика проверки сертификатов, отключающая проверку списка отозванных сертификатов (CRL).
    /// </summary>
    public class NoCRLCertificatePolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
        {
            var certificate = cert as X509Certificate2;
            // Anything that is not an X509Certificate2, or that arrives with this one problem
            // code, is refused before a chain is built.
            if (certificate == null || problem == unchecked((int)0x800B010F))
            {
                return false;
            }

            var chain = new X509Chain {ChainPolicy = {RevocationMode = X509RevocationMode.NoCheck}};
            return chain.Build(certificate);
        }
    }
}
