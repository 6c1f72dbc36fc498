/*
 * Sends a command name and parameter string over a named pipe to the URI a CommandServer built
 * with the same service name listens on, creating a new channel for every post.
 */
namespace RENMENO.Tools4.Client.Core.Interop {
    using System;
    using System.ServiceModel;
    using System.Windows.Forms;

    public class CommandClient {
        private readonly Uri _serviceUri;

        public CommandClient(string serviceName) {
            _serviceUri = new Uri(string.Format("net.pipe://localhost/dramevan/interop/{0}", serviceName));
        }

        public void Post(string command, string parameters) {
            ICommandService channel = ChannelFactory<ICommandService>.CreateChannel(new NetNamedPipeBinding(), new EndpointAddress(_serviceUri));
            ICommunicationObject communicationObject = (ICommunicationObject)channel;
            try {
                channel.Post(command, parameters);
                communicationObject.Close();
            } catch {
                // A faulted channel cannot close cleanly, so it is aborted to release the pipe
                // before the error is rethrown.
                communicationObject.Abort();
                throw;
            }
            MessageBox.Show("Post " + command + "  " + parameters);
        }
    }
}
