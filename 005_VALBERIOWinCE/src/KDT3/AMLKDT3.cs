using System;

using Microsoft.Win32;
using diags = System.Diagnostics;

namespace VALBERIO.WinCE.KDT3 {
    #region 7225 Core
    public static class Device {
        /// <summary>
        /// 啟用或禁用鍵盤模式
        /// </summary>
        public static bool KeyboardWedgeEnabled {
            // Throws if Postamble is missing, since a null cannot be cast to int.
            get { return (1 == (int)VALBERIODevice.GetDeviceValue(RegistryValues.Postamble)); }
            set {
                String[] items = { RegistryValues.Postamble };
                int[] values = { value ? 1 : 0 };
                VALBERIODevice.SetDeviceValues(items, values);
                // Turning the wedge on also starts the wedge program. A null from Process.Start
                // throws after Postamble was already written.
                if (value == true) {
                    if (diags.Process.Start(ProcessFiles.wedge, ProcessFiles.wedgeArgs) == null) {
                        throw new Exception("開啟條碼輸入法失敗。");
                    }
                }
            }
        }
    }

    /// <summary>
    /// KDT3 條碼掃描器實現類
    /// </summary>
    public class KDT3BarcodeScanner : IDisposable, IBarcodeScanner {
        StandardSerialPort bs;
        bool disposed = false;
        #region 構造函數
        public KDT3BarcodeScanner() {
            this.bs = new StandardSerialPort(false, 0);
        }

        public KDT3BarcodeScanner(bool synchronous) {
            this.bs = new StandardSerialPort(synchronous, 0);
        }

        public KDT3BarcodeScanner(bool synchronous, int readBufferSize) {
            this.bs = new StandardSerialPort(synchronous, readBufferSize);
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

        /// <summary>
        /// 析構函數
        /// </summary>
        ~KDT3BarcodeScanner() {
            // Runs even when Init was never called. It restores wedge mode, which may start the
            // wedge program on the finalizer thread; a failed start is dropped, as a throw here
            // would end the process.
            try {
                Device.KeyboardWedgeEnabled = true;
            } catch { }
        }

        #region IBarcodeScanner Methods
        /// <summary>
        /// 初始化操作
        /// </summary>
        public void Init() {
            // Wedge mode is switched off before the port opens. Dispose and the finalizer switch
            // it back on.
            Device.KeyboardWedgeEnabled = false;
            bs.Open();
        }

        /// <summary>
        /// 釋放資源
        /// </summary>
        public void Dispose() {
            if (disposed)
                return;
            // The port is disposed before wedge mode is restored.
            bs.Dispose();
            Device.KeyboardWedgeEnabled = true;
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
        /// 默認正確掃瞄後鬧鈴
        /// </summary>
        public void DefaultGoodScanAction() {
            CESound.PlaySound(@"\Temp\MailVoice2.wav");
        }

        /// <summary>
        /// 默認錯誤掃瞄動作
        /// </summary>
        public void DefaultBadScanAction() {
            // This model has no bad-scan action.
            return;
        }
        #endregion
    }
        #endregion

}
