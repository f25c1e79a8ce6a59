using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace testinstall.Usefull
{
    public static class LocalIP
    {
        /// <summary>
        /// The first IPv4 address of an active network interface other than loopback; the
        /// loopback address when there is none.
        /// </summary>
        public static string Get()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address != null ? address.ToString() : "127.0.0.1";
        }
    }
}
