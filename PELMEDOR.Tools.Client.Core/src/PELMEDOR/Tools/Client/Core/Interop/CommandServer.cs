using System;
using System.ServiceModel;

namespace PELMEDOR.Tools.Client.Core.Interop
{

    /// <summary>
    /// Сервер команд интеропа.
    /// </summary>
    public class CommandServer
    {
        private readonly Uri _serviceUri;

        private readonly CommandService _service;

        // Сервис
        private ServiceHost _host;

        /// <summary>
        /// Конструтор сервера команд.
        /// </summary>
        /// <param name="serviceName">Имя сервиса для регистрации.</param>
        /// <param name="postAction">Действие при получении команды.</param>
        public CommandServer(string serviceName, Action<string, string> postAction)
        {
            _serviceUri = new Uri(string.Format("net.pipe://localhost/dramevan/interop/{0}", serviceName));

            _service = new CommandService(postAction);
        }

        /// <summary>
        /// Запуск сервера команд.
        /// </summary>
        public void Start()
        {
            try
            {
                // Позволяет делать callback'и с бесконечным таймаутом.
                var binding = new NetNamedPipeBinding { ReceiveTimeout = TimeSpan.MaxValue };

                _host = new ServiceHost(_service);

                _host.AddServiceEndpoint(typeof(ICommandService), binding, _serviceUri);

                _host.Open();
            }
            catch (Exception)
            {
                if (_host != null)
                {
                    _host.Abort();
                    _host = null;
                }

                throw;
            }
        }

        /// <summary>
        /// Остановить сервер.
        /// </summary>
        public void Stop()
        {
            if (_host == null) return;

            try
            {
                _host.Abort();
            }
            catch
            { 
            }
            _host = null;
        }
    }
}
