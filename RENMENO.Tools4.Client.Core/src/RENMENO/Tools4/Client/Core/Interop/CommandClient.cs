using System.ServiceModel;

namespace RENMENO.Tools4.Client.Core.Interop
{
    /// <summary>
    /// Клиет команд.
    /// </summary>
    public class CommandClient
    {
        readonly System.Uri _serviceUri;

        public CommandClient(string serviceName)
        {
            // Must match the URI format in CommandServer, or posts reach no endpoint.
            _serviceUri = new System.Uri(string.Format(@"net.pipe://localhost/dramevan/interop/{0}", serviceName));
        }

        public void Post(string command, string parameters)
        {
            // A new channel per post; it is closed after the call, and a missing server makes the call
            // throw.
            var proxy =
                ChannelFactory<ICommandService>.CreateChannel(new NetNamedPipeBinding(),
                    new EndpointAddress(_serviceUri));
            var channel = (ICommunicationObject)proxy;
            try
            {
                proxy.Post(command, parameters);
                channel.Close();
            }
            catch
            {
                channel.Abort();
                throw;
            }
        }

    }
}
