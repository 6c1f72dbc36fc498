/*
 * Login operations a client can call. Init receives the connection settings. Most checks take the
 * login with the password as a byte-array hash. The contract also covers loading and saving
 * last-login info and managing certificates by file path and password.
 */
using System;
using System.Data;
using RENMENO.Tools4.Common.DataSource.Configuration;

namespace RENMENO.Tools4.Client.DataSource.Providers {
  public interface IClientLoginProvider {
    //-----------------------------------
    void Init(ConnectionItemSettingsSection connectionSettings);
    //-----------------------------------
    void Login(string login, byte[] passwordHash);
    bool LoadUserSettings();
    bool CheckUserLogin(string login, byte[] passwordHash);
    /// <summary>
    /// The ref flag lets the rights check also report whether the user needs a login control sign,
    /// which CheckUserCtrlSign then verifies.
    /// </summary>
    bool CheckUserModuleRights(string login, byte[] passwordHash, ref bool hasLoginControlSign);
    DataTable GetUserLastLoginInfo(string login, byte[] passwordHash);
    bool CheckUserCtrlSign(string login, byte[] passwordHash, Int32 loginCtrlSign);
    void SaveUserLastLoginInfo(byte[] photo);
    bool AddCertificateToLocalStore(string certPath, string certPass);
    bool RemoveCertificateFromLocalStore(string certPath, string certPass);
    bool CertificateExists(string certPath, string certPass);
  }
}
