using System;
using System.ServiceModel;

namespace PELMEDOR.Tools.Client.Core.Interop
{

    /// <summary>
    /// Класс клиент для Isolated Runtime объекта, используемый для взаимодействия с ним.
    /// </summary>
    public class CommandClient
    {
        private readonly Uri _serviceUri;

        /// <summary>
        /// Создаёт экземпляр класса CommandClient.
        /// </summary>
        /// <param name="serviceName">Имя сервиса для регистрации.</param>
        public CommandClient(string serviceName)
        {
            _serviceUri = new Uri(string.Format("net.pipe://localhost/dramevan/interop/{0}", serviceName));
        }

        /// <summary>
        /// Отправка команды серверу.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <param name="parameters">Параметры команды.</param>
        public void Post(string command, string parameters)
        {
            var binding = new NetNamedPipeBinding();
            var endpoint = new EndpointAddress(_serviceUri);
            var clientChannel = ChannelFactory<ICommandService>.CreateChannel(binding, endpoint);
            var communicationObject = (ICommunicationObject)clientChannel;
            try
            {
                clientChannel.Post(command, parameters);
                communicationObject.Close();
            }
            catch
            {
                communicationObject.Abort();
                throw;
            }
        }
    }
}
