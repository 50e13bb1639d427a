/*
 * Wraps coredll.dll on Windows CE with a named mutex that reports whether the name was already
 * taken, and with raw file and device handles that use control-code packing. It also covers
 * battery status, the battery suspend timeout, and sound playback, volume and the alert registry
 * entry. Each class calls DevicePlatform.EnsureSupported(true) from its constructor before first
 * use. CEPower keeps one shared BatteryStatus that UpdateBatteryStatus fills and that its
 * properties read.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime;
using Microsoft.Win32;
using io = System.IO;

namespace VALBERIO.WinCE {
    /// <summary>
    /// Call Create once after construction. Dispose or the finalizer releases and closes the handle
    /// only when this instance created the mutex.
    /// </summary>
    public class CEMutex : IDisposable {

        private IntPtr m_mutex = IntPtr.Zero;
        public CEMutex() {
            DevicePlatform.EnsureSupported(true);
        }

        ~CEMutex() {
            Release();
        }

        public bool Create(String app) {
            if (disposed)
                throw new ObjectDisposedException("類對象已處置，無法繼續操作。");
            // Asks for initial ownership, so the handle kept here is already owned and Release can
            // call ReleaseMutex on it.
            m_mutex = CreateMutex(IntPtr.Zero, true, app);
            if (m_mutex == IntPtr.Zero) // 創建不成功
                throw new ApplicationException("創建 Mutex 對象不成功。錯誤號：" + Marshal.GetLastWin32Error().ToString("x"));
            // 183 is the Win32 already-exists code, and CreateMutex still returns a handle to the
            // existing mutex in that case. That handle is closed, so this instance holds nothing
            // and Create returns false.
            if (Marshal.GetLastWin32Error() == 183) { // 軟件以運行
                CoreDLL.CloseHandle(m_mutex);
                m_mutex = IntPtr.Zero;
            }
            return (m_mutex != IntPtr.Zero);
        }

        bool disposed = false;

        /// <summary>
        /// Releasing first and then suppressing finalization keeps the finalizer from releasing
        /// again. Once disposed is set, a second Dispose does nothing and Create throws.
        /// </summary>
        public void Dispose() {
            if (disposed)
                return;
            Release();
            GC.SuppressFinalize(this);
            disposed = true;
        }

        /// <summary>
        /// 釋放 Mutex 對象
        /// </summary>
        private void Release() {
            if (m_mutex != IntPtr.Zero) {
                ReleaseMutex(m_mutex);
                CoreDLL.CloseHandle(m_mutex);
                m_mutex = IntPtr.Zero;
            }
        }

        [DllImport("coredll.dll", SetLastError = true)]
        static extern IntPtr CreateMutex(
            IntPtr lpMutexAttributes,
            bool bInitialOwner,
            string lpName);
        [DllImport("coredll.dll", SetLastError = true)]
        static extern bool ReleaseMutex(IntPtr hMutex);
    }

    public static class CoreDLL {
        public const int INVALID_HANDLE_VALUE = -1;
        public const int OPEN_EXISTING = 3;
        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so unchecked reinterprets it as int.MinValue; OR-ing it
        /// with GENERIC_WRITE gives the usual read-write access mask.
        /// </summary>
        public const int GENERIC_READ = unchecked((int)0x80000000);
        public const int GENERIC_WRITE = 0x40000000;

        [DllImport("coredll.dll")]
        public static extern int CreateFile(string lpFileName, int dwDesiredAccess, int dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);
        [DllImport("coredll.dll")]
        public static extern bool ReadFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, int lpOverlapped);
        [DllImport("coredll.dll")]
        public static extern bool WriteFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, int lpOverlapped);
        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(int hObject);
        [DllImport("coredll.dll", EntryPoint = "CloseHandle")]
        internal static extern bool CloseHandle(IntPtr hObject);
        [DllImport("coredll.dll")]
        internal static extern int DeviceIoControl(int hDevice, uint dwIoControlCode, byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, int lpBytesReturned, IntPtr lpOverlapped);
        [DllImport("CoreDll.dll")]
        internal static extern IntPtr ActivateDeviceEx(string pszDevKey, IntPtr pRegEnts, uint cRegEnts, IntPtr pdwDeviceContext);

        static CoreDLL() {
            DevicePlatform.EnsureSupported(true);
        }

        /// <summary>
        /// Packs the fields in the standard device control-code layout: type from bit 16 up, access
        /// in bits 14-15, function in bits 2-13 and method in bits 0-1. For type 0x22, function 1,
        /// method 0 and access 0 the result is 0x220004.
        /// </summary>
        internal static uint BuildControlCode(uint DeviceType, uint Function, uint Method, uint Access) {
            return (((DeviceType) << 16) | ((Access) << 14) | ((Function) << 2) | (Method));
        }

    }
    /// <summary>
    /// 提供對設備的 電/備用也/正常模式 實現支持
    /// </summary>
    public static class CEPower {
        /// <summary>
        /// A class, not a struct, so it is passed by reference and the native call fills this
        /// shared instance. Field order and sizes must match the native layout, and the reserved
        /// bytes keep each uint on a four-byte boundary.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private sealed class BatteryStatus {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte ReservedByte1;
            public uint BatteryLifeTime;
            public uint BatteryFullLifeTime;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte ReservedByte2;
            public byte ReservedByte3;
            public uint BackupBatteryLifeTime;
            public uint BackupBatteryFullLifeTime;
        }

        [DllImport("coredll")]
        static extern uint GetSystemPowerStatusEx(BatteryStatus powerStatusEx, bool updateBatteryLifeTime);

        static BatteryStatus state;
        static CEPower() {
            // Until the first successful update all fields are zero, so ACPowerOn is false,
            // BatteryLifePercent is 0 and CriticalBattery is false.
            state = new BatteryStatus();
            DevicePlatform.EnsureSupported(true);
        }

        /// <summary>
        /// 更新電源狀態
        /// </summary>
        public static bool UpdateBatteryStatus() {
            // Only a native return of exactly 1 counts as success.
            if (GetSystemPowerStatusEx(state, false) != 1)
                return false;
            return true;
        }
        /// <summary>
        /// 示示設備電源是否處於開啟狀態
        /// </summary>
        public static bool ACPowerOn { get { return (state.ACLineStatus != 1) ? false : true; } }
        /// <summary>
        /// 電池電量。單位：%
        /// </summary>
        public static int BatteryLifePercent { get { return (state.BatteryLifePercent == 0xff) ? -1 : state.BatteryLifePercent; } }
        /// <summary>
        /// 如果電池耗盡则返回真，否则假
        /// </summary>
        public static bool CriticalBattery { get { return (state.BatteryFlag == 4); } }

        /// <summary>
        /// Whether the power key is blocked. Stand-in: there is no CE power-key driver on this host,
        /// the value only lasts while the program runs.
        /// </summary>
        public static bool IsPowerKeyBlocked { get; set; }

        /// <summary>
        /// Writes the timeout in seconds as a DWORD under Drivers\BuiltIn\Power, creating the key
        /// if it is missing, then opens and sets the named event Drivers\Power. Returns true only
        /// when that event was opened and set, so the registry value may be written while the
        /// result is false. Exceptions are swallowed and both handles are closed afterwards.
        /// </summary>
        public static bool SetBatterySuspendTimout(int seconds) {
            bool ret = false;
            RegistryKey rk = null;
            IntPtr powerEvent = IntPtr.Zero;
            try {
                rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Drivers\BuiltIn\Power");
                if (rk != null) {
                    rk.SetValue("BatterySuspendTimeout", seconds, RegistryValueKind.DWord);
                    powerEvent = ServiceControl.OpenEvent(0x1F0003, false, @"Drivers\Power");
                    if (powerEvent != IntPtr.Zero) {
                        ret = ServiceControl.SetEvent(powerEvent);
                    }
                }
            }
            catch { }
            if (rk != null)
                rk.Close();
            if (powerEvent != IntPtr.Zero)
                CoreDLL.CloseHandle(powerEvent);
            return ret;
        }
    }
    /// <summary>
    /// 音效播放類
    /// </summary>
    public static class CESound {
         [DllImport("coredll.dll", EntryPoint = "PlaySound")]
        static extern Int32 PlaySound(String pszSoundName, Int32 hModule, Int32 dwFlags);

        [DllImport("coredll.dll", SetLastError = true)]
        static extern bool PlaySound([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int hModule, int dwFlags);

        [DllImport("coredll.dll")]
        static extern int waveOutSetVolume(IntPtr hmdo, int dwVolume);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern void AudioUpdateFromRegistry();

        static CESound() {
            DevicePlatform.EnsureSupported(true);
        }

        public static void PlaySound(String filename) {
            PlaySound(filename, 0, 0x00020001);
        }
        public static void PlaySound(byte[] buffer) {
            // SND_NODEFAULT | SND_MEMORY plays from the buffer with no fallback sound. Not SND_ASYNC:
            // the buffer is pinned only during the call, so the call returns when the sound ends.
            PlaySound(buffer, 0, (0x00000002 | 0x00000004));
        }
        /// <summary>
        /// 設置播放音量。
        /// </summary>
        public static void SetVolume(VolumeLevel level) {
            // The level's enum value is passed as the volume word, with a zero device handle.
            waveOutSetVolume(IntPtr.Zero, (int)level);
        }

        /// <summary>
        /// 清除音效註冊表中第四項提示音。
        /// </summary>
        internal static void ClearAudioRegistryEntry() {
            RegistryKey prk = null;
            try {
                prk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(
                    @"Drivers\BuiltIn\UnifiedAudio");
                if (prk != null) {
                    // Alert is read as a multi-string array. When the value is missing the cast
                    // yields null and the Length check throws into the empty catch, so the
                    // registry stays unchanged.
                    String[] files = (String[])prk.GetValue("Alert");
                    // Only a fourth entry that is not already empty is blanked, so the write and
                    // the driver reload happen only on a real change.
                    if (files.Length > 3 && files[3] != String.Empty) {
                        files[3] = String.Empty;
                        prk.SetValue("Alert", files, RegistryValueKind.MultiString);
                        CESound.AudioUpdateFromRegistry();
                    }
                }
            }
            catch {
            }
            if (prk != null)
                prk.Close();
        }
    }
}
