// Stand-in for the reporting server that the desk (DRAMEVAN.Reporting.Client.API and DRAMEVAN.Reporting.Client.Desk)
// and the updater (DRAMEVAN.Reporting.Client.Updater) talk to: a console program self-hosting the WCF contracts of
// DRAMEVAN.Reporting.Client.Proxy on 127.0.0.1. It stores what clients send in memory and serves it back;
// its starting data comes from seed.xml.
//
//   mono DRAMEVAN.ReportingServer.Stub.exe [--port 8080] [--tcp-port 8081] [--seed seed.xml]
//
// HTTP (WSHttpBinding, no security): http://127.0.0.1:<port>/smaservices/reporting,
//   .../reporting/basic (BasicHttpBinding: service and updater) and .../reporting/filetransferingproxy;
// net.tcp (no security): net.tcp://localhost:<tcp-port>/smaservices/reporting and .../filetransferingproxy (mono
//   listens on every IPv4 address for localhost, but on the first address of another host's entry, which is ::1 for
//   127.0.0.1 where the hosts file lists ::1 localhost first);
// sign-in page standing in for ESIA: http://127.0.0.1:<port>/smaservices/esia/login.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml.Linq;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;

namespace DRAMEVAN.ReportingServer.Stub
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            int port = 8080, tcpPort = 0;
            var seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--tcp-port": tcpPort = int.Parse(args[i + 1]); break;
                    case "--seed": seed = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: DRAMEVAN.ReportingServer.Stub.exe [--port N] [--tcp-port N] [--seed FILE]");
                        return 2;
                }
            }
            if (tcpPort == 0) tcpPort = port + 1;

            var store = new Store(seed);
            var receipts = new Receipts("DRAMEVAN Reporting Server Stand-in");
            AddServerCertificate(store, receipts);
            var service = new ReportingService(store, receipts);

            var host = new ServiceHost(service,
                new Uri(string.Format("http://127.0.0.1:{0}/smaservices/reporting", port)),
                new Uri(string.Format("net.tcp://localhost:{0}/smaservices/reporting", tcpPort)));
            var ws = Quotas(new WSHttpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue });
            var basic = Quotas(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue });
            // Mono accepts a listener's connections one by one, each after its opening: a client gone before it opened
            // holds the others back for the open timeout, so that is short here.
            var tcp = Quotas(new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue, OpenTimeout = TimeSpan.FromSeconds(5) });
            // Mono hands a request to the first HTTP listener whose path is a prefix of it: longer paths go first.
            host.AddServiceEndpoint(typeof(IServiceManager), basic, "basic");
            host.AddServiceEndpoint(typeof(IUpdater), basic, "basic");
            host.AddServiceEndpoint(typeof(IFileTransferingProxy), FileTransferBinding(), "filetransferingproxy");
            // Mono gives each net.tcp listen address a TCP listener of its own: the file parts are heard on the services'
            // address (one listener on the port) and told apart by their To header.
            host.AddServiceEndpoint(typeof(IFileTransferingProxy), tcp, "filetransferingproxy").ListenUri = host.BaseAddresses.Single(a => a.Scheme == "net.tcp");
            foreach (var contract in new[] { typeof(IServiceManager), typeof(ITemplateManager), typeof(IMessageManager), typeof(IGeneralManager),
                typeof(ILocalFileManager), typeof(IStoreFileManager), typeof(IReserveFileManager), typeof(IUpdater) })
            {
                host.AddServiceEndpoint(contract, ws, "");
                host.AddServiceEndpoint(contract, tcp, "");
            }
            // Each desk keeps a session open per service; mono's default throttle (10 sessions) stops accepting
            // new connections once a few desks have logged in.
            var throttle = host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceThrottlingBehavior>();
            if (throttle == null)
                host.Description.Behaviors.Add(throttle = new System.ServiceModel.Description.ServiceThrottlingBehavior());
            throttle.MaxConcurrentSessions = throttle.MaxConcurrentCalls = throttle.MaxConcurrentInstances = 1000;
            host.Open();
            KeepNoAcceptedTcpChannels(host);
            KeepTcpListenerAwake(tcp, tcpPort);
            var esia = new EsiaPage(store, service, port);
            esia.Start();

            Console.WriteLine("Reporting server stand-in: http://127.0.0.1:{0}/smaservices/reporting, net.tcp://localhost:{1}/smaservices/reporting", port, tcpPort);
            Console.WriteLine("Seed: {0} ({1} users). Stop with Ctrl+C.", seed, store.Users.Count());
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            esia.Stop();
            host.Close();
            return 0;
        }

        /// <summary>
        /// Mono's net.tcp listener can miss the wake-up for a connection that arrives just as it starts to wait for the
        /// next one: that connection is taken only when another one comes. A connection of the stand-in's own, every two
        /// seconds, is that other one.
        /// </summary>
        static void KeepTcpListenerAwake(Binding tcp, int tcpPort)
        {
            var address = new EndpointAddress(string.Format("net.tcp://localhost:{0}/smaservices/reporting", tcpPort));
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(2000);
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // A factory of its own each time: mono disposes a factory whose channel failed.
                        var factory = new ChannelFactory<IServiceManager>(tcp, address);
                        try
                        {
                            var channel = (IClientChannel)factory.CreateChannel();
                            channel.Open(TimeSpan.FromSeconds(30));
                            channel.Close();
                            factory.Close();
                        }
                        catch (Exception)
                        {
                            factory.Abort();
                        }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Mono's net.tcp listener keeps the channels it accepted, and before it hands over a new connection it closes
        /// those whose client is gone and compares the connection with each of them. A channel closing just then (its
        /// socket disposed while it is still listed, or the list changed during the walk) makes that throw: the
        /// connection just taken is dropped unanswered, and its client waits for the answer to its preamble until the
        /// dropped socket is collected (then "Connection reset by peer"); a listed channel that cannot be closed makes
        /// every later accept throw. Duplex sessions need neither step, so the listener is given a list that keeps no
        /// channels (mono's own fields: elsewhere nothing changes).
        /// </summary>
        static void KeepNoAcceptedTcpChannels(ServiceHost host)
        {
            foreach (var dispatcher in host.ChannelDispatchers)
            {
                object listener = dispatcher.Listener;
                var inner = listener.GetType().GetField("inner_listener", BindingFlags.Instance | BindingFlags.NonPublic);
                if (inner != null)
                    listener = inner.GetValue(listener);
                var accepted = listener.GetType().GetField("accepted_channels", BindingFlags.Instance | BindingFlags.NonPublic);
                if (accepted != null && accepted.FieldType.IsAssignableFrom(typeof(NoChannels)))
                    accepted.SetValue(listener, new NoChannels());
            }
        }

        /// <summary>A list of session channels that keeps none.</summary>
        class NoChannels : System.Collections.Generic.SynchronizedCollection<IDuplexSessionChannel>
        {
            protected override void InsertItem(int index, IDuplexSessionChannel item)
            {
            }
        }

        static T Quotas<T>(T binding) where T : Binding
        {
            var quotas = binding.GetType().GetProperty("ReaderQuotas").GetValue(binding) as System.Xml.XmlDictionaryReaderQuotas;
            quotas.MaxArrayLength = int.MaxValue;
            quotas.MaxStringContentLength = int.MaxValue;
            quotas.MaxBytesPerRead = int.MaxValue;
            quotas.MaxDepth = 256;
            return binding;
        }

        static Binding FileTransferBinding()
        {
            // The desk sends its file parts over HTTP as MTOM (see XopEncodingBindingElement).
            return new CustomBinding(new XopEncodingBindingElement(), new HttpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue });
        }

        /// <summary>The receipts' certificate, offered to clients like the seed's certificates (root store).</summary>
        static void AddServerCertificate(Store store, Receipts receipts)
        {
            var cert = receipts.Certificate;
            var id = Guid.NewGuid().ToString("D");
            store.Section("certificates").Add(new XElement("certificate",
                new XAttribute("id", id),
                new XAttribute("status", "ACTI"),
                new XAttribute("timestamp", store.Next()),
                new XAttribute("name", cert.SubjectDN.GetValueList(Org.BouncyCastle.Asn1.X509.X509Name.CN).Cast<object>().First().ToString()),
                new XAttribute("issuer", cert.IssuerDN.ToString()),
                new XAttribute("serial", cert.SerialNumber.ToString(16).ToUpperInvariant()),
                new XAttribute("notBefore", Store.Date(cert.NotBefore.ToLocalTime())),
                new XAttribute("notAfter", Store.Date(cert.NotAfter.ToLocalTime())),
                new XAttribute("store", "ROOT")));
            store.Blobs[id] = Blob.FromRaw(receipts.CertificateData);
        }
    }
}
