using System;
using System.Threading;

namespace VALBERIO.WinCE.Phoenix {
    /// <summary>
    /// Phoenix BarcodeScanner 實現: the PSC scanner driver (as the KDT900 on IPSC9), with the
    /// tint and sound feedback of Device.
    /// </summary>
    public class PhoenixBarcodeScanner : IDisposable, IBarcodeScanner {
        NonSerialScanEngine bs;
        bool disposed = false;

        public PhoenixBarcodeScanner(bool synchronous, int readBufferSize) {
            // The synchronous flag is passed on as the engine's hasForm argument.
            this.bs = new NonSerialScanEngine(synchronous, readBufferSize);
        }

        /// <summary>
        /// 鍵盤楔入功能是否啟用
        /// </summary>
        public static bool KeyboardWedgeEnabled {
            // Only the value 1 counts as enabled.
            get { return (1 == (int)VALBERIODevice.GetDeviceValue(RegistryValues.Postamble)); }
        }

        #region IBarcodeScanner
        public event ScannedEventHandler Scanned {
            add { bs.Scanned += value; }
            remove { bs.Scanned -= value; }
        }
        public void ClearScannedEvents() {
            bs.ClearScannedEvents();
        }
        public bool IsRunning() {
            return bs.IsRunning();
        }
        #endregion

        #region IBarcodeScanner Methods
        public void Init() {
            bs.Open();
        }
        public void Dispose() {
            // A second Dispose does nothing.
            if(disposed)
                return;
            bs.Dispose();
            GC.SuppressFinalize(this);
            disposed = true;
        }
        public void Start() {
            bs.StartListening();
        }
        public void Stop() {
            bs.StopListening();
        }
        public void ResetScanned() {
            // Re-arms the engine so the next barcode is delivered.
            bs.EnableNotify();
        }
        public void DefaultGoodScanAction() {
            // Run on the thread pool so the caller returns without waiting out the 100 ms flash.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ShowGoodScan));
        }
        public void DefaultBadScanAction() {
            ThreadPool.QueueUserWorkItem(new WaitCallback(ShowBadScan));
        }
        private static void ShowGoodScan(Object state) {
            Device.TintScreen(TintColor.Green);
            Device.PlaySound(Sound.Good);
            // The tint stays 100 ms and then clears; the sound is started before the wait.
            Thread.Sleep(100);
            Device.TintScreen(TintColor.None);
        }
        private static void ShowBadScan(Object state) {
            Device.TintScreen(TintColor.Red);
            Device.PlaySound(Sound.Bad);
            Thread.Sleep(100);
            Device.TintScreen(TintColor.None);
        }
        #endregion
    }
}
