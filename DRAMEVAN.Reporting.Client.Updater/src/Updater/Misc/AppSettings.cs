using System;
using Microsoft.Win32;

namespace DRAMEVAN.Reporting.Client.Updater.Misc
{
	/// <summary>
	/// Настройки приложения.
	/// </summary>
	internal class AppSettings
	{
		/// <summary>
		/// Имя ветви реестра с настройками приложения.
		/// </summary>
		internal static String AppRegPath = @"Software\DRAMEVAN\Reporting\Client\Desk";

		/// <summary>
		/// Возвращает глобальные настройки.
		/// </summary>
		internal static AppSettings Global 
		{ 
			// The first access creates and loads the settings, and later accesses reuse them.
			// Registry changes made afterwards are not seen.
			get 
			{ 
				if (_global == null)
				{
					_global = new AppSettings();
					// _global is assigned before Load, so if Load throws, the partly loaded
					// instance stays cached.
					_global.Load();
				}

				return _global;
			}
		}

		private static AppSettings _global = null;

		// имя ветви реестра приложения
		private String _appRegPath = @"Software\DRAMEVAN\Reporting\Client\Desk";
		// имя секции описания соединения
		private String _section = @"Connection";

		/// <summary>
		/// Адрес вебсервера.
		/// </summary>
		internal String ServerAddress = String.Empty;
		
		/// <summary>
		/// Порт.
		/// </summary>
		internal Int32 ServerPort = 80;

		/// <summary>
		/// Использовать TCP для доступа к обновлениям.
		/// </summary>
		internal bool UseTcpTransport = false;

		/// <summary>
		/// Использовать прокси-сервер.
		/// </summary>
		internal bool UseProxy = false;
		
		/// <summary>
		/// Адрес прокси-севера.
		/// </summary>
		internal String ProxyAddress = String.Empty;
		
		/// <summary>
		/// Порт.
		/// </summary>
		internal Int32 ProxyPort = 8080;

		/// <summary>
		/// Использовать аутентификацию на прокси-сервере.
		/// </summary>
		internal bool UseProxyAuth = false;
		 
		/// <summary>
		/// Логин.
		/// </summary>
		internal String ProxyLogin = String.Empty;
		 
		/// <summary>
		/// Пароль.
		/// </summary>
		internal String ProxyPassword = String.Empty;
		
		/// <summary>
		/// DN сертификата сервера.
		/// </summary>
		internal String ServerCertificateDN = String.Empty;
		
		/// <summary>
		/// DN сертификата клиента.
		/// </summary>
		internal String ClientCertificateDN = String.Empty;
		
		/// <summary>
		/// Размер загружаемого по сети куска файла обновления 
		/// (значение 0 означает размер по умолчанию 100000 байт).
		/// </summary>
		public Int32 FileDownloadPartSize = 100000;
		 
		/// <summary>
		/// Уникальный идентификатор сессии в базе сервера мониторинга.
		/// </summary>
		internal Guid SessionKey = Guid.Empty;

		/// <summary>
		/// Сведения о резервном сервере
		/// </summary>
		internal DataSource.AlternateServerSettingsTraits AlternateServerSettingsTraits = new DRAMEVAN.Reporting.Client.Updater.DataSource.AlternateServerSettingsTraits();

		/// <summary>
		/// Конструктор по умолчанию закрыт.
		/// </summary>
		private AppSettings()
		{
		}
		
		/// <summary>
		/// Загрузить настройки из реестра.
		/// </summary>
		internal void Load()
		{
			// Settings are read from HKCU under "...\Desk\Connection". A missing key leaves every
			// field at its initializer value.
			RegistryKey reg = null;
			try 
			{
				// открыть ключ пути клиентского приложения
				reg = Registry.CurrentUser.OpenSubKey(this._appRegPath + @"\" + this._section,false);
				if (reg != null)
				{
					// считать параметры
					this.UseTcpTransport = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"UseTcpTransport",this.UseTcpTransport);
					this.ServerAddress = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ServerAddress",this.ServerAddress);
					this.ServerPort = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ServerPort",this.ServerPort);
					this.UseProxy = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"UseProxy",this.UseProxy);
					this.ProxyAddress = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ProxyAddress",this.ProxyAddress);
					this.ProxyPort = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ProxyPort",this.ProxyPort);
					this.UseProxyAuth = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"UseProxyAuth",this.UseProxyAuth);
					this.ProxyLogin = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ProxyLogin",this.ProxyLogin);
					this.ProxyPassword = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ProxyPassword",this.ProxyPassword);
					// The registry names "...Issuer" feed the DN fields.
					this.ServerCertificateDN = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ServerCertificateIssuer",this.ServerCertificateDN);
					this.ClientCertificateDN = Tools.Common.Helpers.RegHelper.GetRegValue(reg,"ClientCertificateIssuer",this.ClientCertificateDN);
				}
			}
			finally 
			{
				// закрыть ключ пути
				if (reg != null)
				{
					// The key is closed even if a read throws. The exception still propagates to
					// the caller.
					reg.Close();
				}
			}	
		}
	}
}
