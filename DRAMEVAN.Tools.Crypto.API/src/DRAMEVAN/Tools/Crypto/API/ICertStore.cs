using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace DRAMEVAN.Tools.Crypto.API
{
    /// <summary>
    /// Where CryptoCore looks up the certificate of a signer.
    /// </summary>
    public interface ICertStore
    {
        X509Certificate2 FindCert(SubjectIdentifier si);
    }
}
