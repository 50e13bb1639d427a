/*
 * Holds one barcode scanner in static state, creating it on first use, and passes each scanned
 * value, with trailing CR, LF and NUL characters removed, to the callback given to Start. Start
 * creates and initializes the device scanner only once and hooks OnScanned to it. Stop clears the
 * callback and disposes the scanner, so the next Start builds a new one. Pause, Resume and the
 * scan feedback calls do nothing until a scanner exists.
 */
using System;
using VALBERIO.Common;
using VALBERIO.WinCE;

namespace VALBERIO.Dashboard
{
    public static class Scanner
    {
        private static IBarcodeScanner m_instance;

        private static Action<string> m_scanned;

        public static void Stop()
        {
            // The callback is cleared before disposal, so a scan event raised meanwhile is dropped
            // by OnScanned.
            m_scanned = null;
            if (m_instance != null)
            {
                m_instance.Dispose();
                m_instance = null;
            }
        }

        public static void Start(Action<string> scanned)
        {
            if (m_instance == null)
            {
                m_instance = VALBERIODevice.CreateBarcodeScannerInstance(true);
                // No scanner for this model: nothing is delivered.
                if (m_instance == null)
                    return;
                m_instance.Scanned += new ScannedEventHandler(OnScanned);
                m_instance.Init();
            }
            // A later Start reuses the existing scanner and only swaps the callback.
            m_scanned = scanned;
            m_instance.Start();
        }

        public static void Resume()
        {
            if (m_instance != null)
                m_instance.Start();
        }

        public static void Pause()
        {
            if (m_instance != null)
                m_instance.Stop();
        }

        public static void GoodScanAction()
        {
            if (m_instance != null)
                m_instance.DefaultGoodScanAction();
        }

        public static void BadScanAction()
        {
            if (m_instance != null)
                m_instance.DefaultBadScanAction();
        }

        public static void ResetScanned()
        {
            if (m_instance != null)
                m_instance.ResetScanned();
        }

        public static void GlobalInit(bool init)
        {
            // init true turns keyboard wedge and trigger off; init false turns them on.
            bool isEnabled = !init;
            VALBERIODevice.KeyboardWedgeEnabled = isEnabled;
            VALBERIODevice.TriggerEnabled = isEnabled;
        }

        public static void DefaultAlertAction()
        {
            VALBERIODevice.DefaultAlertAction();
        }

        private static void OnScanned(string value)
        {
            // Example: "4006381\r\n" is delivered as "4006381". The null check covers a scan
            // arriving after Stop.
            if (m_scanned != null)
                m_scanned(value.TrimEnd('\r', '\n', '\0'));
        }
    }
}
