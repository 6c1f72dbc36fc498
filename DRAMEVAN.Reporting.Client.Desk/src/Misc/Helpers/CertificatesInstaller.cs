/*
 * Installs certificates into local stores from the CertificateInfo records held in user data,
 * downloading each missing one from a remote server. Install reads every record in one unit of
 * work and skips any whose name is already in the record's store. Otherwise it fetches the bytes
 * through RemoteServerManager and adds them to that store. A failure for one certificate is logged
 * and the loop moves on; a failure outside the loop is logged as well.
 */
using System;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Crypto;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.API;

namespace DRAMEVAN.Reporting.Client.Desk.Misc.Helpers
{
	class CertificatesInstaller
	{
		private Data _dataAccess;
        private RemoteServerManager _manager;

        public CertificatesInstaller(Data dataAccess, RemoteServerManager manager)
		{
			_dataAccess = dataAccess;
            _manager = manager;
		}

		public void Install()
		{
			try
			{
				CryptoService svc = new CryptoService();

				using (UnitOfWork uow = _dataAccess.GetUserDataUnitOfWork())
				{
					XPCollection<CertificateInfo> cis = new XPCollection<CertificateInfo>(uow);
					foreach (CertificateInfo ci in cis)
					{
						try
						{
							if (_IsInstalled(svc, ci))
								continue;
							_InstallCertificate(svc, ci);
						}
						catch (Exception exp)
						{
							Logger.Certificates.Error(Errors.FormatErrorWithComment(exp, string.Format("Не удалось установить сертификат: {0}", ci.Name)));
						}
					}
				}
			}
			catch (Exception exp) 
			{
				Logger.Certificates.Error(Errors.FormatError(exp));
			}
		}

		/// <summary>
		/// A null or empty search result means not installed; otherwise the certificate counts only
		/// if some result's Name equals ci.Name exactly.
		/// </summary>
		private bool _IsInstalled(CryptoService svc, CertificateInfo ci)
		{
			CCertificate[] certs = svc.FindCertificates(ci.Name, ci.Store);
			if (certs == null || certs.Length == 0)
				return false;
			foreach (CCertificate ccf in certs)
				if (ccf.Name == ci.Name)
					return true;
			return false;
		}

		private void _InstallCertificate(CryptoService svc, CertificateInfo ci)
		{
			try
			{
				// Errors here are logged and swallowed, so the catch around this call in Install
				// never sees them.
				CryptoHelper.AddCertificate(_DownloadCertificate(ci), string.Empty, ci.Store);
			}
			catch (Exception exp)
			{
				Logger.Certificates.Error(Errors.FormatErrorWithComment(exp, string.Format("Не удалось установить сертификат: {0}", ci.Name)));
			}
		}

		private byte[] _DownloadCertificate(CertificateInfo ci)
		{
            // The certificate is looked up by both the server GUID and its own GUID from the
            // record.
            return _manager.DownloadCertificate(ci.ServerGuid, ci.Guid);
		}
	}
}
