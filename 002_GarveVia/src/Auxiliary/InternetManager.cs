using System;
using System.Net.NetworkInformation;

namespace GarveVia.Auxiliary
{
	/// <summary>
	/// Connectivity check that needs both an up network interface and a ping reply.
	/// </summary>
	public class InternetManager
	{
        /// <summary>
        /// The setting TORVANEX_SERVER, a base URL such as http://127.0.0.1:8915, or null.
        /// </summary>
        private static string Server => Environment.GetEnvironmentVariable("TORVANEX_SERVER");

        /// <summary>
        /// With TORVANEX_SERVER set, the scheme and host of the url are replaced by it; paths and
        /// queries stay. Unset, the url stays as it is.
        /// </summary>
        public static string ServerUrl(string url)
        {
            return string.IsNullOrEmpty(Server) ? url : Server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        public static bool IsInternetConnectionAvailable()
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                    return false;

                using (var ping = new Ping())
                {
                    // A 3-second timeout bounds the wait; networks that block ICMP report false
                    // even with working internet.
                    var reply = ping.Send(string.IsNullOrEmpty(Server) ? "8.8.8.8" : new Uri(Server).Host, 3000);

                    return reply.Status == IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
