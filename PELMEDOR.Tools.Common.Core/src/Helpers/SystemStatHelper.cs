/*
 * Reports host facts: the IPv4 addresses, the host name and the OS version text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public class SystemStatHelper
    {
        public static IEnumerable<string> GetIPAddresses()
        {
            IPHostEntry host = null;
            try
            {
                host = Dns.GetHostEntry(Dns.GetHostName());
            }
            catch
            { }

            // Returns null, not an empty sequence, when the DNS lookup fails. Only InterNetwork
            // (IPv4) addresses are kept, as text. The query is lazy and runs when it is
            // enumerated.
            if (host != null)
            {
                return from x in host.AddressList where x.AddressFamily == AddressFamily.InterNetwork select x.ToString();
            }

            return null;
        }


        public static string GetHostName()
        {
            return Dns.GetHostName();
        }


        public static string GetOS()
        {
            return System.Environment.OSVersion.VersionString;
        }
    }
}
