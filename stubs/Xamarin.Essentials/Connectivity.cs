// Stand-in for Xamarin.Essentials.Connectivity: reads this machine's network interfaces.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public static class Connectivity
    {
        /// <summary>
        /// In this stub any non-loopback interface that is up means Internet, with no reachability
        /// check, unlike Xamarin.Essentials, which asks the phone's connectivity service.
        /// </summary>
        static IEnumerable<NetworkInterface> Up()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .ToList();
            }
            catch (NetworkInformationException) { return Enumerable.Empty<NetworkInterface>(); }
        }

        /// <summary>The kinds of the interfaces that are up (loopback left out).</summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            Up().Select(n => n.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Wireless80211 => ConnectionProfile.WiFi,
                NetworkInterfaceType.Ethernet or NetworkInterfaceType.GigabitEthernet or NetworkInterfaceType.FastEthernetT => ConnectionProfile.Ethernet,
                _ => ConnectionProfile.Unknown,
            }).Distinct().ToList();

        /// <summary>Internet when an interface other than loopback is up, else None.</summary>
        public static NetworkAccess NetworkAccess => Up().Any() ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
