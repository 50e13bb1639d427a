/*
 * Reads the device serial number from the buffer returned by a KernelIoControl call into coredll.
 * The model in Dashboard.Device picks the layout: DT50 takes one byte from every 4, P360 and P380
 * take every byte, and any other model gets an empty string. Zero bytes are skipped. Any
 * exception, including running past either array, also yields an empty string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace VALBERIO.Dashboard
{
    public class SerialNumber
    {
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(int dwIoControlCode,
            byte[] lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize,
            ref int lpBytesReturned);


        public SerialNumber()
        {
        }

        public static string Get()
        {
            switch (Dashboard.Device)
            {
                case DeviceType.DT50:
                    return GetDeviceSerial(true);
                case DeviceType.P360:
                case DeviceType.P380:
                    return GetDeviceSerial(false);
                default:
                    return string.Empty;
            }
        }

        private static string GetDeviceSerial(bool longSerial)
        {
            string serialNumber = String.Empty;
            try
            {
                uint FILE_DEVICE_HAL = 0x00000101;
                uint METHOD_BUFFERED = 0;
                uint FILE_ANY_ACCESS = 0;
                // GetControlCode(0x101, 21, 0, 0) = (0x101 << 16) | (21 << 2) = 0x01010000 | 0x54
                // = 0x01010054.
                int ioctlGetDeviceId = (int)GetControlCode(FILE_DEVICE_HAL, 21, METHOD_BUFFERED, FILE_ANY_ACCESS);
                byte[] devIdBytes = new byte[256];
                int bytesReturned = 0;
                byte[] serBytes;
                if (KernelIoControl(ioctlGetDeviceId, null, 0, devIdBytes, devIdBytes.Length, ref bytesReturned))
                {
                    // Byte 12 of the returned buffer gives the start of the serial region and byte
                    // 16 its length, each read as a single byte.
                    int offset = 12;
                    int size = offset + 4;
                    int devSerialOffset = devIdBytes[offset];
                    int deviceSerialLength = devIdBytes[size];
                    // Room for 16 bytes: once 16 bytes are kept, the write that follows goes past
                    // the end, the catch swallows the exception and the result is an empty string.
                    serBytes = new byte[16];
                    int index = 0;
                    if (longSerial)
                    {
                        StringBuilder sb = new StringBuilder();
                        index = 0;
                        // Steps by 4. Example: offset 40 and length 32 read bytes 40, 44, …, 68,
                        // which is 8 bytes before zero bytes are dropped.
                        for (int i = devSerialOffset; i < devSerialOffset + deviceSerialLength; i = 4 + i)
                        {
                            char c = (char)devIdBytes[i];
                            if (!c.Equals('\x0'))
                            {
                                sb.Append(c);
                                serBytes[index++] = devIdBytes[i];
                            }
                        }
                        serBytes[index] = 0;
                        serialNumber = System.Text.Encoding.ASCII.GetString(serBytes, 0, index);
                    }
                    else
                    {
                        // Reads every byte of the region and keeps only the non-zero ones.
                        for (int i = devSerialOffset; i < devSerialOffset + deviceSerialLength; ++i)
                        {
                            if (devIdBytes[i] != 0)
                                serBytes[index++] = devIdBytes[i];
                        }
                        serBytes[index] = 0;
                        serialNumber = System.Text.Encoding.ASCII.GetString(serBytes, 0, index);
                    }
                }
            }
            catch { }
            return serialNumber;
        }

        private static uint GetControlCode(uint deviceType, uint function, uint method, uint access)
        {
            // Packs the fields as device type in bits 16 and up, access in bits 14–15, function in
            // bits 2–13 and method in bits 0–1.
            return ((deviceType << 16) | (access << 14) | (function << 2) | method);
        }
    }
}
