/*
 * Wraps certificate lookup, validity checks, signing, encryption and decryption around the current
 * user's personal certificate store, which is created on first use and shared by all members.
 * Certificates are named by CertificateCredentials, an issuer and serial pair, and are resolved
 * through that store before being handed to the crypto core. Overloads that take credentials
 * resolve single certificates and delegate to the array-based overloads. CheckCertificate reports
 * every problem in a message box and returns false instead of throwing. Subject masks for searches
 * are built by dropping trailing-space and quoted components from a distinguished name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Crypto.API;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Client.Helpers;
using Microsoft.Win32;
using System.ServiceModel;
using System.ServiceModel.Channels;
using DRAMEVAN.Tools.Crypto;
using DRAMEVAN.Tools.Common.Config.Client;
using DRAMEVAN.Tools.Crypto.API.Settings;
using System.Net;

namespace DRAMEVAN.Reporting.Client.API.Misc
{
    /// <summary>
    /// Вспомогательный класс для работы с электронной цифровой подписью
    /// </summary>
    /// <remarks>
    /// Методы с префиксом 'Get' работают с хранилищем сертификатов ОС.
    /// Методы с префиксом 'Find' работают с хранилищем, указанным в реестре.
    /// Методы с префиксом 'Select' осуществляют выбор из списка доступных сертификатов.
    /// </remarks>
    public static class CryptoHelper
    {
        /// <summary>
        /// Класс, для работы с хранилищем пользователя
        /// </summary>
        private static DramevanCertStore _storeInstance = null;

        /// <summary>
        /// The registry path under HKEY_CURRENT_USER that _SetupCryptoReg creates before local
        /// certificate searches.
        /// </summary>
        private const string RegCryptoKey = @"Software\DRAMEVAN\Reporting\Client\Desk\Common";

        /// <summary>
        /// Created on first access to the current user's personal (My) store and reused afterwards.
        /// Only AddCertificate with "ROOT" uses a different store.
        /// </summary>
        private static DramevanCertStore Store
        {
            get { return _storeInstance ??
                         (_storeInstance = new DramevanCertStore(StoreName.My, StoreLocation.CurrentUser)); }
        }

        #region Работа с сертификатом

        /// <summary>
        /// Проверяет был ли сертификат просрочен
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="isPersonal"></param>
        /// <param name="credentials"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static bool CheckCertificate(IWin32Window owner, bool isPersonal, CertificateCredentials credentials, DateTime date)
        {
            // Convenience overload that fills in a fixed server name used only in the user-facing
            // messages.
            return CheckCertificate(owner, isPersonal, "Регулятор", credentials, date);
        }

        /// <summary>
        /// The result is true only when the certificate passes every check. Missing credentials,
        /// lookup or date failures, and any exception all end in a message box and false, so
        /// callers never see an exception from here.
        /// </summary>
        public static bool CheckCertificate(IWin32Window owner, bool isPersonal, string serverName, CertificateCredentials credentials, DateTime date)
        {
            if (Utils.IsNull(credentials))
            {
                MsgBox.ShowErrorBox(owner, isPersonal ? "Не указан личный сертификат." : string.Format("Не указан сертификат сервера {0}.", serverName));
                return false;
            }

            // The prompt is a noun phrase inserted into every message of _CheckCertificate, so one
            // text template serves both personal and server certificates.
            string prompt = isPersonal ? "личного сертификата" : string.Format("сертификата сервера {0}", serverName);

            try
            {
                return _CheckCertificate(owner, prompt, credentials, date);
            }
            catch (Exception e)
            {
                MsgBox.ShowErrorBox(owner, string.Format("Непредвиденная ошибка при попытке проверки сертификата №'{0}'.", credentials.SerialNumberString), e);
            }

            return false;
        }



        /// <summary>
        /// Checks, in order, that the certificate exists in the store, has not expired and has
        /// already started. The first failing check shows its message and stops.
        /// </summary>
        private static bool _CheckCertificate(IWin32Window owner, string prompt, CertificateCredentials credentials, DateTime date)
        {
            // Credentials without an issuer or without a serial are accepted as valid without any
            // store lookup.
            if (credentials.Issuer == null || credentials.Issuer.Length == 0 ||
                credentials.Serial == null || credentials.Serial.Length == 0)
                return true;
            var cert = Store.FindCert(credentials.Issuer, credentials.Serial);
            if (cert == null)
            {
                MsgBox.ShowErrorBox(owner,
                    string.Format("Ошибка при проверке {0} с серийным № '{1}'.\r\nСертификат не найден в локальном хранилище.\r\nУкажите другой сертификат.",
                        prompt, credentials.SerialNumberString));
                return false;
            }
            // A certificate whose NotAfter equals the date still passes; only a strictly earlier
            // end date is rejected. The message shows both validity bounds.
            if (cert.NotAfter < date)
            {
                MsgBox.ShowErrorBox(owner,
                    string.Format(
                        "Ошибка при проверке {0} '{1}'.\r\nИстёк срок действия сертификата.\r\nСрок действия: с {2:d} по {3:d}.\r\nУкажите другой сертификат.",
                        prompt, cert.Subject, cert.NotBefore, cert.NotAfter));
                return false;
            }
            // Same boundary rule for the start: NotBefore equal to the date is accepted.
            if (cert.NotBefore > date)
            {
                MsgBox.ShowErrorBox(owner,
                    string.Format(
                        "Ошибка при проверке {0} '{1}'.\r\nДата начала действия сертификата ещё не наступила.\r\nСрок действия: с {2:d} по {3:d}.\r\nУкажите другой сертификат.",
                        prompt, cert.Subject, cert.NotBefore, cert.NotAfter));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans certificates whose FriendlyName equals name. A serial match wins immediately.
        /// Otherwise the result is true only when exactly one name matched, and cert holds the last
        /// matching certificate either way. Example: two certificates named "A" with no serial
        /// match give count 2, false, and cert set to the second one.
        /// </summary>
        private static bool _GetUniqueMatched(string name, IEnumerable<X509Certificate2> certs, out X509Certificate2 cert, byte[] serial)
        {
            X509Certificate2 found = null;
            cert = null;
            int count = 0;
            foreach (X509Certificate2 c in certs.Where(c => c.FriendlyName == name))
            {
                cert = c;
                count++;
                if (Utils.CompareArrays(c.GetSerialNumber(), serial))
                {
                    found = c;
                    break;
                }
            }

            // Если сертификат найден, количество уже не имеет значения
            if (found != null)
            {
                // Forcing the count to 1 makes a serial match succeed even when other certificates
                // share the name.
                count = 1;
                cert = found;
            }

            return count == 1;
        }

        /// <summary>
        /// Найти сертификаты по строке subject
        /// </summary>
        /// <param name="certificateDn"></param>
        /// <param name="serial">Серийный №</param>
        /// <returns></returns>
        public static X509Certificate2[] FindCertificates(string certificateDn, byte[] serial)
        {
            // The mask drops components that may vary between the stored certificate and the given
            // name, so the subject search can still match.
            string mask = _ModifyCertString(certificateDn);

            return Store.FindCertificatesBySubject(mask);
        }

        #endregion Работа с сертификатом

        #region Теперь мы шифруем и подписываем

        /// <summary>
        /// Decrypts only, with no signature check, unlike DecryptTransferContent.
        /// </summary>
        internal static byte[] DecryptData(byte[] data)
        {
            return CryptoCore.Decrypt(data);
        }

        public static byte[] DecryptTransferContent(byte[] content, byte[] signature, CertificateCredentials credentials)
        {
            return _DecryptTransferContent(content, signature, credentials);
        }

        /// <summary>
        /// Decrypts first, then checks the detached signature against the decrypted bytes using the
        /// personal store. This matches EncryptAndSignContent, which signs the plaintext rather
        /// than the ciphertext.
        /// </summary>
        private static byte[] _DecryptTransferContent(byte[] content, byte[] signature, CertificateCredentials credentials)
        {
            byte[] decryptedFile;
            
            try
            {
                // Any decryption failure is logged with its cause, then replaced by a plain
                // Exception that carries only the message about a missing decryption certificate.
                decryptedFile = CryptoCore.Decrypt(content);
            }
            catch (Exception ex)
            {
                Logger.Services.Error("Не найден сертификат для расшифровки полученных данных.", ex);
                throw new Exception("Не найден сертификат для расшифровки полученных данных.");
            }

            // Проверка подписи
            CryptoCore.VerifyDetached(signature, decryptedFile, Store, checkSignatureOnly:true);

            // The plaintext is returned after the signature check call, so callers get it only
            // once that call has completed.
            return decryptedFile;
        }


        /// <summary>
        /// Verifies an attached signature against the personal store and returns the signed payload
        /// without the signature.
        /// </summary>
        public static byte[] VerifyAndDetachSignature(byte[] signedData)
        {
            return CryptoCore.VerifyAndDetach(signedData, Store, true);
        }

        /// <summary>
        /// Unlike the other verification calls, this one passes no certificate store to the crypto
        /// core.
        /// </summary>
        public static void VerifyDetachedSignature(byte[] data, byte[] signature)
        {
            CryptoCore.VerifyDetached(signature, data, null, checkSignatureOnly:true);
        }

        /// <summary>
        /// подписывание данных
        /// </summary>
        /// <param name="content"></param>
        /// <param name="clientCertCreds"></param>
        /// <returns></returns>
        public static byte[] SignContent(byte[] content, CertificateCredentials clientCertCreds)
        {
            //сертификат
            var certFromReg = CryptoHelper.GetLocalCertificate(clientCertCreds);
            // The certificate found by issuer and serial becomes the single signer.
            X509Certificate2[] userCerts = { certFromReg };

            return SignContent(content, userCerts);
        }

        /// <summary>
        /// Crypto settings with OCSP and timestamp service addresses are initialised on every call,
        /// before the signature is made.
        /// </summary>
        public static byte[] SignContent(byte[] content, X509Certificate2[] userCerts)
        {
            CryptoSettingsProvider.Init(new CryptoSettingsProviderInfo
            {
                OcspUrl = "http://pki.sertum-pro.ru/ocsp/ocsp.srf",
                TspUrl = "http://pki.sertum-pro.ru/tsp/tsp.srf"
            });

            byte[] signature;
            // Load is called each time before UseProxy and the proxy fields are read.
            var connSettingKeeper = AppSettings.Global.Connection;
            connSettingKeeper.Load();
            if (connSettingKeeper.UseProxy)
            {
                IWebProxy proxy = new WebProxy(connSettingKeeper.ProxyAddress, connSettingKeeper.ProxyPort);
                if (connSettingKeeper.UseProxyAuth)
                {
                    proxy.Credentials = new NetworkCredential(connSettingKeeper.ProxyLogin, connSettingKeeper.ProxyPassword);
                }
                signature = CryptoCore.Sign(content, userCerts, true);
            }
            else
            {
                signature = CryptoCore.Sign(content, userCerts, true);
            }

            return signature;
        }

        /// <summary>
        /// Resolves the server certificate from its credentials and encrypts for that one
        /// recipient.
        /// </summary>
        public static byte[] EncryptContent(byte[] content, CertificateCredentials serverCertCreds)
        {
            //сертификат
            var certFromReg = GetLocalCertificate(serverCertCreds);

            X509Certificate2[] serverCerts = { certFromReg };

            return EncryptContent(content, serverCerts);
        }

        /// <summary>
        /// Encrypts the content for every certificate in serverCerts.
        /// </summary>
        public static byte[] EncryptContent(byte[] content, X509Certificate2[] serverCerts)
        {
            var encryptedContent = CryptoCore.Encrypt(content, serverCerts);

            return encryptedContent;
        }

        /// <summary>
        /// The client certificate signs and the server certificate encrypts. Both are resolved from
        /// the personal store.
        /// </summary>
        public static byte[] EncryptAndSignContent(byte[] content, CertificateCredentials clientCertCreds, CertificateCredentials serverCertCreds, out byte[] signature)
        {
            //сертификат
            var client = GetLocalCertificate(clientCertCreds);
            var server = GetLocalCertificate(serverCertCreds);

            X509Certificate2[] userCerts = { client };
            X509Certificate2[] serverCerts = { server };

            return EncryptAndSignContent(content, userCerts, serverCerts, out signature);
        }

        /// <summary>
        /// Returns the ciphertext as the result and the detached signature through signature. The
        /// signature covers the original plaintext.
        /// </summary>
        public static byte[] EncryptAndSignContent(byte[] content, X509Certificate2[] userCerts, X509Certificate2[] serverCerts, out byte[] signature)
        {
            CryptoSettingsProvider.Init(new CryptoSettingsProviderInfo
            {
                OcspUrl = "http://pki.sertum-pro.ru/ocsp/ocsp.srf",
                TspUrl = "http://pki.sertum-pro.ru/tsp/tsp.srf"
            });

            var connSettingKeeper = AppSettings.Global.Connection;
            connSettingKeeper.Load();
            if (connSettingKeeper.UseProxy)
            {
                IWebProxy proxy = new WebProxy(connSettingKeeper.ProxyAddress, connSettingKeeper.ProxyPort);
                if (connSettingKeeper.UseProxyAuth)
                {
                    proxy.Credentials = new NetworkCredential(connSettingKeeper.ProxyLogin, connSettingKeeper.ProxyPassword);
                }
                
                //Подписываем
                signature = CryptoCore.Sign(content, userCerts, true);
            }
            else
            {
                //Подписываем
                signature = CryptoCore.Sign(content, userCerts, true);
            }

            // Encryption takes the original content, not the signature, so the signature travels
            // separately from the ciphertext.
            var encryptedContent = CryptoCore.Encrypt(content, serverCerts);
            
            return encryptedContent;
        }

        #endregion  Теперь мы шифруем и подписываем

        #region Выбор сертификата

        /// <summary>
        /// Получить из локального хранилища имена сертификатов с учётом маски и проверки срока действия
        /// </summary>
        internal static string[] GetLocalCertificates(string mask, DateTime date)
        {
            return _GetLocalCertificates(mask, false, date);
        }

        /// <summary>
        /// Получить из локального хранилища имена сертификатов с учётом маски и проверки срока действия
        /// </summary>
        public static string[] GetLocalCertificates(string mask, bool activeOnly, DateTime date)
        {
            return _GetLocalCertificates(mask, activeOnly, date);
        }

        /// <summary>
        /// Ensures the registry key exists, then collects friendly names of certificates whose
        /// subject matches the mask. Names are not deduplicated, so two certificates with the same
        /// friendly name give two equal entries.
        /// </summary>
        private static string[] _GetLocalCertificates(string mask, bool activeOnly, DateTime date)
        {
            var names = new List<string>();

            _SetupCryptoReg();

            foreach (X509Certificate2 cert in Store.FindCertificatesBySubject(mask))
            {
                // Active means the date lies strictly between NotBefore and NotAfter; see
                // _IsActive.
                if (!activeOnly)
                    names.Add(cert.FriendlyName);
                else
                if (_IsActive(cert, date))
                    names.Add(cert.FriendlyName);
            }

            return names.ToArray();
        }

        /// <summary>
        /// Получить из локального хранилища все сертификаты с учётом маски и проверки срока действия
        /// </summary>
        public static X509Certificate2[] GetLocalCertificatesObjects(string mask, bool activeOnly, DateTime date)
        {
            return _GetLocalCertificatesObjects(mask, activeOnly, date);
        }

        private static X509Certificate2[] _GetLocalCertificatesObjects(string mask, bool activeOnly, DateTime date)
        {
            List<X509Certificate2> certs = new List<X509Certificate2>();

            _SetupCryptoReg();

            foreach (X509Certificate2 cert in Store.FindCertificatesBySubject(mask))
            {
                if (!activeOnly)
                    certs.Add(cert);
                else
                if (_IsActive(cert, date))
                    certs.Add(cert);
            }

            return certs.ToArray();
        }

        /// <summary>
        /// Загладка для возможности работы с системным браузером сертификатов
        /// </summary>
        public static X509Certificate2 GetLocalCertificate(CertificateCredentials credentials)
        {
            return credentials == null ? null : Store.FindCert(credentials.Issuer, credentials.Serial);
        }

        /// <summary>
        /// Загладка для возможности работы с системным браузером сертификатов
        /// </summary>
        internal static X509Certificate2 GetLocalCertificate(byte[] certData)
        {
            return Store.FindCert(new X509Certificate2(certData));
        }

        /// <summary>
        /// Добавить сертификат в хранилище
        /// </summary>
        /// <param name="data"></param>
        /// <param name="friendlyName"></param>
        /// <param name="storeNameString"></param>
        /// <returns></returns>
        public static X509Certificate2 AddCertificate(byte[] data, string friendlyName, string storeNameString)
        {
            X509Certificate2 cert = null;
            try
            {
                if (storeNameString == "ROOT")
                {
                    cert = new DramevanCertStore(StoreName.Root, StoreLocation.CurrentUser).AddCertificate(data, friendlyName);
                }
                else
                {
                    cert = Store.AddCertificate(data, friendlyName);
                }
            }
            catch (Exception e)
            {
                // The failure is logged with the friendly name and store name, and the same
                // exception is rethrown unchanged.
                Logger.Application.Error("Ошибка при добавлении сертификата \"" + friendlyName + "\" в хранилище " + storeNameString, e);
                throw;
            }
            return cert;
        }

        /// <summary>
        /// Both bounds are strict, so a date exactly at NotBefore or NotAfter counts as inactive,
        /// while _CheckCertificate accepts those boundary dates.
        /// </summary>
        private static bool _IsActive(X509Certificate2 cert, DateTime date)
        {
            return date < cert.NotAfter && date > cert.NotBefore;
        }

        private static int _ActiveCount(X509Certificate2[] certs, DateTime date)
        {
            return certs.Count(cert => _IsActive(cert, date));
        }

        /// <summary>
        /// Creates the key only when it cannot be opened, so an existing key and its values are
        /// left alone.
        /// </summary>
        private static void _SetupCryptoReg()
        {
            if (Registry.CurrentUser.OpenSubKey(RegCryptoKey) == null)
            {
                Registry.CurrentUser.CreateSubKey(RegCryptoKey);
            }
        }
        
        /// <summary>
        /// First drops components that end with a space, then components that contain a double
        /// quote. Each step keeps the result only if it removed at most three components. Example:
        /// CN=A,O="B",C=RU loses O="B" in the second step and becomes CN=A,C=RU.
        /// </summary>
        private static string _ModifyCertString(string certificateDN)
        {
            // Обрезаем строку на 3 части, начиная с конца. Обычно DC не учитывается при создании сертификата.
            // Но для технологической УЦ он почему то нужен
            // Поэтому обрезаем возможно наличие DC в названии

            return _DiscardCertAttributesBySymbol(_RemoveCertAttribsWithTrailing(certificateDN, ',', 3, " "), ',', 3, "\"");
        }

        /// <summary>
        /// Убрать из сертификата компоненты, содержащие заданные символы (начиная с определённого места)
        /// </summary>
        /// <param name="certificateDN"></param>
        /// <param name="separtor"></param>
        /// <param name="minAttrs"></param>
        /// <param name="symbols"></param>
        /// <returns></returns>
        private static string _DiscardCertAttributesBySymbol(string certificateDN, char separtor, int minAttrs, params string[] symbols)
        {
            // Splits on the separator, keeps the components that contain none of the symbols, and
            // rejoins them with the separator.
            var sb = new System.Text.StringBuilder();

            string[] arr = certificateDN.Split(separtor);

            int removed = 0;
            for (var i = 0; i < arr.Length; i++)
            {
                if (_Contains(arr[i], symbols))
                {
                    removed++;
                }
                else
                {
                    // A separator follows each kept component except the last one in the array. If
                    // the last component is dropped, the output therefore ends with a separator.
                    if (i != arr.Length - 1)
                        sb.Append(string.Format("{0}{1}", arr[i], separtor));
                    else
                        sb.Append(arr[i]);
                }
            }

            // Removing more than minAttrs components is treated as too much, and the input is
            // returned unchanged. With minAttrs 3, four dropped components restore the original
            // string.
            return removed > minAttrs ? certificateDN : sb.ToString();
        }

        /// <summary>
        /// Same split, rejoin and limit as _DiscardCertAttributesBySymbol, but a component is
        /// dropped when it ends with one of the symbols.
        /// </summary>
        private static string _RemoveCertAttribsWithTrailing(string certificateDN, char separtor, int minAttrs, params string[] symbols)
        {
            var sb = new System.Text.StringBuilder();

            string[] arr = certificateDN.Split(separtor);

            int removed = 0;
            for (var i = 0; i < arr.Length; i++)
            {
                if (_HasOnEnd(arr[i], symbols))
                {
                    removed++;
                }
                else
                {
                    if (i != arr.Length - 1)
                        sb.Append(string.Format("{0}{1}", arr[i], separtor));
                    else
                        sb.Append(arr[i]);
                }
            }

            return removed > minAttrs ? certificateDN : sb.ToString();
        }

        /// <summary>
        /// Один из симоволо содержится в строке
        /// </summary>
        /// <param name="val"></param>
        /// <param name="symbols"></param>
        /// <returns></returns>
        private static bool _Contains(string val, params string[] symbols)
        {
            // Returns on the first symbol found. string.Contains compares ordinally.
            foreach (string symbol in symbols)
            {
                if (val.Contains(symbol))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Строка кончается на один из символов
        /// </summary>
        /// <param name="val"></param>
        /// <param name="symbols"></param>
        /// <returns></returns>
        private static bool _HasOnEnd(string val, params string[] symbols)
        {
            foreach (string symbol in symbols)
            {
                // EndsWith(string) without a comparison argument uses the current culture.
                if (val.EndsWith(symbol))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion Выбор сертификата

        /// <summary>
        /// Identifies a certificate by the raw DER bytes of its issuer name and by its serial in
        /// the byte order of X509Certificate.GetSerialNumber, which is least significant byte
        /// first.
        /// </summary>
        public class CertificateCredentials
        {
            /// <summary>
            /// Copies another set of credentials by writing them to hex text and parsing that text
            /// back, so the serial is reversed twice and ends in its original order.
            /// </summary>
            public CertificateCredentials(CertificateCredentials creds)
                : this(creds.IssuerEncoded, creds.SerialNumberString, true)
            { }

            public CertificateCredentials(byte[] issuer, byte[] serial)
            {
                Issuer = issuer;
                Serial = serial;
            }

            /// <summary>
            /// Takes the issuer and serial directly from the certificate, so the credentials match
            /// what the store lookup compares.
            /// </summary>
            public CertificateCredentials(X509Certificate2 cert)
            {
                Issuer = cert.IssuerName.RawData;
                Serial = cert.GetSerialNumber();
            }

            /// <summary>
            /// An empty issuer or serial becomes null. The issuer is read as hex bytes when
            /// isIssuerEncoded is set, and otherwise parsed as distinguished-name text.
            /// </summary>
            public CertificateCredentials(string issuer, string serial, bool isIssuerEncoded = false)
            {
                if (Utils.IsEmpty(issuer))
                    Issuer = null;
                else
                    if (isIssuerEncoded)
                        Issuer = Enumerable.Range(0, issuer.Length / 2)
                            .Select(i => byte.Parse(issuer.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier))
                            .ToArray();
                    else
                        Issuer = (new X500DistinguishedName(issuer)).RawData;

                // Hex pairs are parsed and then reversed into the little-endian order of
                // GetSerialNumber. For example, "0A1B" becomes {0x1B, 0x0A}. With an odd length,
                // the last character is ignored.
                Serial = Utils.IsEmpty(serial) ? null : Enumerable.Range(0, serial.Length / 2)
                    .Select(i => byte.Parse(serial.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier))
                    .Reverse()
                    .ToArray();
            }

            public byte[] Issuer { get; private set; }

            public byte[] Serial { get; private set; }

            /// <summary>
            /// Reverses the bytes back into the usual big-endian hex text: {0x1B, 0x0A} gives
            /// "0A1B". It is empty when there is no serial.
            /// </summary>
            public string SerialNumberString
            {
                get
                {
                    if (Serial != null)
                        return string.Concat(Serial.Select(i => i.ToString("X2")).Reverse());
                    else
                        return "";
                }
            }

            public string IssuerName
            {
                get
                {
                    if (Issuer != null)
                        return (new X500DistinguishedName(Issuer)).Name;
                    else
                        return "";
                }
            }

            /// <summary>
            /// Uppercase hex of the issuer bytes in stored order, with no reversal. This is the
            /// form the copy constructor parses with isIssuerEncoded set.
            /// </summary>
            public string IssuerEncoded
            {
                get
                {
                    if (Issuer != null)
                        return string.Concat(Issuer.Select(i => i.ToString("X2")));
                    else
                        return "";
                }
            }

            /// <summary>
            /// A null serial or issuer counts as an empty array, so null and empty compare as
            /// equal. The item itself must not be null.
            /// </summary>
            public bool IsDifferFrom(CertificateCredentials item)
            {
                var serial1 = Serial ?? new byte[0];
                var issuer1 = Issuer ?? new byte[0];
                var serial2 = item.Serial ?? new byte[0];
                var issuer2 = item.Issuer ?? new byte[0];

                return !serial1.SequenceEqual(serial2) ||
                       !issuer1.SequenceEqual(issuer2);
            }
        }
    }
}
