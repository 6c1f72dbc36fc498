/*
 * Hosts a named-pipe endpoint whose CommandService instance passes each posted command and
 * parameters to the callback given at construction. Start must run before clients can post, and
 * Stop shuts the host down so Start can run again.
 */
namespace RENMENO.Tools4.Client.Core.Interop {
    #region Using Directives

    using System;
    using System.ServiceModel;

    #endregion

    public class CommandServer {
        private readonly Uri _serviceUri;
        private readonly CommandService _service;
        private ServiceHost _host;

        public CommandServer(string serviceName, Action<string, string> postAction) {
            _serviceUri = new Uri(string.Format("net.pipe://localhost/dramevan/interop/{0}", serviceName));
            _service = new CommandService(postAction);
        }

        public void Start() {
            try {
                _host = new ServiceHost(_service);
                // A MaxValue ReceiveTimeout keeps idle connected sessions from being dropped by
                // the binding's default timeout.
                var binding = new NetNamedPipeBinding { ReceiveTimeout = TimeSpan.MaxValue };
                _host.AddServiceEndpoint(typeof(ICommandService), binding, _serviceUri);
                _host.Open();
            }
            catch (Exception) {
                // Clearing _host after a failed open leaves Stop with nothing to do.
                if (_host != null) {
                    _host.Abort();
                    _host = null;
                }
                throw;
            }
        }

        public void Stop() {
            if (_host == null)
                return;
            try {
                _host.Abort();
            }
            catch {
            }
            _host = null;
        }
    }
}
