using System;
using DRAMEVAN.Reporting.Client.API.Misc;

namespace DRAMEVAN.Reporting.Client.Desk.Misc.Modules
{
    /// <summary>
    /// Параметры запуска программы (например, при переходе из отчета .pdf): с ними вход выполняется
    /// без участия пользователя, а после входа открывается раздел с кодом ModuleCode
    /// (rqst, resp, rvrs, moni, docs, arqs, mess, file, ctrl).
    /// Каждый аргумент имеет вид Имя=Значение: Login, PasswordHash (хэш пароля в Base64), CertDN, CertSN,
    /// ModuleCode; имена без учета регистра, неизвестные аргументы пропускаются.
    /// </summary>
    public class EnterParametrs
    {
        public string Login = string.Empty;

        public byte[] PasswordHash;

        /// <summary>
        /// Издатель (DN) клиентского сертификата.
        /// </summary>
        public string CertDN = string.Empty;

        /// <summary>
        /// Серийный номер клиентского сертификата.
        /// </summary>
        public string CertSN = string.Empty;

        /// <summary>
        /// Код раздела, открываемого после входа; пустая строка - главное меню.
        /// </summary>
        public string ModuleCode = string.Empty;

        public CryptoHelper.CertificateCredentials CertCredentials
        {
            get { return new CryptoHelper.CertificateCredentials(CertDN, CertSN); }
        }

        public void Load(string[] args)
        {
            foreach (var arg in args)
            {
                var pos = arg.IndexOf('=');
                if (pos <= 0)
                    continue;
                var name = arg.Substring(0, pos).Trim().TrimStart('-', '/');
                var value = arg.Substring(pos + 1).Trim();
                switch (name.ToLowerInvariant())
                {
                    case "login":
                        Login = value;
                        break;
                    case "passwordhash":
                        PasswordHash = Convert.FromBase64String(value);
                        break;
                    case "certdn":
                        CertDN = value;
                        break;
                    case "certsn":
                        CertSN = value;
                        break;
                    case "modulecode":
                        ModuleCode = value;
                        break;
                }
            }
        }
    }
}
