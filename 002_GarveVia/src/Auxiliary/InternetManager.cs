using System.Net.NetworkInformation;

namespace GarveVia.Auxiliary
{
	/// <summary>
	/// Connectivity check that needs both an up network interface and a ping reply.
	/// </summary>
	public class InternetManager
	{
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
                    var reply = ping.Send("8.8.8.8", 3000);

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
