using System;
using System.Threading;

using Microsoft.Win32;
using io = System.IO;
using diags = System.Diagnostics;

namespace VALBERIO.WinCE.LDX10 {
    /// <summary>
    /// LDX10 設備操作類
    /// </summary>
    public class Device {
        /// <summary>
        /// 設置和獲取 Wedge 模式是否啟用
        /// </summary>
        public static bool KeyboardWedgeEnabled {
            // Throws if Postamble is missing. Unlike KDT3 and KDT900, the setter starts no wedge
            // program.
            get { return (1 == (int)VALBERIODevice.GetDeviceValue(RegistryValues.Postamble)); }
            set {
                String[] items = { RegistryValues.Postamble };
                int[] values = { value ? 1 : 0 };
                VALBERIODevice.SetDeviceValues(items, values);
            }
        }

        /// <summary>
        /// 按指定的持续时间和顏色，使整個屏幕產生特定的顏色。
        /// </summary>
        /// <param name="color">顏色枚舉</param>
        /// <param name="msDuration">持续时间</param>
        public static void TintScreen(TintColor color, int msDuration) {
            // This overload queues the command with a duration. The one-argument overload sends it
            // at once with no duration.
            DeviceWriter.QueueCommandAsync((byte)color, msDuration);
        }
        /// <summary>
        /// 按默认持续时间和顏色使整個屏幕產生特定的顏色。
        /// </summary>
        /// <param name="color">顏色枚舉</param>
        public static void TintScreen(TintColor color) {
            DeviceWriter.SendCommand((byte)color);
        }
        /// <summary>
        /// 產生內置音效
        /// </summary>
        /// <param name="sound">音效枚舉</param>
        public static void PlaySound(Sound sound) {
            DeviceWriter.SendFlagByte((byte)sound);
        }
    }
    /// <summary>
    /// LDX10 BarcodeScanner 實現。
    /// </summary>
    public class LDX10BarcodeScanner : IDisposable, IBarcodeScanner {
        SerialScanEngine bs;
        bool disposed = false;
        #region Constructors
        /// <summary>
        /// 初始化 LDX10BarcodeScanner 類實例
        /// </summary>
        public LDX10BarcodeScanner() {
            // Fixed to COM1: at 9600 baud in every constructor.
            this.bs = new SerialScanEngine(false, 0, @"COM1:", 9600);
        }
        /// <summary>
        /// 初始化 LDX10BarcodeScanner 類實例
        /// </summary>
        /// <param name="synchronous">指定掃描器是否爲同步掃描方式</param>
        public LDX10BarcodeScanner(bool synchronous) {
            this.bs = new SerialScanEngine(synchronous, 0, @"COM1:", 9600);
        }
        /// <summary>
        /// 初始化 LDX10BarcodeScanner 類實例
        /// </summary>
        /// <param name="synchronous">指定掃描器是否爲同步掃描方式</param>
        /// <param name="readBufferSize">掃描緩衝區大小</param>
        public LDX10BarcodeScanner(bool synchronous, int readBufferSize) {
            this.bs = new SerialScanEngine(synchronous, readBufferSize, @"COM1:", 9600);
        }
        #endregion

        #region IBarcodeScanner
        public event ScannedEventHandler Scanned {
            add { bs.Scanned += value; }
            remove { bs.Scanned -= value; }
        }
        /// <summary>
        /// 清除掃描事件訂閱項目
        /// </summary>
        public void ClearScannedEvents() {
            bs.ClearScannedEvents();
        }
        /// <summary>
        /// 是否正在運行。當實例初始化並運行後返回 <b>真</b> 否則返回 <b>假</b>。
        /// </summary>
        public bool IsRunning() {
            return bs.IsRunning();
        }
        #endregion

        #region IBarcodeScanner Methods
        /// <summary>
        /// 初始化掃描器
        /// </summary>
        public void Init() {
            // One retry after ResetSerialPort. A second failure propagates to the caller.
            try {
                bs.Open();
            } catch {
                DeviceRecovery.ResetSerialPort();
                bs.Open();
            }
        }
        /// <summary>
        /// 釋放資源
        /// </summary>
        public void Dispose() {
            if(disposed)
                return;
            bs.Dispose();
            GC.SuppressFinalize(this);
            disposed = true;
        }
        /// <summary>
        /// 開始掃描器
        /// </summary>
        public void Start() {
            bs.StartListening();
        }
        /// <summary>
        /// 停止掃描器
        /// </summary>
        public void Stop() {
            bs.StopListening();
        }
        /// <summary>
        /// 重置掃描，掃描結果保留
        /// </summary>
        public void ResetScanned() {
            bs.EnableNotify();
        }
        /// <summary>
        /// Static, so all instances share one delegate. Two racing first calls only create a second
        /// one.
        /// </summary>
        private static WaitCallback defaultGoodScanCallback = null;
        /// <summary>
        /// 触发當掃描結果正確時的默認操作。
        /// 非遲後操作。
        /// </summary>
        public void DefaultGoodScanAction() {
            if(defaultGoodScanCallback == null)
                defaultGoodScanCallback = new WaitCallback(ShowGoodScan);
            // Queued so the 100 ms sleep in ShowGoodScan runs on a pool thread, not on the caller's
            // thread.
            ThreadPool.QueueUserWorkItem(defaultGoodScanCallback);
        }
        private static WaitCallback defaultBadScanCallback = null;
        /// <summary>
        /// 触发當掃描結果不正確時的默認操作。
        /// 非遲後操作。
        /// </summary>
        public void DefaultBadScanAction() {
            if(defaultBadScanCallback == null)
                defaultBadScanCallback = new WaitCallback(ShowBadScan);
            ThreadPool.QueueUserWorkItem(defaultBadScanCallback);
        }
        /// <summary>
        /// Green tint and the good sound, held 100 ms, then the tint is cleared. Overlapping queued
        /// calls can clear each other's tint early.
        /// </summary>
        private static void ShowGoodScan(Object state) {
            Device.TintScreen(TintColor.Green);
            Device.PlaySound(Sound.Good);
            Thread.Sleep(100);
            Device.TintScreen(TintColor.None);
        }
        /// <summary>
        /// Same sequence as ShowGoodScan with red and the bad sound. DefaultAlertAction in VALBERIODevice
        /// adds five beeps on top of this.
        /// </summary>
        private static void ShowBadScan(Object state) {
            Device.TintScreen(TintColor.Red);
            Device.PlaySound(Sound.Bad);
            Thread.Sleep(100);
            Device.TintScreen(TintColor.None);
        }
        #endregion
        }
    }
