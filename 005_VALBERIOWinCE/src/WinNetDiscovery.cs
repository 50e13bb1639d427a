using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace VALBERIO.WinCE
{
    /// <summary>
    /// Interface states, ordered so that a higher value is a better link (IP Helper's
    /// MIB_IF_OPER_STATUS).
    /// </summary>
    public enum OperationalStatus
    {
        NonOperational = 0,
        Unreachable = 1,
        Disconnected = 2,
        Connecting = 3,
        Connected = 4,
        Operational = 5
    }

    /// <summary>
    /// Finds the network interfaces of the device (loopback excluded); wireless ones come as Wcmc.
    /// </summary>
    public static class WinNetDiscovery
    {
        public static IEnumerable<ConnInfo> GetConnInfo()
        {
            List<ConnInfo> ret = new List<ConnInfo>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    ret.Add(new Wcmc(nic));
                else
                    ret.Add(new ConnInfo(nic));
            }
            return ret;
        }
    }

    /// <summary>
    /// One network interface: its IPv4 address and its state.
    /// </summary>
    public class ConnInfo
    {
        protected readonly NetworkInterface m_nic;

        public ConnInfo(NetworkInterface nic)
        {
            m_nic = nic;
        }

        public string Name { get { return m_nic.Name; } }

        /// <summary>
        /// The first IPv4 address, or IPAddress.None when there is none.
        /// </summary>
        public IPAddress GetIPAddress()
        {
            foreach (UnicastIPAddressInformation ua in m_nic.GetIPProperties().UnicastAddresses)
            {
                if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
                    return ua.Address;
            }
            return IPAddress.None;
        }

        public OperationalStatus GetOperationalStatus()
        {
            switch (m_nic.OperationalStatus)
            {
                case System.Net.NetworkInformation.OperationalStatus.Up:
                    return GetIPAddress().Equals(IPAddress.None) ? OperationalStatus.Connected : OperationalStatus.Operational;
                case System.Net.NetworkInformation.OperationalStatus.Dormant:
                case System.Net.NetworkInformation.OperationalStatus.Testing:
                    return OperationalStatus.Connecting;
                case System.Net.NetworkInformation.OperationalStatus.Down:
                    return OperationalStatus.Disconnected;
                case System.Net.NetworkInformation.OperationalStatus.LowerLayerDown:
                    return OperationalStatus.Unreachable;
                default:
                    return OperationalStatus.NonOperational;
            }
        }
    }

    /// <summary>
    /// A wireless interface.
    /// </summary>
    public class Wcmc : ConnInfo
    {
        public Wcmc(NetworkInterface nic)
            : base(nic)
        {
        }

        /// <summary>
        /// The interface's radio, read from the kernel's wireless table (/proc/net/wireless); null
        /// when the interface is not listed there.
        /// </summary>
        public WlanInterface GetWlanInterface()
        {
            foreach (string line in File.ReadAllLines("/proc/net/wireless"))
            {
                int colon = line.IndexOf(':');
                if (colon < 0 || line.Substring(0, colon).Trim() != m_nic.Name)
                    continue;
                // "wlan0: 0000   54.  -56.  -256 ..." : status, link quality (of 70), level, noise
                string[] cols = line.Substring(colon + 1).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                float link = float.Parse(cols[1].TrimEnd('.'), CultureInfo.InvariantCulture);
                return new WlanInterface(link * 100 / 70);
            }
            return null;
        }
    }

    public class WlanInterface
    {
        private readonly float m_quality;

        public WlanInterface(float qualityPercent)
        {
            m_quality = Math.Max(0, Math.Min(100, qualityPercent));
        }

        public float SignalQualityPercent { get { return m_quality; } }
    }
}
