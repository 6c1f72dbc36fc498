using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace RENMENO.Tools4.Common.Core.Helpers
{
    /// <summary>
    /// Static lookups of the local machine's network name, IPv4 addresses and OS string.
    /// </summary>
    public class SystemStatHelper
    {
        /// <summary>
        /// Gets the IP address list of LocalHost system (DNS)
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetIPAddresses()
        {
            IPHostEntry ipHostInfo = null;
            try
            {
                ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
            }
            catch
            { 
                
            }
            // Returns null, not an empty sequence, when the host entry cannot be resolved; only
            // IPv4 addresses are kept.
            if (ipHostInfo != null)
                return ipHostInfo.AddressList.Where(x => x.AddressFamily == AddressFamily.InterNetwork).Select(x => x.ToString());
            return null;
        }

        /// <summary>
        /// Gets the host nae of LocalHost system (DNS)
        /// </summary>
        /// <returns></returns>
        public static string GetHostName()
        {
            return Dns.GetHostName();                
        }

        /// <summary>
        /// Gets the a string containing the Operating System for the system
        /// </summary>
        /// <returns></returns>
        public static string GetOS()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
