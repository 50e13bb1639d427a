using System;
using System.IO.Ports;
using System.Threading;

namespace VALBERIO.WinCE
{
    /// <summary>
    /// Reads barcodes from a serial scanner on a worker thread: each burst of characters is one
    /// barcode, and only one is delivered until EnableNotify arms the engine again.
    /// </summary>
    internal class SerialScanEngine : DisposableControlBase
    {
        private const int PollInterval = 50;

        /// <summary>
        /// Time given to the rest of a barcode to arrive once its first character is in.
        /// </summary>
        protected int m_sleepTime = 100;

        private SerialPort m_port;
        private Thread m_worker;
        private bool m_isEnabled;
        private volatile bool m_exit;
        private volatile bool m_isContinuesScan;
        private int m_readIntervalTimeout;

        public SerialScanEngine (bool hasForm, int readBufferSize, string portName, int baudRate)
            : base (hasForm)
        {
            m_port = new SerialPort (portName, baudRate);
            // 0 keeps the driver's own buffer size.
            if (readBufferSize > 0) {
                m_port.ReadBufferSize = readBufferSize;
            }
        }

        /// <summary>
        /// Longest pause, in ms, between characters of one read; 0 ends a read with the first burst.
        /// </summary>
        public int ReadIntervalTimeout
        {
            get { return m_readIntervalTimeout; }
            set { m_readIntervalTimeout = value; }
        }

        /// <summary>
        /// Opens the port and sends the scanner its init sequence; throws when the port cannot be
        /// opened.
        /// </summary>
        public override void Open ()
        {
            if (!m_port.IsOpen) {
                m_port.Open ();
                SerialCommandSender.SendInitSequence (m_port);
            }
        }

        public override bool IsListening ()
        {
            return m_isEnabled;
        }

        /// <summary>
        /// Starts listening; needs Open first, and a second call while listening does nothing.
        /// </summary>
        public override void StartListening ()
        {
            if (m_port.IsOpen && !m_isEnabled) {
                m_isEnabled = true;
                m_isContinuesScan = true;
                m_exit = false;

                m_worker = new Thread (new ThreadStart (Listen));
                m_worker.IsBackground = true;
                m_worker.Start ();
            }
        }

        /// <summary>
        /// Stops listening and waits for the worker to end; the port stays open.
        /// </summary>
        public override void StopListening ()
        {
            if (m_isEnabled) {
                m_exit = true;
                m_worker.Join ();
                m_worker = null;
                m_isEnabled = false;
            }
        }

        /// <summary>
        /// Arms the engine for the next barcode.
        /// </summary>
        public override void EnableNotify ()
        {
            m_isContinuesScan = true;
        }

        private void Listen ()
        {
            while (!m_exit) {
                try {
                    if (m_port.BytesToRead == 0) {
                        Thread.Sleep (PollInterval);
                        continue;
                    }

                    Thread.Sleep (m_sleepTime);
                    string barcode = m_port.ReadExisting ();
                    while (m_readIntervalTimeout > 0) {
                        Thread.Sleep (m_readIntervalTimeout);
                        if (m_port.BytesToRead == 0) {
                            break;
                        }
                        barcode += m_port.ReadExisting ();
                    }

                    // A barcode read while the engine is not armed is dropped.
                    if (m_isContinuesScan && !m_exit && barcode.Length > 0) {
                        m_isContinuesScan = false;
                        OnScanned (barcode);
                    }
                }
                catch {
                    // A port that fails (closed or gone) ends the worker.
                    break;
                }
            }
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing) {
                StopListening ();
                m_port.Dispose ();
            }
            base.Dispose (disposing);
        }
    }
}
