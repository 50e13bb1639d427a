// Stand-in for the device detection of Windows CE (DevicePlatform): the handheld model comes from the
// setting VALBERIO_DEVICE (environment variable), e.g. VALBERIO_DEVICE=Intermec_LDX10; a missing or
// unknown name is DeviceModel.Unknown (no scanner). VALBERIO_DEVICE_IPSC9=1 marks a KDT900 as IPSC9.
// As on the device, the scanner driver's registry key (RegistryValues.ScannerBase) exists.
using System;
using Microsoft.Win32;

namespace VALBERIO.WinCE
{
    public static class DevicePlatform
    {
        static DevicePlatform()
        {
            try
            {
                Registry.LocalMachine.CreateSubKey(RegistryValues.ScannerBase).Close();
            }
            catch
            {
                // A registry that cannot be written leaves the device settings unwritten.
            }
        }

        public static DeviceModel GetModel()
        {
            string name = Environment.GetEnvironmentVariable("VALBERIO_DEVICE");
            if (!String.IsNullOrEmpty(name))
            {
                foreach (DeviceModel m in Enum.GetValues(typeof(DeviceModel)))
                {
                    if (String.Compare(m.ToString(), name.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                        return m;
                }
            }
            return DeviceModel.Unknown;
        }

        public static bool IsDeviceIPSC9()
        {
            return GetModel() == DeviceModel.Intermec_KDT900
                && Environment.GetEnvironmentVariable("VALBERIO_DEVICE_IPSC9") == "1";
        }

        /// <summary>
        /// On the device this refuses an unsupported platform; the host running the stand-ins is
        /// always supported.
        /// </summary>
        public static void EnsureSupported(bool throwIfNot)
        {
        }
    }
}
