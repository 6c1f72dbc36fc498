/*
 * Wraps a system X509 certificate store, opened read-write when the object is created and closed
 * by the finalizer, and looks certificates up in it by serial number plus issuer, by CMS signer
 * identifier, by thumbprint or by subject name, and also adds new certificates to it. Every lookup
 * reads the live Certificates collection of the store. Serial-based lookups narrow the collection
 * with Find and then match the issuer in the form that the overload takes. Subject lookups scan
 * the whole collection. Each single-result lookup returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;
namespace DRAMEVAN.Tools.Crypto.API
{
    /// <summary>
    /// Хранилище сертификатов
    /// </summary>
    public class DramevanCertStore : ICertStore

    {

        #region Fields

        /// <summary>
        /// The store is created and opened once in the constructor and shared by every method until
        /// the finalizer closes it.
        /// </summary>
        readonly X509Store _store;

        #endregion

        #region Properties

        /// <summary>
        /// Коллекция сертификатов
        /// </summary>
        public X509Certificate2Collection Certificates { get { return _store.Certificates; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="storeName">Имя хранилища</param>
        /// <param name="location">Расположение</param>
        public DramevanCertStore(StoreName storeName = StoreName.My, StoreLocation location = StoreLocation.CurrentUser)
        {
            _store = new X509Store(storeName, location);
            // Write access is what lets AddCertificate put certificates into the store, and the
            // lookups need the store open as well.
            _store.Open(OpenFlags.ReadWrite);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DramevanCertStore()
        {
            Dispose();
        }

        /// <summary>
        /// Закрывает хранилище
        /// </summary>
        void Dispose()
        {
            // Closing happens only when the store exists.
            if (_store != null)
                _store.Close();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Сравнивает издателя и серийный номер сертификата из параметров с текущей коллекцией
        /// </summary>
        /// <param name="issuer">Издатель</param>
        /// <param name="serial">Серийный номер</param>
        /// <returns>Результат сравнения</returns>
        public X509Certificate2 FindCert(byte[] issuer, byte[] serial)
        {
            if (issuer == null || serial == null)
            {
                return null;
            }

            // The serial array is read with its least significant byte first, and each byte
            // becomes two uppercase hex digits. For example, {0x01, 0xAB} is reversed to {0xAB,
            // 0x01} and becomes "AB01".
            var cerSerial = string.Concat(serial.Reverse().Select(i => i.ToString("X2")));
            // With validOnly set to false, expired or untrusted certificates are still found.
            var find = _store.Certificates.Find(X509FindType.FindBySerialNumber, cerSerial, false);
            if (find.Count == 0)
                return null;

            // The issuer must equal the DER-encoded issuer name byte for byte. Among certificates
            // with the same serial, the first one whose issuer matches is returned, and null is
            // returned if none match.
            var c = find.Cast<X509Certificate2>().FirstOrDefault(cert => cert.IssuerName.RawData.SequenceEqual(issuer));

            return c;
        }

        public X509Certificate2 FindCert(string issuer, string serial, bool issuerIsEncoded = false)
        {
            if (issuer == null || serial == null)
                return null;

            // Spaces are removed from the serial, so "01 AB" becomes "01AB".
            string cerSerial = serial.Replace(" ","");

            var find = _store.Certificates.Find(X509FindType.FindBySerialNumber, cerSerial, false);

            if (!issuerIsEncoded)
            {
                    // Parsing the issuer text and reading Name back puts it into the same form as
                    // cert.Issuer, which is then compared case-sensitively.
                    X500DistinguishedName dn= new X500DistinguishedName(issuer);
                    var searchIssuer = dn.Name;
                   var d= find.Cast<X509Certificate2>().FirstOrDefault(cert =>  cert.Issuer.Equals(searchIssuer)
                    );
                    return d;

            }

            // An encoded issuer must be the raw issuer DER written as uppercase hex with no
            // separators, because this comparison is exact.
            var _c = find.Cast<X509Certificate2>().FirstOrDefault(cert => string.Concat(cert.IssuerName.RawData.Select(i => i.ToString("X2"))).Equals(issuer));
                return _c;
        }


        public X509Certificate2 FindCert(IEnumerable<byte> issuer, string serial)
        {
            if (issuer == null || serial == null)
            {
                 return null;
            }

            string cerSerial = serial.Replace(" ", "");
            var find = _store.Certificates.Find(X509FindType.FindBySerialNumber, cerSerial, false);
            // When no certificate has this serial, or none has a matching issuer, the result is
            // null.
            var c = find.Cast<X509Certificate2>().FirstOrDefault(cert => cert.IssuerName.RawData.SequenceEqual(issuer));
            return c;
        }

        /// <summary>
        /// Ищет сертификат поставщика сообщения
        /// </summary>
        /// <param name="si">Информация о поставщихе сообщения</param>
        /// <returns>Сертификат</returns>
        public X509Certificate2 FindCert(SubjectIdentifier si)
        {
            // Other identifier types, such as a subject key identifier, are not looked up and give
            // null.
            if (si.Type == SubjectIdentifierType.IssuerAndSerialNumber)
            {
                X509IssuerSerial xis = (X509IssuerSerial)si.Value;
                var c = _store.Certificates.Find(X509FindType.FindBySerialNumber, xis.SerialNumber, false).Cast<X509Certificate2>().FirstOrDefault(
                    cert => cert.Issuer.Equals(xis.IssuerName));
                return c;
            }
            return null;
        }

        /// <summary>
        /// Ищет сертификат в хранилище по значению отпечатка
        /// </summary>
        /// <param name="cert">Сертефикат</param>
        /// <returns>Сертификат</returns>
        public X509Certificate2 FindCert(X509Certificate2 cert)
        {
            if (cert == null || cert.Thumbprint == null)
            {
                return null;
            }
            // A matching thumbprint finds the stored copy of the certificate, or null if it is not
            // in the store.
            return _store.Certificates.Find(X509FindType.FindByThumbprint,cert.Thumbprint,false).Cast<X509Certificate2>().FirstOrDefault();
        }

        public X509Certificate2 FindCert(X500DistinguishedName dn)
        {
            string dnString = dn.Format(false);
          // The whole store is scanned, and the single-line subject forms are compared without
          // regard to case.
          return  _store.Certificates.Cast<X509Certificate2>().FirstOrDefault(cert => cert.SubjectName.Format(false).Equals(dnString, StringComparison.InvariantCultureIgnoreCase));
        }

        public X509Certificate2[] FindCertificatesBySubject(X500DistinguishedName dn)
        {
            string dnString = dn.Format(false);
            return _store.Certificates.Cast<X509Certificate2>().Where(cert => cert.SubjectName.Format(false).Equals(dnString, StringComparison.InvariantCultureIgnoreCase)).ToArray();
        }

        public X509Certificate2[] FindCertificatesBySubject(string dn)
        {
            // This is a case-sensitive substring match, so it can return several certificates or
            // an empty array.
            return _store.Certificates.Cast<X509Certificate2>().Where(cert => cert.SubjectName.Format(false).Contains(dn)).ToArray();
        }

        public X509Certificate2 AddCertificate(byte[] data, string friendlyName)
        {
            X509Certificate2 cert=new X509Certificate2(data) { FriendlyName = friendlyName };
            // The certificate is parsed from data, given the friendly name and saved in the open
            // store.
            _store.Add(cert);
            return cert;
        }

        #endregion


       
    }
}
