/*
 * Provides client-side helpers for certificates in the current user's personal store, for plain
 * HTTP requests and for SMTP mail. The three certificate methods share _WorkWithCertificate, which
 * loads a certificate file relative to the executing assembly's folder, opens the store
 * read-write, hands both to a callback and closes the store in every case. The web and mail entry
 * points choose their path with IsRemoteConnection. With a remote connection they delegate to
 * RemoteService; otherwise they call the local _WebRequest or _SendEmail, or read the response
 * stream themselves. PerformServerWebRequest and SendEmail return null or return quietly instead
 * of raising.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using PELMEDOR.Tools.Client.Core.DataSource.Objects;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Server.Core.Service;

namespace PELMEDOR.Tools.Client.DataSource.Providers
{
    /// <summary>
    /// Общий провайдер для клиентского приложения
    /// </summary>
    /// <typeparam name="TLocalService">Тип провайдера-обработчика в базе данных</typeparam>
    /// <typeparam name="TRemoteService">Тип провайдера удаленного взаимодействия</typeparam>
    public abstract partial class BaseGeneralProvider<TLocalService, TRemoteService> : IClientLoginProvider, ITablesPaginationProvider
        where TLocalService : BaseLocGeneralService, new()
        where TRemoteService : RemGeneralService, new()
    {
        #region Certificate.

        /// <summary>
        /// Добавляет сертификат в локальное хранилище.
        /// </summary>
        public bool AddCertificateToLocalStore(string certPath, string certPass)
        {
            // The callback adds the loaded certificate and reports true. An exception from loading
            // or adding becomes an Exception with the message built here and the original as its
            // inner exception.
            return _WorkWithCertificate((store, cert) =>
            {
                store.Add(cert);
                return true;
            }, certPath, certPass, string.Format("Ошибка при установке сертификата из файла: {0}", certPath));
        }

        /// <summary>
        /// Удаляет сертификат из локального хранилища.
        /// </summary>
        public bool RemoveCertificateFromLocalStore(string certPath, string certPass)
        {
            return _WorkWithCertificate((store, cert) =>
            {
                store.Remove(cert);
                return true;
            }, certPath, certPass, string.Format("Ошибка при установке сертификата из файла: {0}", certPath));
        }

        /// <summary>
        /// Проверяет существует ли сертификат в локальном хранилище.
        /// </summary>
        public bool CertificateExists(string certPath, string certPass)
        {
            return _WorkWithCertificate((store, cert) =>
            {
                // Matches by the loaded certificate's subject distinguished name. Because
                // validOnly is true, only certificates that pass chain validation are counted, so
                // an installed but invalid certificate reports false.
                return store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName,
                    cert.SubjectName.Name, true).Count > 0;
            }, certPath, certPass, string.Format("Ошибка при проверке сертификата из файла: {0}", certPath));
        }

        /// <summary>
        /// Универсальный метод для работы с сертификатом в локальном хранилище.
        /// </summary>
        private static bool _WorkWithCertificate(Func<X509Store, X509Certificate2, bool> method, string certPath, string certPass, string exceptionMessage)
        {
            X509Store store = null;
            try
            {
                // certPath is joined to the directory of the executing assembly with a backslash.
                // For example, "certs\client.pfx" with the assembly in C:\App becomes
                // C:\App\certs\client.pfx.
                var path = string.Format("{0}\\{1}",
                    (Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)), certPath);

                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                // PersistKeySet keeps the imported private key persisted instead of deleting it
                // when the certificate object is released.
                var cert = new X509Certificate2(path, certPass, X509KeyStorageFlags.PersistKeySet);

                return method.Invoke(store, cert);
            }
            catch (Exception ex)
            {
                throw new Exception(exceptionMessage, ex);
            }
            finally
            {
                if (store != null)
                {
                    // Close errors are ignored so they cannot replace the callback result or the
                    // wrapped exception from the try block.
                    try { store.Close(); }
                    catch { }
                }
            }
        }
        #endregion

        #region WEB.

        /// <summary>
        /// Sends a GET when data is null and otherwise a form-urlencoded POST of the raw bytes,
        /// returning the response body as text. Every failure ends in the catch and yields null,
        /// including GetResponse throwing for error statuses and the explicit non-OK check below.
        /// </summary>
        private static string _WebRequest(Uri uri, byte[] data)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);

                if (data != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
                    // ContentLength is set before the request stream is opened, since
                    // HttpWebRequest does not allow changing it once writing has started.
                    request.ContentLength = data.Length;
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }

                var response = (HttpWebResponse)request.GetResponse();

                // Successful statuses other than 200, such as 204, are turned into an exception
                // here, which the catch converts to null.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new CommonException(response.StatusDescription);
                }

                // StreamReader detects the encoding from a byte order mark and otherwise reads
                // UTF-8.
                return new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Выполняет отправку сообщения по email.
        /// </summary>
        public void _SendEmail(string smtpServer, int smtpPort, string userName, string password, string displayName, 
            string addressFrom, string addressTo, string message, bool enableSsl)
        {
            // Sends a body-only message, with no subject, from addressFrom shown as displayName to
            // the single addressTo, using the given credentials. Any exception is caught and
            // discarded, so the method returns normally whether or not the message was sent.
            try
            {
                using (SmtpClient client = new SmtpClient(smtpServer, smtpPort))
                {
                    client.Credentials = new NetworkCredential(userName, password);
                    client.EnableSsl = enableSsl;
                    MailMessage mail = new MailMessage(new MailAddress(addressFrom, displayName), new MailAddress(addressTo))
                    {
                        Body = message
                    };
                    client.Send(mail);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Выполняет произвольные Web-запросы к серверу.
        /// </summary>
        public string PerformServerWebRequest(Uri uri, byte[] data)
        {
            // An exception from RemoteService.PerformWebRequest is also mapped to null, so callers
            // see the same null result on either path.
            try
            {
                // При удалённом соединении идём через сервер приложений.
                return IsRemoteConnection ? RemoteService.PerformWebRequest(uri, data) : _WebRequest(uri, data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Выполняет получение сериализованных данных по HTTP.
        /// </summary>
        public byte[] GetWebResponseContent(WebRequest request)
        {
            // При удалённом соединении идём через сервер приложений.
            if (!IsRemoteConnection)
            {
                // On the local path the caller's request is sent by GetResponse, and the using
                // blocks dispose the response and its stream.
                using (var response = request.GetResponse())
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            // The body is copied in 16384-byte chunks into a MemoryStream until
                            // Read returns 0, so a response of unknown length is read whole.
                            var buffer = new byte[16384];

                            using (var stream = new MemoryStream())
                            {
                                int count;

                                while ((count = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    stream.Write(buffer, 0, count);
                                }

                                return stream.ToArray();
                            }
                        }

                        // A null response stream gives null rather than an empty array.
                        return null;
                    }
                }
            }
            
            // The remote path passes only the request URI and a null body, so the method, headers
            // and any body set on request are not forwarded.
            return RemoteService.GetWebResponseContent(request.RequestUri, null);
        }

        /// <summary>
        /// Выполняет отправку сообщения по email.
        /// </summary>
        public void SendEmail(string smtpServer, int smtpPort, string userName, string password, string displayName, string addressFrom, string addressTo, string message, bool enableSsl)
        {
            // Chooses remote or local sending. Failures on either path are discarded here, and the
            // local _SendEmail already swallows its own.
            try
            {
                // При удалённом соединении идём через сервер приложений.
                if (IsRemoteConnection)
                {
                    RemoteService.SendMail(smtpServer, smtpPort, userName, password, displayName, addressFrom, addressTo, message, enableSsl);
                }
                else
                {
                    _SendEmail(smtpServer, smtpPort, userName, password, displayName, addressFrom, addressTo, message, enableSsl);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
