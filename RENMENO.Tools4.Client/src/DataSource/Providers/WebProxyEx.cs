/*
 * A proxy built entirely from remote connection settings. Every request is routed to one proxy
 * address and port, whatever the destination. Credentials are sent only when proxy authentication
 * is turned on.
 */
using System;
using System.Net;
using RENMENO.Tools4.Common.DataSource.Configuration;

namespace RENMENO.Tools4.Client.DataSource.Providers {
  internal class WebProxyEx : IWebProxy {
    //-----------------------------------
    private readonly RemoteConnectionSettingsSection _connection;

    //-----------------------------------
    public WebProxyEx(RemoteConnectionSettingsSection connection) {
      _connection = connection;
    }

    //-----------------------------------
    #region Реализация IWebProxy
    public ICredentials Credentials {
      get {
        // A new NetworkCredential is created on each read, and null means the proxy gets no
        // credentials.
        return _connection.UseProxyAuth ? new NetworkCredential(_connection.ProxyLogin, _connection.ProxyPassword) : null;
      }
      // Assigned credentials are discarded, and the getter keeps using the settings.
      set { }
    }

    public Uri GetProxy(Uri destination) {
      return _connection.ProxyAddress.Contains("http://")
               ? new Uri(string.Format("{0}:{1}", _connection.ProxyAddress, _connection.ProxyPort))
               : new Uri(string.Format("http://{0}:{1}", _connection.ProxyAddress, _connection.ProxyPort));
    }

    public bool IsBypassed(Uri host) {
      // No host is exempt, so local addresses also go through the proxy.
      return false;
    }
    #endregion
  }
}
