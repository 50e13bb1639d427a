using System;

namespace VALBERIO.WinCE
{
    /// <summary>
    /// Scanner engine over the scanner driver (BarcodeScanner): the driver signals a named event
    /// for each barcode. It also holds the scanner's COM handle for the feedback bytes.
    /// </summary>
    internal class NonSerialScanEngine : DisposableControlBase
    {
        private BarcodeScanner m_scanner;

        /// <summary>
        /// The scanner's COM port, open between Open and Dispose; INVALID_HANDLE_VALUE otherwise.
        /// </summary>
        internal int m_comHandle = CoreDLL.INVALID_HANDLE_VALUE;

        public NonSerialScanEngine (bool hasForm, int readBufferSize)
            : base (hasForm)
        {
            // The driver hands over one barcode of at most 64 bytes, so readBufferSize is not used.
            // Raises go through this engine's hidden control.
            m_scanner = new BarcodeScanner (false);
            m_scanner.AddScanHandler (new ScannedEventHandler (OnScanned));
        }

        public void AddScanned (ScannedEventHandler handler)
        {
            Scanned += handler;
        }

        public void RemoveScanned (ScannedEventHandler handler)
        {
            Scanned -= handler;
        }

        public void PrepareEngine ()
        {
            Open ();
        }

        public override void Open ()
        {
            m_scanner.Initialize ();
            if (m_comHandle == CoreDLL.INVALID_HANDLE_VALUE) {
                m_comHandle = CoreDLL.CreateFile (@"CKM1:", CoreDLL.GENERIC_READ | CoreDLL.GENERIC_WRITE, 0, 0, CoreDLL.OPEN_EXISTING, 0, 0);
            }
        }

        public override bool IsListening ()
        {
            return m_scanner.IsListening ();
        }

        public override void StartListening ()
        {
            m_scanner.StartListening ();
        }

        public override void StopListening ()
        {
            m_scanner.StopListening ();
        }

        public override void EnableNotify ()
        {
            m_scanner.EnableNotify ();
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing) {
                m_scanner.Dispose ();
            }
            if (m_comHandle != CoreDLL.INVALID_HANDLE_VALUE) {
                CoreDLL.CloseHandle (m_comHandle);
                m_comHandle = CoreDLL.INVALID_HANDLE_VALUE;
            }
            base.Dispose (disposing);
        }
    }
}
