using System;
using System.Net;

namespace DRAMEVAN.Reporting.Client.Updater.Misc
{
	/// <summary>
	/// Предоставляет доступ к Web-прокси, если он включен.
	/// </summary>
	public class Proxy : IWebProxy
	{
		#region Реализация интерфейса System.Net.IWebProxy

		/// <summary>
		/// Учетные данные для аутентификации клиентского запроса на прокси.
		/// </summary>
		public ICredentials Credentials
		{
			get
			{
				// Credentials are rebuilt from settings on every read, and the setter ignores
				// assigned values.
				if (AppSettings.Global.UseProxyAuth)
				{
					return new NetworkCredential(AppSettings.Global.ProxyLogin,AppSettings.Global.ProxyPassword);
				}
				
				return null;
			}
			set {}
		}

		/// <summary>
		/// Получение URI прокси для разрешения заданного адреса.
		/// </summary>
		/// <param name="destination">Запрошенный URI.</param>
		/// <returns>URI прокси-сервера, если прокси предназначен для обработки запроса; 
		/// в противном случае — URI запрошенного элемента.</returns>
		public Uri GetProxy(Uri destination)
		{
			String address = AppSettings.Global.ProxyAddress;
            Int32 port = AppSettings.Global.ProxyPort;
			if (!address.Contains("http://"))
			{
                address = String.Format("http://{0}:{1}", address, port);
			}
			else
			{
                address = String.Format("{0}:{1}", address, port);
			}
			return new Uri(address);
		}
		
		/// <summary>
		/// Указывает прокси-серверу не использовать прокси-сервер для URI.
		/// </summary>
		/// <param name="host">Адрес URI, для которого необходимо выбрать прокси.</param>
		/// <returns></returns>
		public bool IsBypassed(Uri host)
		{
			// No destination bypasses the proxy, local addresses included.
			return false;
		}

		#endregion
	}
}
