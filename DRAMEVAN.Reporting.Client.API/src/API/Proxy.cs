/*
 * Routes every request through one fixed proxy address built from constructor values, and supplies
 * credentials only when the authentication flag is set.
 */
using System;
using System.Linq;
using System.Net;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.API
{
	public class Proxy : IWebProxy
	{
		private readonly bool _useProxyAuth;

		private readonly int _proxyPort;

		private readonly string _proxyUserName = string.Empty;

		private readonly string _proxyUserPassword = string.Empty;

		private readonly string _proxyAddress = string.Empty;

		public Proxy(bool useProxy, string login, string password, string address, int port)
		{
			_useProxyAuth = useProxy;
			_proxyUserName = login;
			_proxyUserPassword = password;
			_proxyAddress = address;
			_proxyPort = port;
		}

		public ICredentials Credentials
		{
			get
			{
				// The flag controls only whether credentials are sent; null means none.
				if (_useProxyAuth)
				{
					return new NetworkCredential(_proxyUserName, _proxyUserPassword);
				}

				return null;
			}

			// Assignments are ignored, so credentials always come from the constructor values.
			set
			{
			}
		}

		public Uri GetProxy(Uri destination)
		{
			lock (_proxyAddress)
			{
				try
				{
					if (!_proxyAddress.Contains("http://"))
					{
						return new Uri(string.Format("http://{0}:{1}", _proxyAddress, _proxyPort));
					}
					else
					{
						return new Uri(string.Format("{0}:{1}", _proxyAddress, _proxyPort)); 
					}
				}
				catch (UriFormatException ex)
				{
					Errors.FormatError(ex, "Application");
					throw;
				}
			}
		}

		/// <summary>
		/// No destination bypasses the proxy, and GetProxy ignores the destination.
		/// </summary>
		public bool IsBypassed(Uri host)
		{
			return false;
		}
	}
}
