// Stand-ins for the device services of the handhelds (VALBERIO.WinCE): the host has no COM driver to
// reset, no power-manager event and no keyboard-wedge program of its own (ProcessFiles.wedge names a
// program found on the PATH of the run: stubs/bin/wedge).
using System;

namespace VALBERIO.WinCE
{
    public static class DeviceRecovery
    {
        public static void SetKeyboardWedge(bool enable)
        {
            VALBERIODevice.SetWedgeFlag(enable);
        }

        public static void ResetSerialPort()
        {
        }
    }

    public static class ServiceControl
    {
        public static IntPtr OpenEvent(int desiredAccess, bool inheritHandle, string name)
        {
            return IntPtr.Zero;
        }

        public static bool SetEvent(IntPtr handle)
        {
            return false;
        }
    }

    public static class ProcessFiles
    {
        public static string wedge = "wedge";
        public static string wedgeArgs = "";
    }
}
