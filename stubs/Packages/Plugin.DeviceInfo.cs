// Stand-in for Plugin.DeviceInfo: the network reachability Login.xaml.cs checks, answered from this
// machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.DeviceInfo
{
    public enum NetworkReachability
    {
        NotReachable,
        Reachable
    }

    public class DeviceNetwork
    {
        /// <summary>
        /// Reachable while any interface is up; loopback counts (its state is often Unknown), since
        /// the backend stand-in answers on this machine.
        /// </summary>
        public NetworkReachability InternetReachability =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                || n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down)
                ? NetworkReachability.Reachable
                : NetworkReachability.NotReachable;
    }

    public static class CrossDevice
    {
        public static DeviceNetwork Network { get; } = new DeviceNetwork();
    }
}
