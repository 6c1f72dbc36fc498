/*
 * Works out a server's current date and time on this machine from a clock offset stored per server
 * in the current user's registry. Each object overload finds the server ID, following file version
 * to response file to response to request where needed. It then hands that ID to the string
 * overload, which does the registry read. The GetServerDate overloads call the matching
 * GetServerTime and drop the time of day. Every call reopens the registry key, and nothing is
 * cached between calls.
 */
using System;
using System.Reflection;
using DRAMEVAN.Reporting.Client;
using DRAMEVAN.Reporting.Client.DataSource;
using System.IO;
using Microsoft.Win32;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// ИЕ время сервера
    /// </summary>
    internal static class ServerTime
    {
        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(Message message)
        {
            return GetServerTime(message.ServerGuid);
        }

        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(NormDocument normDocument)
        {
            return GetServerTime(normDocument.ServerGuid);
        }

        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(FileVersion fileVersion)
        {
            return GetServerTime(fileVersion.ResponseFile);
        }

        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(ResponseFile responseFile)
        {
            return GetServerTime(responseFile.Response);
        }

        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(Response response)
        {
            // A response has no server ID of its own here, so the request it belongs to supplies
            // it.
            return GetServerTime(response.Request.ServerGuid);
        }

        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(Request request)
        {
            return GetServerTime(request.ServerGuid);
        }

        /// <summary>
        /// Получить дату/время сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerTime(string serverGUID)
        {
            // CodeBase is a file URI of the entry executable, so this yields its file name without
            // extension, for example "A.B" from ".../A.B.exe".
            string assemblyName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);

            if (assemblyName != string.Empty)
            {
                // Dots become key separators, so "A.B" gives the key Software\A\B under
                // HKEY_CURRENT_USER.
                string pathRegSoft = @"Software\" + assemblyName.Replace('.', '\\');
                RegistryKey RegK = null;
                try
                {
                    RegK = Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}", pathRegSoft, "Synchronization"), false);

                    // If the Synchronization key is missing, it is created with write access, so
                    // the first call on a machine leaves an empty key behind.
                    if (RegK == null)
                        RegK = Registry.CurrentUser.CreateSubKey(string.Format(@"{0}\{1}", pathRegSoft, "Synchronization"), RegistryKeyPermissionCheck.ReadWriteSubTree);

                    if (RegK == null)
                        throw new Exception("Ошибка при определени времени сервера: Не удалось найти путь");

                    // The value named by the server ID is parsed as a TimeSpan, with "0" passed as
                    // the fallback. TimeSpan.Parse("0") is a zero offset, meaning server time
                    // equals local time. A value that cannot be parsed makes Parse throw, and the
                    // catch below wraps that error.
                    var ts = TimeSpan.Parse(RegHelper.GetRegValue(RegK, serverGUID, "0"));

                    // The offset is subtracted from local time. A stored "01:30:00" puts the
                    // server 90 minutes behind this machine, and a negative value puts it ahead.
                    return DateTime.Now - ts;
                }
                catch (Exception ex)
                {
                    // Every failure, including the missing-path exception above, reaches callers
                    // wrapped once more, with the cause kept as InnerException.
                    throw new Exception("Ошибка при определени времени сервера: ", ex);
                }

                finally
                {
                    if (RegK != null)
                        RegK.Close();
                }
            }
            // This line is reached only when the entry assembly name is empty.
            throw new Exception("Ошибка при определени времени сервера: Непредвиденная ошибка");

        }

        /// <summary>
        /// Получить дату сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerDate(NormDocument normDocument)
        {
            // .Date keeps the calendar day at midnight, so comparisons against it ignore the time
            // of day.
            return GetServerTime(normDocument).Date;
        }

        /// <summary>
        /// Получить дату сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerDate(FileVersion fileVersion)
        {
            return GetServerTime(fileVersion).Date;
        }

        /// <summary>
        /// Получить дату сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerDate(ResponseFile responseFile)
        {
            return GetServerTime(responseFile).Date;
        }

        /// <summary>
        /// Получить дату сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerDate(Response response)
        {
            return GetServerTime(response).Date;
        }

        /// <summary>
        /// Получить дату сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerDate(Request request)
        {
            return GetServerTime(request).Date;
        }

        /// <summary>
        /// Получить дату сервера
        /// </summary>
        /// <returns></returns>
        public static DateTime GetServerDate(string serverGUID)
        {
            return GetServerTime(serverGUID).Date;
        }
    }
}
