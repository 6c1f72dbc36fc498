// Stand-in for the application server that PELMEDOR.Tools.Client.DataSource's remote data path talks to
// (RemGeneralService with RemoteOraConnection or RemoteMssConnection): a console program self-hosting that
// project's IGeneralService on this machine. Its database is SQLite, made in memory at start from
// appserver-seed.sql.
//
//   mono PELMEDOR.AppServer.Stub.exe [--port 8090] [--tcp-port 8091] [--seed appserver-seed.sql]
//
// HTTP (BasicHttpBinding, no security): http://localhost:<port>/ (endpoint HttpDefaultEndpoint of the client);
// net.tcp (no security): net.tcp://localhost:<tcp-port>/ (NetTcpDefaultEndpoint; mono listens on every IPv4
//   address for localhost, but on the first address of another host's entry, which is ::1 for 127.0.0.1 where the
//   hosts file lists ::1 localhost first).
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using PELMEDOR.Tools.Server.Core.Service;

namespace PELMEDOR.AppServer.Stub
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            int port = 8090, tcpPort = 0;
            var seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appserver-seed.sql");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--tcp-port": tcpPort = int.Parse(args[i + 1]); break;
                    case "--seed": seed = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: PELMEDOR.AppServer.Stub.exe [--port N] [--tcp-port N] [--seed FILE]");
                        return 2;
                }
            }
            if (tcpPort == 0) tcpPort = port + 1;

            var service = new GeneralService(File.ReadAllText(seed));
            var host = new ServiceHost(service,
                new Uri(string.Format("http://localhost:{0}/", port)),
                new Uri(string.Format("net.tcp://localhost:{0}/", tcpPort)));
            var http = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            var tcp = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            http.ReaderQuotas.MaxArrayLength = tcp.ReaderQuotas.MaxArrayLength = int.MaxValue;
            host.AddServiceEndpoint(typeof(IGeneralService), http, "");
            host.AddServiceEndpoint(typeof(IGeneralService), tcp, "");
            host.Open();

            Console.WriteLine("Application server stand-in: http://localhost:{0}/, net.tcp://localhost:{1}/", port, tcpPort);
            Console.WriteLine("Seed: {0}. Stop with Ctrl+C.", seed);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            host.Close();
            return 0;
        }
    }
}
