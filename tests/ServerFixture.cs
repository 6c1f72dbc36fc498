using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The reporting server stand-in (stubs/ReportingServer), started once on free loopback ports for the tests that
    /// talk to a server, and stopped when the run ends.
    /// </summary>
    [TestClass]
    public static class ServerFixture
    {
        private static Process _server;

        public static int HttpPort { get; private set; }

        public static int TcpPort { get; private set; }

        /// <summary>Starts the stand-in with the given seed data (the seed.xml beside the tests by default).</summary>
        public static void Start(string seed = null)
        {
            if (_server != null)
                return;
            HttpPort = _FreePort();
            TcpPort = _FreePort();
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var args = string.Format("--port {0} --tcp-port {1} --seed \"{2}\"", HttpPort, TcpPort, seed ?? Path.Combine(dir, "seed.xml"));
            _server = StartStandIn("DRAMEVAN.ReportingServer.Stub.exe", args, "Reporting server stand-in");
        }

        /// <summary>Starts a stand-in program beside the tests and waits for the line it prints when it listens.</summary>
        internal static Process StartStandIn(string exeName, string args, string startLine)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName);
            var psi = Type.GetType("Mono.Runtime") != null
                ? new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
                : new ProcessStartInfo(exe, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // Its errors come through the tests' own output, so a stand-in left running holds no handle of the runner's.
            psi.RedirectStandardError = true;
            var process = Process.Start(psi);
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
            process.BeginErrorReadLine();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith(startLine))
            {
            }
            if (line == null)
                throw new InvalidOperationException("The stand-in " + exeName + " did not start.");
            return process;
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            StopStandIn(ref _server);
        }

        /// <summary>Ends a stand-in that <see cref="StartStandIn"/> started, if it runs.</summary>
        internal static void StopStandIn(ref Process process)
        {
            if (process == null)
                return;
            try { process.Kill(); } catch (InvalidOperationException) { }
            process.Dispose();
            process = null;
        }

        internal static int _FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
