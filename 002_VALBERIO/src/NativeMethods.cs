/*
 * P/Invoke declarations for the Windows CE libraries coredll.dll and mmtimer.dll. They cover
 * keyboard input, registry backup and restore, system and memory information, processes, module
 * loading, high-resolution timing and time conversion. Two helpers also test whether a DLL, or one
 * of its exports, can be loaded. Declarations marked SetLastError let callers read
 * Marshal.GetLastWin32Error after a failure; for GlobalMemoryStatus, SHGetSpecialFolderPath and
 * FormatMessageW the last error is not meaningful.
 */
using System;
using System.Text;
using VALBERIO.Common;
using System.Runtime.InteropServices;
using FILE_TIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using System.Runtime.InteropServices.ComTypes;
using VALBERIO.Dashboard;

internal static partial class NativeMethods
{
    #region Registry
    /// <summary>
    /// Each call synthesises one key press or one key release; a full keystroke needs a down call
    /// followed by an up call with the key-up flag.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "keybd_event", SetLastError = true)]
    internal static extern void KeybdEvent(byte vk, byte scan, int flags, int extraInfo);

    [DllImport("coredll.dll", EntryPoint = "PostKeybdMessage", SetLastError = true)]
    internal static extern bool PostKeybdMessage(IntPtr hwnd, uint vKey, KeyStateFlags flags, uint count, KeyStateFlags[] state, uint[] pPostScanCodes);

    [DllImport("coredll.dll", EntryPoint = "RegCopyFile", SetLastError = true)]
    internal static extern bool RegCopyFile(string backupFileName);

    [DllImport("coredll.dll", EntryPoint = "RegRestoreFile", SetLastError = true)]
    internal static extern bool RegRestoreFile(string backupFileName);

    /// <summary>
    /// Returns a Win32 error code, zero on success, rather than a bool like RegCopyFile and
    /// RegRestoreFile; hKey is passed as a 32-bit value.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "RegSaveKey", SetLastError = true)]
    internal static extern int RegSaveKey(UInt32 hKey, string saveFileName, IntPtr pSA);

    [DllImport("coredll.dll", EntryPoint = "RegReplaceKey", SetLastError = true)]
    internal static extern bool RegReplaceKey(UInt32 hKey, IntPtr pSubKey, string backupFileName, IntPtr Security);

    /// <summary>
    /// lpHKey receives the opened key, which must later be passed to RegCloseKey; dispos reports
    /// whether the key was created or already existed.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "RegCreateKeyEx", SetLastError = true)]
    internal static extern int RegCreateKeyEx(UInt32 hKey, string lpSubKey, int reserved, string lpClass,
        int options, int samDesired, IntPtr lpSecurityAttributes,
        ref UInt32 lpHKey, ref RegKeyDisposition dispos);

    [DllImport("coredll.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
    internal static extern int RegCloseKey(UInt32 hKey);
    #endregion

    #region 其他dll

    [DllImport("coredll.dll", EntryPoint = "GetSystemInfo", SetLastError = true)]
    internal static extern void GetSystemInfo(out SystemInfo o_SI);

    /// <summary>
    /// proc is a native function pointer. If it comes from a managed delegate, that delegate must
    /// stay reachable for as long as the timer runs. The result is the timer id that TimeKillEvent
    /// takes, or zero on failure.
    /// </summary>
    [DllImport("mmtimer.dll", EntryPoint = "timeSetEvent", SetLastError = true)]
    internal static extern int TimeSetEvent(int delay, int resolution, IntPtr proc, int param, TimerEventFlags flags);
    [DllImport("mmtimer.dll", EntryPoint = "timeKillEvent", SetLastError = true)]
    internal static extern int TimeKillEvent(int timerEventHandle);

    [DllImport("coredll.dll", EntryPoint = "GlobalMemoryStatus")]
    public static extern void GlobalMemoryStatus
        (
        out MEMORYSTATUS lpBuffer
        );

    /// <summary>
    /// lpszPath needs a capacity of at least MAX_PATH (260) characters before the call.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "SHGetSpecialFolderPath", SetLastError = false)]
    internal static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, int fCreate);

    [DllImport("coredll.dll", EntryPoint = "CloseHandle", SetLastError = true)]
    public static extern int CloseHandle(IntPtr hwnd);

    /// <summary>
    /// The two overloads differ only in the signedness of the process id, and both marshal it as a
    /// 32-bit value. The returned handle must be closed with CloseHandle.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "OpenProcess", SetLastError = true)]
    public static extern IntPtr OpenProcess(uint desiredAccess, bool bInheritHandle, uint processId);
    [DllImport("coredll.dll", EntryPoint = "OpenProcess", SetLastError = true)]
    public static extern IntPtr OpenProcess(uint desiredAccess, bool bInheritHandle, int processId);

    [DllImport("coredll.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
    public static extern bool TerminateProcess(IntPtr hProcess, int exitCode);

    [DllImport("coredll.dll", EntryPoint = "GetProcAddressW", SetLastError = true)]
    public static extern IntPtr GetProcAddressW(IntPtr hModule, string procName);

    [DllImport("coredll.dll", EntryPoint = "GetModuleHandleW", SetLastError = true)]
    public static extern IntPtr GetModuleHandleW(string moduleName);

    [DllImport("coredll.dll", EntryPoint = "IsBadCodePtr", SetLastError = true)]
    public static extern Boolean IsBadCodePtr(IntPtr address);

    [DllImport("coredll.dll", EntryPoint = "LoadLibraryW", SetLastError = true)]
    internal static extern IntPtr LoadLibraryW(string fileName);

    [DllImport("coredll.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
    internal static extern int FreeLibrary(IntPtr hLibModule);

    /// <summary>
    /// Both return nonzero on success. Elapsed seconds are a counter difference divided by the
    /// frequency: 3,000,000 ticks at 1,000,000 per second is 3 seconds.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "QueryPerformanceFrequency", SetLastError = true)]
    internal static extern int QueryPerformanceFrequency(ref long PerformanceFrequency);
    [DllImport("coredll.dll", EntryPoint = "QueryPerformanceCounter", SetLastError = true)]
    internal static extern int QueryPerformanceCounter(ref long PerformanceCount);

    [DllImport("coredll.dll", EntryPoint = "FormatMessageW", CharSet = CharSet.Unicode)]
    internal static extern int FormatMessageW(FormatMessageFlags flags,
                                            int lpSource,  // no long in the compact framework
                                            int dwMessageId,
                                            int dwLanguageId,
                                            out IntPtr lpBuffer,
                                            int nSize,
                                            int[] Arguments);

    /// <summary>
    /// ret receives a SYSTEMTIME, so it must be at least 16 bytes long (eight 16-bit fields);
    /// time64 is the 64-bit FILETIME value.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime", SetLastError = true)]
    internal static extern int FileTimeToSystemTime(ref long time64, byte[] ret);
    [DllImport("coredll.dll", EntryPoint = "SystemTimeToFileTime", SetLastError = true)]
    internal static extern int SystemTimeToFileTime(byte[] s, ref long l);
    #endregion

    /// <summary>
    /// 测试DLL存在
    /// </summary>
    /// <param name="dllFileName">dll文件名</param>
    /// <returns>存在否?</returns>
    public static bool IsModuleAvailable(string dllFileName)
    {
        // Loading succeeds only if the DLL and its dependencies can be found. The module is freed
        // straight away, so the test leaves the load count as it was.
        IntPtr hDll = LoadLibraryW(dllFileName);
        if (hDll != System.IntPtr.Zero)
        {
            FreeLibrary(hDll);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 测试dll中函数存在
    /// </summary>
    /// <param name="dllFileName">dll文件名</param>
    /// <param name="funcName">函数名</param>
    /// <returns>存在否?</returns>
    public static bool HasExport(string dllFileName, string funcName)
    {
        IntPtr hDll = LoadLibraryW(dllFileName);
        if (hDll != System.IntPtr.Zero)
        {
            // The result is computed before the finally block runs, and the module is freed on
            // every path after a successful load.
            try
            {
                IntPtr func = GetProcAddressW(hDll, funcName);
                return (func != IntPtr.Zero);
            }
            finally
            {
                FreeLibrary(hDll);
            }
        }
        return false;
    }

    /// <summary>
    /// Field order and 32-bit widths follow the native MEMORYSTATUS layout; the sizes are in bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct MEMORYSTATUS
    {
        internal uint dwLength;
        public int dwMemoryLoad;
        public int dwTotalPhys;
        public int dwAvailPhys;
        public int dwTotalPageFile;
        public int dwAvailPageFile;
        public int dwTotalVirtual;
        public int dwAvailVirtual;
    }

    /// <summary>
    /// Pointer-sized fields are declared as int, so this layout matches SYSTEM_INFO only in a
    /// 32-bit process. The enum fields must keep the native widths: 16 bits for the architecture
    /// and 32 bits for the processor type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct SystemInfo
    {
        public ProcessorArchitecture wProcessorArchitecture;//cpu 类型
        internal ushort wReserved;//保留字
        public int dwPageSize;
        public int lpMinimumApplicationAddress;//最小寻址内存地址（这里也是寻址虚拟空间）
        public int lpMaximumApplicationAddress;//最大寻址内存地址（这里也是寻址虚拟空间）
        public int dwActiveProcessorMask;
        public int dwNumberOfProcessors;
        public ProcessorType dwProcessorType;
        public int dwAllocationGranularity;
        public short wProcessorLevel;
        public short wProcessorRevision;
    }
}
