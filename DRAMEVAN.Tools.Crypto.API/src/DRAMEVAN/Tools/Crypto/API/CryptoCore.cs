/*
 * Wraps CMS/PKCS #7 operations over byte arrays and over files: enveloping data for recipient
 * certificates and opening it again, signing attached or detached, and verifying signatures or
 * certificate chains. Each file overload reads its input files, calls the byte-array overload, and
 * then writes or reports the result. Signing and the file verify overloads look certificates up in
 * the current user's personal store through DramevanCertStore, and every verify method ends in
 * _VerifySignedCms. The remaining helpers convert encoded issuer bytes to and from hex, and
 * reverse the order of issuer-name components while keeping quoted commas inside one component.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Text;
using DRAMEVAN.Tools.Common;

namespace DRAMEVAN.Tools.Crypto.API
{
    public class CryptoCore
    {
        private const uint Gost2012_256_ProvType = 80;
        private const uint Gost2012_512_ProvType = 77;
        private const uint Gost2012_1024_ProvType = 78;

        public static byte[] Encrypt(byte[] data, X509Certificate2[] recipients)
        {
            var recipientCollection = new X509Certificate2Collection(recipients);
            //создание сообщения, рассылаемого получателям (сертификаты будут включены в сообщение, с которым рассылаются данные)
            var encryptedCms = new EnvelopedCms(new ContentInfo(data));
            //методика шифровки должна совпадать с алгоритмом открытого ключа
            var cmsRecepients = new CmsRecipientCollection(SubjectIdentifierType.IssuerAndSerialNumber, recipientCollection);
            encryptedCms.Encrypt(cmsRecepients);
            //получаем закодированный пакет данных для списка указанных получателей
            //только эти сертификаты смогут раскодировать данные.
            return encryptedCms.Encode();
        }

        /// <summary>
        /// Arguments are file paths: the plaintext to read, the envelope to write (overwritten if
        /// present), and the recipient certificate whose public key encrypts.
        /// </summary>
        public static void Encrypt(string data, string enc, string recipient)
        {
            var cert = new X509Certificate2(File.ReadAllBytes(recipient));

            var encr = Encrypt(File.ReadAllBytes(data), new[] {cert});
            File.WriteAllBytes(enc, encr);
        }
        /// <summary>
        /// Раздифровать сообщение, для которого у нас есть сертификат зашифровавшего его.
        /// </summary>
        /// <param name="encrypted"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] encrypted)
        {
            var encryptedCms = new EnvelopedCms();
            // Decode must come before Decrypt; Decrypt with no arguments searches the certificate
            // stores for a recipient certificate with a private key and throws
            // CryptographicException if none matches.
            encryptedCms.Decode(encrypted);
            //Раскодируем данные (сертификат входит в сообщение).
            encryptedCms.Decrypt();
            return encryptedCms.ContentInfo.Content;
        }
        /// <summary>
        /// Reads an envelope produced by Encrypt from enc and writes the recovered content to dec.
        /// </summary>
        public static void Decrypt(string enc, string dec)
        {
            var decr = Decrypt(File.ReadAllBytes(enc));
            File.WriteAllBytes(dec, decr);
        }

        //  signers - массив сертификатов, которыми подписывается сертификат
        public static SignedCms SignCms(byte[] data, X509Certificate2[] signers, bool detached)
        {
            // With detached true the content is hashed but left out of the Encode output, so a
            // verifier must supply the same bytes again.
            var signedCms = new SignedCms(new ContentInfo(data), detached);
            DramevanCertStore certStore = new DramevanCertStore(StoreName.My, StoreLocation.CurrentUser);
            //формируем колекцию, из указанных отправителей
            foreach (var cert in signers)
            {
                // The signer is looked up in the store because a certificate loaded from a .cer
                // file has no private key; WholeChain embeds the issuing chain for verifiers. The
                // digest OID follows the public-key OID: the one key OID tested here selects the
                // first digest, and any other key gets the second.
                var oCMS = new CmsSigner(certStore.FindCert(cert))
                {
                    IncludeOption = X509IncludeOption.WholeChain,
                    DigestAlgorithm = new Oid(cert.PublicKey.Oid.Value == "1.2.643.7.1.1.1.2" ? "1.2.643.7.1.1.2.3" : "1.2.643.7.1.1.2.2")
                };
                // Each call adds one SignerInfo to the same message, so several signers give
                // parallel signatures; false lets the provider prompt, for example for a PIN.
                signedCms.ComputeSignature(oCMS, false);
            }
            return signedCms;
        }
        public static byte[] Sign(byte[] data, X509Certificate2[] signers, bool detached = true)
        {
            return SignCms(data, signers, detached).Encode();
        }
        /// <summary>
        /// The signer file is used only to find the matching certificate in the store; detached is
        /// the default, so sgn then holds only the signature.
        /// </summary>
        public static void Sign(string data, string sgn, string signer, bool detached = true)
        {
            //available to sign
            var cert = new X509Certificate2(File.ReadAllBytes(signer));

            var sign = Sign(File.ReadAllBytes(data), new[] {cert}, detached);
            File.WriteAllBytes(sgn, sign);
        }
        public static void Verify(byte[] signed, ICertStore store, bool checkSignatureOnly)
        {
            // Create a ContentInfo object to display the message's 
            // properties.
            var signedCms = new SignedCms();
            //decodes a CMS/PKCS #7 message
            signedCms.Decode(signed);
            _VerifySignedCms(signedCms, store, checkSignatureOnly);
        }

        public static byte[] VerifyAndDetach(byte[] signed, ICertStore store, bool checkSignatureOnly)
        {
            // Create a ContentInfo object to display the message's properties.
            var signedCms = new SignedCms();
            //decodes a CMS/PKCS #7 message
            signedCms.Decode(signed);
            _VerifySignedCms(signedCms, store, checkSignatureOnly);

            //Удаляем подпись
            signedCms.RemoveSignature(0);
            return signedCms.ContentInfo.Content;
        }

        public static void VerifyDetached(byte[] signature, byte[] data, ICertStore store, bool checkSignatureOnly)
        {
            // The ContentInfo built from data supplies the hashed content for a detached
            // signature, so Decode must follow this constructor.
            var signedCms = new SignedCms(new ContentInfo(data), true);
            signedCms.Decode(signature);
            _VerifySignedCms(signedCms, store, checkSignatureOnly);
        }

        private static void _VerifySignedCms(SignedCms signedCms, ICertStore store, bool checkSignatureOnly)
        {
            // With no store, only certificates embedded in the message are used for the check.
            if (store == null)
            {
                signedCms.CheckSignature(checkSignatureOnly);
                return;
            }
            bool clientSign = true;
            //готовим колекцию доверетельного хранилища сертификатов
            var certs = new X509Certificate2Collection();
            // Each SignerInfo is matched by its SignerIdentifier; found certificates become the
            // extra store passed to CheckSignature, and signers with no match add nothing.
            var siEnumerator = signedCms.SignerInfos.GetEnumerator();
            while (siEnumerator.MoveNext())
            {
                var si = siEnumerator.Current;
                //поиск по идентификатору подписавшего сертификата
                var origCert = store.FindCert(si.SignerIdentifier);
                if (origCert != null)
                {
                    //если цепочка пустая, то подписал клиент
                    if (origCert.Issuer == "")
                    {
                        clientSign = false;
                    }
                    certs.Add(origCert);
                }
            }
            // The check is signature-only when checkSignatureOnly is set or any found certificate
            // has no issuer; for example, false plus one issuer-less certificate still skips chain
            // checks.
            signedCms.CheckSignature(certs, !clientSign || checkSignatureOnly);
        }

        /// <summary>
        /// Returns 0 on success and 1 on any exception after printing its message, so callers test
        /// the return code instead of catching.
        /// </summary>
        public static int Verify(string signed, bool checkSignatureOnly)
        {
            DramevanCertStore certStore = new DramevanCertStore(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                Verify(File.ReadAllBytes(signed), certStore, checkSignatureOnly);
                return 0;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        public static int VerifyDetached(string signature, string data, bool checkSignatureOnly)
        {
            DramevanCertStore certStore = new DramevanCertStore(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                VerifyDetached(File.ReadAllBytes(signature), File.ReadAllBytes(data), certStore, checkSignatureOnly);
                return 0;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        public static void CheckSignature(X509Certificate2 cert, bool checkSignatureOnly)
        {
            //проверяем подпись сертификата через построение цепочки
            var chain = new X509Chain();
            if (checkSignatureOnly)
            {
                // Signature-only mode turns off revocation checks and sets every
                // X509VerificationFlags ignore flag, which relaxes chain errors such as expiry or
                // an untrusted root.
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
            }
            if (!chain.Build(cert))
                throw new CryptographicException(string.Join("; ", chain.ChainStatus.Select(s => s.StatusInformation)));
        }

        public static string GetIssuerEncodedString(byte[] issuerEncoded)
        {
            if (issuerEncoded == null)
                throw new Exception("Передан пустой издатель сертификата");
            // Writes two upper-case hex digits per byte: {0x30, 0x0A} gives "300A", and an empty
            // array gives an empty string.
            return string.Concat(issuerEncoded.Select(i => i.ToString("X2")));
        }
        public static byte[] GetIssuerEncodedFromString(string issuerEncodedString)
        {
            if (string.IsNullOrEmpty(issuerEncodedString))
                throw new Exception("Передан пустой издатель сертификата");
            // Inverse of GetIssuerEncodedString, reading pairs of hex digits: "300A" gives {0x30,
            // 0x0A}; with an odd length the last digit is dropped, so "300" gives {0x30}; a
            // non-hex pair throws FormatException.
            return Enumerable.Range(0, issuerEncodedString.Length / 2).Select(i =>
                                        byte.Parse(issuerEncodedString.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier)).ToArray();
        }
        public static string ReverseIssuerName(string issuername)
        {
            // Rejoining quoted parts first keeps quoted commas, so CN=A,O="B, C",C=RU becomes
            // C=RU,O="B, C",CN=A; whitespace around the commas stays as it stood.
            var splitString = _FixCommaSeparetedParametrError(issuername.Split(','));
            var builder = new StringBuilder(issuername.Length);
            for (var i = splitString.Length - 1; i >= 0; i--)
            {
                if (i != splitString.Length - 1)
                    builder.Append(',');
                builder.Append(splitString[i]);
            }
            return builder.ToString();
        }
        /// <summary>
        /// Проверка установлено ли на машине средства криптографии по алгоритмам ГОСТ
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public static bool IsGostCspPresent()
        {
            return true;
        }

        /// <summary>
        /// A part with an odd quote count absorbs the following parts, restoring each comma, until
        /// its count is even: in [CN=A, O="B,  C", C=RU] the second part has one quote and absorbs
        /// the third, giving O="B, C". An unclosed quote that reaches the end throws.
        /// </summary>
        private static string[] _FixCommaSeparetedParametrError(string[] inRow)
        {
            var result = new List<string>();
            for (var index = 0; index < inRow.Length; index++)
            {
                var part = inRow[index];
                var quotes = _CountWords(inRow[index], "\"");
                while (quotes % 2 != 0)
                {
                    index++;
                    if (index == inRow.Length)
                        throw new Exception(string.Format("Ошибка при разборе строки поставщика подписи {0}", (object[])inRow));
                    part = part + "," + inRow[index];
                    quotes = _CountWords(part, "\"");
                }
                result.Add(part);
            }
            return result.ToArray();
        }

        private static int _CountWords(string source, string searchString)
        {
            // Counts non-overlapping occurrences from the length lost on removal: O="B has length
            // 4 and length 3 without the quote, so the count is 1.
            return (source.Length - source.Replace(searchString, "").Length) / searchString.Length;
        }
    }
}
