/*
 * Wraps a driver-based barcode reader. Static helpers keep enable and driver-loaded flags as
 * registry DWORDs and start the driver with ActivateDeviceEx. Initialize clears the enable flag
 * and creates a named manual-reset event. StartListening then runs a worker that waits on that
 * event, reads the last scan from a device file and hands the ASCII text to the registered
 * handlers, either on the worker thread or through BeginInvoke on a private Control. StopListening
 * wakes the worker and blocks until it has ended, and Dispose stops listening and sets the enable
 * flag back to 1.
 */
using System;
using System.Text;
using OpenNETCF.Threading;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace VALBERIO.WinCE
{
    internal sealed class BarcodeScanner : IDisposable
    {
        /// <summary>
        /// CreateFile access mask that combines GENERIC_READ and GENERIC_WRITE.
        /// </summary>
        private const int GenericReadWrite = unchecked((int)0xC0000000);
        /// <summary>
        /// OPEN_EXISTING, so CreateFile fails instead of creating a file when the device is absent.
        /// </summary>
        private const int OpenExisting = 3;

        /// <summary>
        /// The worker sets this as its last act, and StopListening waits on it.
        /// </summary>
        private System.Threading.ManualResetEvent m_exitEvent;
        /// <summary>
        /// Non-null only after Initialize succeeded; DisposeCore uses this to decide whether to
        /// stop the worker and restore the enable flag.
        /// </summary>
        private OpenNETCF.Threading.EventWaitHandle m_evt;
        private System.Threading.Thread m_worker;
        /// <summary>
        /// True from StartListening until StopListening, which prevents a second worker and makes a
        /// repeated stop a no-op.
        /// </summary>
        private bool m_isEnabled;
        private bool m_exit;
        /// <summary>
        /// Delivery gate: it is cleared after each delivered scan, so handlers get one scan until
        /// EnableNotify or StartListening sets it again.
        /// </summary>
        private bool m_isContinuesScan;
        /// <summary>
        /// When present, handlers run on this control's thread through BeginInvoke; when null, they
        /// run on the worker thread.
        /// </summary>
        private Control m_form;
        private bool m_isDisposed;
        private ScannedEventHandler m_onScanned;

        public BarcodeScanner (bool hasForm)
        {
            if (hasForm) {
                m_form = new Control();
            }
        }

        public static bool IsScannerEnabled() {
            object temp = VALBERIODevice.GetRegistryValue(
                StringTable.LookupString (-217965750),
                StringTable.LookupString (-217966453));
           
            // A missing value (null) counts as disabled, and any non-zero DWORD counts as enabled.
            return (temp != null && (int) temp != 0);
        }

        public static void SetScannerEnabled(bool val)
        {
            // The flag is written whether or not LoadDriver succeeds.
            if (val) {
               LoadDriver();
            }

            VALBERIODevice.SetRegistryDword(
                StringTable.LookupString (-217965750),
                StringTable.LookupString (-217966453),
                val ? 1 : 0);
        }

        /// <summary>
        /// Synchronized locks on the instance so add and remove cannot interleave; the worker
        /// copies the delegate to a local before it tests and calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddScanHandler(ScannedEventHandler handler)
        {
            m_onScanned += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveScanHandler(ScannedEventHandler handler)
        {
            m_onScanned -= handler;
        }

        /// <summary>
        /// The finalizer passes false, so only the worker and the named event are torn down; the
        /// Control and the exit event are left alone.
        /// </summary>
        ~BarcodeScanner()
        {
            DisposeCore(false);
        }

        public void Dispose()
        {
            // Calls after the first do nothing; the flag is set only after cleanup has finished.
            if (m_isDisposed) {
                return;
            }

            DisposeCore(true);
            GC.SuppressFinalize(this);
            m_isDisposed = true;
        }

        public void DisposeCore(bool disposing)
        {
            if (m_evt != null) {
                // The worker is stopped before Close so that it is not left waiting on a closed
                // handle; the enable flag that Initialize cleared is then set back to 1.
                StopListening();
                m_evt.Close();
                m_evt = null;
                SetScannerEnabled(true);
            }

            if (disposing) {
                if (m_exitEvent != null) {
                    m_exitEvent.Close();
                    m_exitEvent = null;
                }

                if (m_form != null) {
                    m_form.Dispose();
                    m_form = null;
                }
            }
        }

        public void Initialize ()
        {
            // Calling it again after success does nothing.
            if (m_evt != null) {
                return;
            }

            SetScannerEnabled (false);

            // A driver that cannot be loaded ends in the exception below, and no event is created.
            if (LoadDriver()) {

                bool alreadyExists;
                m_evt = new OpenNETCF.Threading.EventWaitHandle(
                    false, 
                    OpenNETCF.Threading.EventResetMode.ManualReset, 
                    StringTable.LookupString (-217965716),
                    out alreadyExists);

                // alreadyExists means an event with this name already exists. Dispose closes the
                // new handle and restores the enable flag before the throw.
                if (m_evt == null || alreadyExists) {
                    Dispose();
                    throw new Exception(StringTable.LookupString (-217965815));
                }

                // Created only after the named event, so it exists whenever StartListening can set
                // m_isEnabled.
                m_exitEvent = new System.Threading.ManualResetEvent(
                    false);
            }
            else {
                throw new Exception(StringTable.LookupString (-217965354));
            }
        }

        public void StartListening()
        {
            // Does nothing before Initialize or while a worker is already running.
            if (m_evt != null && !m_isEnabled) {
                m_isEnabled       = true;
                m_isContinuesScan = true;

                // Signals from before listening are dropped here, not by the worker, so one sent
                // while the worker starts is not lost.
                m_evt.Reset();

                // Each start uses a new thread; the previous one has ended, because StopListening
                // waited for it.
                m_worker = new System.Threading.Thread(new System.Threading.ThreadStart(Listen));
                m_worker.Start();
            }
        }

        private void Listen()
        {
            while (!m_exit)
            {
                try {
                    // Reset after waking, so a signal sent before the wait (a scan, or StopListening
                    // after the exit check) is still seen. Wait errors are swallowed and the loop
                    // goes on.
                    m_evt.WaitOne();
                    m_evt.Reset();
                }
                catch {}

                ScannedEventHandler onScanned = m_onScanned;
                // The device is read only when a handler is attached and the gate is open;
                // otherwise the loop just waits again.
                if (onScanned != null && m_isContinuesScan) {

                    // Returns null when the device cannot be opened or gives no bytes, and then
                    // the gate stays open.
                    string barcode = GetLastScan();
                    if (barcode != null) {

                        // Checked again after the read, so a wake caused by StopListening delivers
                        // nothing.
                        if (m_exit)
                            break;

                        // Cleared before the handler runs, so the next scan is dropped until
                        // EnableNotify is called.
                        m_isContinuesScan = false;

                        if (m_form == null) {
                           onScanned(barcode);
                        }
                        else {
                           // BeginInvoke does not wait, so the worker is back at WaitOne while the
                           // handler runs on the control's thread.
                           m_form.BeginInvoke(onScanned, new object[] { barcode } );
                        }
                    }
                }
            }

            m_exitEvent.Set();
        }

        public void StopListening()
        {
            if (m_isEnabled)
            {
                // The order matters: reset the exit event, raise the flag, wake the worker, then
                // wait for its final Set.
                m_exitEvent.Reset();

                m_exit = true;

                System.Threading.Thread.Sleep(50);

                m_evt.Set();

                // The wait has no timeout, so it returns only after Listen has left its loop.
                m_exitEvent.WaitOne();

                // Clearing m_exit after the worker has ended lets a later StartListening start a
                // working loop.
                m_exit            = false;
                m_isEnabled       = false;
            }
        }

        public void EnableNotify()
        {
            // Opens the gate again, so the next signal that finds a handler attached reads and
            // delivers a scan.
            m_isContinuesScan = true;
        }

        public bool IsListening()
        {
            return m_isEnabled;
        }

        private static bool IsDriverLoaded() {
            // The same looked-up string is used both as the registry key here and as the device
            // key passed to ActivateDeviceEx.
            object temp = VALBERIODevice.GetRegistryValue(StringTable.LookupString (-217965325), 
                                       StringTable.LookupString (-217965423));
            return (temp != null && (int) temp != 0);
        }

        private static bool LoadDriver()
        {
            if (IsDriverLoaded()) {
                return true;
            }

            // The loaded flag is set before activation and reset to 0 if activation returns no
            // handle, so IsDriverLoaded reports false after a failure.
            VALBERIODevice.SetRegistryDword(
                StringTable.LookupString (-217965325), 
                StringTable.LookupString (-217965423),
                1);

            IntPtr handle = CoreDLL.ActivateDeviceEx(
                StringTable.LookupString (-217965325),
                IntPtr.Zero,
                0,
                IntPtr.Zero);

            if (handle != IntPtr.Zero) {
                // Only success matters, so the activation handle is closed right away.
                CoreDLL.CloseHandle(handle);
                System.Threading.Thread.Sleep(50);
                return true;
            }
            else {
                VALBERIODevice.SetRegistryDword(
                   StringTable.LookupString (-217965325),                 
                   StringTable.LookupString (-217965423), 
                   0);
            }
            return false;
        }

        /// <summary>
        /// Returns data from BL, handled by WinCE.
        /// </summary>
        private string GetLastScan()
        {
            int handle = CoreDLL.INVALID_HANDLE_VALUE;
            try {

                // Reads at most 64 bytes and cuts the text at the first zero byte. Example: if 10
                // bytes arrive as "12345" followed by zeros, the zero at index 5 makes read 5 and
                // the result "12345". The search starts at index 1, so a zero in the first byte
                // does not shorten the result. Failures and exceptions give null.
                handle = CoreDLL.CreateFile (// CREATE FILE
                                StringTable.LookupString (-217965433),
                                GenericReadWrite,
                                0,
                                0, OpenExisting, 
                                0, 0);

                if (handle != CoreDLL.INVALID_HANDLE_VALUE) {

                    byte[] buff = new byte[64];
                    int read = 0;
                    if (!CoreDLL.ReadFile(handle, buff, 64, ref read, 0)) {
                        read = 0;
                    }

                    CoreDLL.CloseHandle (handle);

                    if (read > 0) {
                        int i;
                        for (i = 1; i < buff.Length; i++) {
                            if (buff[i] == 0) {
                                if (read > i) {
                                    read = i;
                                }
                                break;
                            }
                        }

                        return System.Text.ASCIIEncoding.ASCII.GetString (
                                    buff, 0, read);
                    }
	            }
            }
            catch {
                if (handle != CoreDLL.INVALID_HANDLE_VALUE) {
                   CoreDLL.CloseHandle (handle);
                }
            }

            return null;
        }
    }
}
