/*
 * Manages a client's session with a MS SQL Server application server. Init checks and stores the
 * connection settings, Login creates one remote service from them and signs the user in through
 * it, and Dispose signs out and releases that service. Init must run before Login, and each Init
 * first ends any existing session. Derived classes pick the remote service type and supply the
 * user object through CreateUserData.
 */
using System;
using PELMEDOR.Tools.Client.DataSource.MssClient;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;

namespace PELMEDOR.Tools.Common.DataSource.MssClient
{
    /// <summary>
    /// Провайдер клиентского приложения для сервера MS SQL Server; соединение только удалённое.
    /// </summary>
    /// <typeparam name="TRemoteService">Тип провайдера удаленного взаимодействия</typeparam>
    public abstract class BaseMssGeneralProvider<TRemoteService> : IDisposable
        where TRemoteService : RemMssGeneralService, new()
    {
        /// <summary>
        /// Set only by Init after its checks pass; a rejected Init closes the session but leaves
        /// the earlier value here.
        /// </summary>
        private ConnectionItemSettingsSection _connectionSettings;

        protected TRemoteService RemoteService { get; private set; }

        public BaseSedUserData User { get; private set; }

        /// <summary>
        /// Создаёт объект хранения информации о пользователе.
        /// </summary>
        protected abstract BaseSedUserData CreateUserData();

        public virtual void Init(ConnectionItemSettingsSection connectionSettings)
        {
            // Runs before validation, so even a rejected call ends the current session.
            _Disconnect();

            if (connectionSettings == null)
                throw new CommonException("Не указаны настройки соединения.");
            if (connectionSettings.UseLocal)
                throw new CommonException("Прямое соединение с БД не поддерживается.");

            _connectionSettings = connectionSettings;
        }

        /// <summary>
        /// Вход пользователя по логину и SID через сервер приложений.
        /// </summary>
        public virtual void Login(string login, string sid)
        {
            if (_connectionSettings == null)
                throw new CommonException("Не настроены параметры соединения с БД.");

            // The service is created on the first Login and reused by later logins until Init or
            // Dispose clears it.
            if (RemoteService == null)
            {
                var service = new TRemoteService();
                try
                {
                    service.Init(_connectionSettings.Remote);
                }
                catch
                {
                    // A service whose Init failed is disposed and not stored, so RemoteService
                    // stays null and the next Login tries again.
                    service.Dispose();
                    throw;
                }
                RemoteService = service;
            }

            var user = CreateUserData();
            RemoteService.Login(user, login, sid, null);
            // Assigned only after the remote login succeeds, so a failed login does not replace
            // User.
            User = user;
        }

        /// <summary>
        /// Выполняет загрузку персональных настроек пользователя.
        /// </summary>
        public virtual bool LoadUserSettings()
        {
            return true;
        }

        public virtual void Dispose()
        {
            _Disconnect();
        }

        private void _Disconnect()
        {
            if (RemoteService != null)
            {
                // Logout comes before Dispose so the server session is ended while the service can
                // still talk to the server.
                RemoteService.Logout();
                RemoteService.Dispose();
                RemoteService = null;
            }
            User = null;
        }
    }
}
