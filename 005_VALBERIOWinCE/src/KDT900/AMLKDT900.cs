/*
 * Supports the KDT900 device. Device toggles keyboard wedge mode through two scanner registry
 * entries and starts the wedge program when enabling it. The scanner class picks a scan engine
 * once in its constructor and forwards every scanner call to it. On an IPSC9 device the non-serial
 * engine is used, and enabling wedge only writes the registry. Callers run Init, then Start and
 * Stop, and finally Dispose.
 */
using System;

using Microsoft.Win32;
using io = System.IO;
using diags = System.Diagnostics;

namespace VALBERIO.WinCE.KDT900 {
    /// <summary>
    /// KDT900 設備管理器
    /// </summary>
    public static class Device {
        /// <summary>
        /// 啟用或禁用鍵盤模式
        /// </summary>
        public static bool KeyboardWedgeEnabled {
            get { return (1 == (int)VALBERIODevice.GetDeviceValue(RegistryValues.Postamble)); }
            set {
                // Both entries get the same 0 or 1 in one write, so wedge output and
                // iTrig_Enable_Status change together.
                int val = (value) ? 1 : 0;
                String[] items = { RegistryValues.Postamble, "iTrig_Enable_Status" };
                int[] values = { val, val };
                VALBERIODevice.SetDeviceValues(items, values);
                if(value == true && !DevicePlatform.IsDeviceIPSC9()) {
                    // A null from Process.Start is treated as failure and raised as an exception;
                    // disabling never touches the process.
                    if(diags.Process.Start(ProcessFiles.wedge, ProcessFiles.wedgeArgs) == null) {
                        throw new Exception("開啟條碼輸入法失敗。");
                    }
                }
            }
        }
        /// <summary>
        /// 發出語音
        /// </summary>
        public static void Beep() {
            CESound.PlaySound(@"\Temp\MailVoice2.wav");
        }
    }
    /// <summary>
    /// 條碼掃描器實現類
    /// </summary>
    public class KDT900BarcodeScanner : IDisposable, IBarcodeScanner {
        /// <summary>
        /// Typed as the shared base so that either engine chosen in newBarcodeScanner can be held
        /// and disposed.
        /// </summary>
        DisposableControlBase bs;
        bool disposed = false;
        #region Constructors·
        /// <summary>
        /// 初始化 KDT900BarcodeScanner 實例
        /// </summary>
        public KDT900BarcodeScanner() {
            this.newBarcodeScanner(false, 0);
        }
        /// <summary>
        /// 初始化 KDT900BarcodeScanner 實例
        /// </summary>
        /// <param name="synchronous">掃描方式是否爲同步</param>
        public KDT900BarcodeScanner(bool synchronous) {
            this.newBarcodeScanner(synchronous, 0);
        }
        /// <summary>
        /// 初始化 KDT900BarcodeScanner 實例
        /// </summary>
        /// <param name="synchronous">掃描方式是否爲同步</param>
        /// <param name="readBufferSize">掃瞄緩衝區大小</param>
        public KDT900BarcodeScanner(bool synchronous, int readBufferSize) {
            this.newBarcodeScanner(synchronous, readBufferSize);
        }

        private void newBarcodeScanner(bool synchronous, int readBufferSize) {
            if(!DevicePlatform.IsDeviceIPSC9()) {
                // Uses the serial engine on the SCANNER_PORT name at 9600 baud. The parameterless
                // and single-argument constructors pass a readBufferSize of 0.
                this.bs = new SerialScanEngine(synchronous, readBufferSize, "SCANNER_PORT", 9600);
            } else {
                this.bs = new NonSerialScanEngine(synchronous, readBufferSize);
            }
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
        /// 初始化操作
        /// </summary>
        public void Init() {
            // Unlike the KDT3 scanner, Init and Dispose here leave wedge mode as it is.
            bs.Open();
        }
        /// <summary>
        /// 釋放資源
        /// </summary>
        public void Dispose() {
            // The disposed flag makes repeat calls return without disposing the engine twice.
            if(disposed)
                return;
            bs.Dispose();
            GC.SuppressFinalize(this);
            disposed = true;
        }
        /// <summary>
        /// 開始運行
        /// </summary>
        public void Start() {
            bs.StartListening();
        }
        /// <summary>
        /// 停止運行
        /// </summary>
        public void Stop() {
            bs.StopListening();
        }
        /// <summary>
        /// 重置掃描
        /// </summary>
        public void ResetScanned() {
            bs.EnableNotify();
        }
        /// <summary>
        /// 默認正確掃描後的操作
        /// </summary>
        public void DefaultGoodScanAction() {
            // Plays the wav through Device.Beep; the bad-scan action does nothing.
            Device.Beep();
        }
        /// <summary>
        /// 默認錯誤掃描后的操作
        /// </summary>
        public void DefaultBadScanAction() {
            return;
        }
        #endregion
    }
}
