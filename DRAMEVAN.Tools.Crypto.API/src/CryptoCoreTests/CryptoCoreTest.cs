/*
 * Runs the library's file-based round trips against fixed local paths: encrypt then decrypt, sign
 * then verify detached or attached, and a chain check of one certificate file. In each test the
 * first call writes a file that the next call reads, so the calls must run in that order. The
 * paths must exist on the test machine, and the current user's store must hold the matching
 * private keys.
 */
using System.Security.Cryptography.X509Certificates;
using DRAMEVAN.Tools.Crypto.API;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CryptoCoreTests
{
    [TestClass]
    public class CryptoCoreTest
    {
        [TestMethod]
        public void EncryptAndDecryptTest()
        {
            // The data and the recipient are the same certificate file, so Decrypt can succeed
            // only where that certificate's private key is installed.
            CryptoCore.Encrypt(@"D:\Users\jdoe\sample.cer", @"D:\Users\jdoe\_tmp.cer", @"D:\Users\jdoe\sample.cer");
            CryptoCore.Decrypt(@"D:\Users\jdoe\_tmp.cer", @"D:\Users\jdoe\_tmp1.cer");
        }

        [TestMethod]
        public void SignAndVerifyDetachedTest()
        {
            CryptoCore.Sign(@"D:\Users\jdoe\sample.cer", @"D:\Users\jdoe\SIGN-2012-256.cer", @"D:\Users\jdoe\2012 - 256 A.cer");
            CryptoCore.VerifyDetached(@"D:\Users\jdoe\SIGN-2012-256.cer", @"D:\Users\jdoe\sample.cer", true);
        }

        [TestMethod]
        public void SignAndVerify512Test()
        {
            CryptoCore.Sign(@"D:\Users\jdoe\sample.cer", @"D:\Users\jdoe\SIGN-2012-512.cer", @"D:\Users\jdoe\2012 - 512 A.cer");
            var certStore = new DramevanCertStore(StoreName.My, StoreLocation.CurrentUser);
            CryptoCore.Verify(@"D:\Users\jdoe\SIGN-2012-512.cer", true);
            CryptoCore.VerifyDetached(@"D:\Users\jdoe\SIGN-2012-512.cer", @"D:\Users\jdoe\sample.cer", true);
        }

        [TestMethod]
        public void CheckCertificateSignatureTest()
        {
            // Passing true turns off revocation and relaxes chain errors, so this mainly checks
            // that a chain can be built at all.
            CryptoCore.CheckSignature(new X509Certificate2(@"D:\Users\jdoe\2012 - 512 A.cer"), true);
        }
    }
}
