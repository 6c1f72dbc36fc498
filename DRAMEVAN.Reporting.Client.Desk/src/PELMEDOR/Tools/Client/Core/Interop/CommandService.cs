using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;

namespace PELMEDOR.Tools.Client.Core.Interop
{
    /// <summary>
    /// Интерфейс сервиса отправки команд.
    /// </summary>
    [ServiceContract(Namespace = "http://dramevan.ru/interop/command")]
    [Obfuscation(
        Exclude = true,
        ApplyToMembers = true,
        StripAfterObfuscation = true)]
    public interface ICommandService
    {
        /// <summary>
        /// Post a command with optional parameters.
        /// </summary>
        /// <param name="command">The command string.</param>
        /// <param name="parameters">The JSON of the parameters.</param>
        [OperationContract]
        void Post(string command, string parameters);
    }

    /// <summary>
    /// Сервис получения команд.
    /// </summary>
    [ServiceBehavior
        (
            InstanceContextMode = InstanceContextMode.Single,
            ConcurrencyMode = ConcurrencyMode.Reentrant, 
            UseSynchronizationContext = false,
            AddressFilterMode=AddressFilterMode.Any
        )]
    [Obfuscation(
        Exclude = true,
        ApplyToMembers = true,
        StripAfterObfuscation = true)]
    internal class CommandService : ICommandService
    {
        /// <summary>
        /// Runs on the WCF thread, since UseSynchronizationContext is false; UI work inside must
        /// marshal itself.
        /// </summary>
        private readonly Action<string, string> _postAction;

        public CommandService(Action<string, string> postAction)
        {
            if (postAction == null)
            {
                // The string passes as the parameter name, not as the message.
                throw new ArgumentNullException(@"Ну указан обработчик команд.");
            }
            _postAction = postAction;
        }

        public void Post(string command, string parameters)
        {
            _postAction.Invoke(command, parameters);
        }
    }

    /// <summary>
    /// Сервер команд.
    /// </summary>
    public class CommandServer
    {
        private readonly Uri _serviceUri;
        private readonly CommandService _service;
        private ServiceHost _host;

        /// <summary>
        /// Создает экземпляр сервера команд.
        /// </summary>
        /// <param name="serviceName">Имя сервиса в рамках контейнера.</param>
        /// <param name="postAction"></param>
        public CommandServer(string serviceName, Action<string, string> postAction)
        {
            // Server and client build the same URI from the service name, so both must use the
            // identical name.
            _serviceUri = new Uri(@"net.pipe://localhost/dramevan/interop/" + serviceName);
            _service = new CommandService(postAction);
        }

        /// <summary>
        /// Запускает обработку команд.
        /// </summary>
        public void Start()
        {
            try
            {
                // The single instance suits InstanceContextMode.Single, and all calls share one
                // handler.
                _host = new ServiceHost(_service);
                // An unlimited receive timeout keeps idle sessions from being closed.
                var binding = new NetNamedPipeBinding { ReceiveTimeout = TimeSpan.MaxValue };
                _host.AddServiceEndpoint(typeof(ICommandService), binding, _serviceUri);
                _host.Open();
            }
            catch (Exception)
            {
                // Any failure to open, such as the address being in use, is swallowed; the server
                // then stays without a host and Stop does nothing.
                if (_host != null)
                {
                    _host.Abort();
                    _host = null;
                }
            }
        }

        /// <summary>
        /// Приостанавливает обработку команд.
        /// Не может быть возобновелена.
        /// </summary>
        public void Stop()
        {
            if (_host == null) return;
            try
            {
                // Abort drops the pipe immediately without waiting for calls in progress.
                _host.Abort();
            }
            catch
            {
                // для совместимости
            }
            // Cleared even if Abort threw, so a repeated Stop returns at once.
            _host = null;
        }
    }

    /// <summary>
    /// Клиент для отправки команд.
    /// </summary>
    public class CommandClient
    {
        private readonly Uri _serviceUri;

        public CommandClient(string serviceName)
        {
            _serviceUri = new Uri(@"net.pipe://localhost/dramevan/interop/" + serviceName);
        }

        /// <summary>
        /// Отправляет комманду.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        public void Post(string command, string parameters)
        {
            var endpoint = new EndpointAddress(_serviceUri);
            // A new channel is created on each call and closed after the post.
            var channel = ChannelFactory<ICommandService>.CreateChannel(new NetNamedPipeBinding(), endpoint);
            var communicationObject = (ICommunicationObject)channel;
            try
            {
                channel.Post(command, parameters);
            }
            finally
            {
                try
                {
                    communicationObject.Close();
                }
                catch
                {
                    communicationObject.Abort();
                }
            }
            // A message box follows each post and blocks the calling thread until dismissed.
            MessageBox.Show("Post " + command + "  " + parameters);
        }
    }
}
