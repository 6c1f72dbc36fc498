// Stand-in for the reporting server's receipt signing: an RSA key and a self-signed certificate made
// at start, and detached CMS signatures over the receipts (Mono cannot compute SignedCms, so
// BouncyCastle builds them; the client checks them with SignedCms.CheckSignature).
using System;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace DRAMEVAN.ReportingServer.Stub
{
    internal class Receipts
    {
        readonly AsymmetricKeyParameter _key;
        readonly X509Certificate _cert;

        public Receipts(string subject)
        {
            var random = new SecureRandom();
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(random, 2048));
            var pair = generator.GenerateKeyPair();
            var certGenerator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=" + subject);
            certGenerator.SetSerialNumber(BigInteger.ProbablePrime(64, random));
            certGenerator.SetIssuerDN(name);
            certGenerator.SetSubjectDN(name);
            certGenerator.SetNotBefore(DateTime.UtcNow.Date.AddDays(-1));
            certGenerator.SetNotAfter(DateTime.UtcNow.Date.AddYears(1));
            certGenerator.SetPublicKey(pair.Public);
            _cert = certGenerator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));
            _key = pair.Private;
        }

        public X509Certificate Certificate { get { return _cert; } }

        /// <summary>The certificate in DER form.</summary>
        public byte[] CertificateData { get { return _cert.GetEncoded(); } }

        /// <summary>Detached CMS signature over the data, with the signing certificate inside.</summary>
        public byte[] SignDetached(byte[] data)
        {
            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(_key, _cert, CmsSignedGenerator.DigestSha256);
            generator.AddCertificates(CollectionUtilities.CreateStore(new[] { _cert }));
            return generator.Generate(new CmsProcessableByteArray(data), false).GetEncoded();
        }
    }
}
