/*
 * Hosts the command service on a named pipe. The pipe address is built from the service name in
 * the same format CommandClient uses, so a client and a server given the same name meet. The
 * constructor only prepares the address and the service object. Start opens the host, and Stop
 * aborts it and clears it, after which Start can run again.
 */
using System;
using System.ServiceModel;

namespace RENMENO.Tools4.Client.Core.Interop
{
    /// <summary>
    /// Сервер команд.
    /// </summary>
    public class CommandServer
    {
        readonly Uri _serviceUri;
        readonly CommandService _service;
        ServiceHost _host;

        public CommandServer(string serviceName, Action<string, string> postAction)
        {
            _serviceUri = new Uri(string.Format(@"net.pipe://localhost/dramevan/interop/{0}", serviceName));
            _service = new CommandService(postAction);
        }

        public void Start()
        {
            try
            {
                // Passing an instance rather than a type works because CommandService is marked
                // single-instance, so every session shares this one object.
                _host = new ServiceHost(_service);
                // Создание точки окончания
                var binding = new NetNamedPipeBinding
                                  {
                                      ReceiveTimeout = TimeSpan.MaxValue
                                  };
                // Создание точки окончания и привязка к службе
                _host.AddServiceEndpoint(typeof(ICommandService), binding, _serviceUri);
                // Запуск службы
                _host.Open();
            }
            catch (Exception)
            {
                // A failure to open leaves the server stopped and is passed on to the caller.
                if (_host != null)
                {
                    _host.Abort();
                    _host = null;
                }

                throw;
            }
        }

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
            finally
            {
                _host = null;
            }
        }
    }
}
