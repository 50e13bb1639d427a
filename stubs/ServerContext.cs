// Stand-in for the handheld's device context (the CE device's Wi-Fi adapter and identity): the
// MAC address is read from this host's network adapters (a wireless one first), the device ID is
// that MAC's twelve hex digits, and the packet count is the number of data files waiting in the
// data folder.
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace VALBERIO.Dashboard
{
    public sealed class ServerContext
    {
        private static ServerContext instance;
        private static readonly object sync = new object();

        private ServerContext()
        {
        }

        public static ServerContext GetInstance()
        {
            lock (sync)
            {
                if (instance == null)
                    instance = new ServerContext();
                return instance;
            }
        }

        /// <summary>
        /// The MAC as XX:XX:XX:XX:XX:XX; throws when the device has no adapter with an address.
        /// </summary>
        public string GetWifiMac()
        {
            byte[] mac = GetMacBytes();
            return BitConverter.ToString(mac).Replace('-', ':');
        }

        /// <summary>
        /// The device's identity (the licence is issued to it): the MAC's twelve hex digits.
        /// </summary>
        public string GetDeviceID()
        {
            return BitConverter.ToString(GetMacBytes()).Replace("-", string.Empty);
        }

        /// <summary>
        /// The number of data files the device holds for upload.
        /// </summary>
        public long GetPacketCnt()
        {
            string dataPath = Dashboard.GetDataPath();
            long count = 0;
            if (!Directory.Exists(dataPath))
                return count;
            foreach (string file in Directory.GetFiles(dataPath))
            {
                if (new DCDataFileDevice(file).Valid())
                    count++;
            }
            return count;
        }

        private static byte[] GetMacBytes()
        {
            byte[] found = null;
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
                if (mac.Length != 6)
                    continue;
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    return mac;
                if (found == null)
                    found = mac;
            }
            if (found == null)
                throw new InvalidOperationException("No network adapter");
            return found;
        }
    }
}
