using System;
namespace VALBERIO.WinCE
{
    internal abstract partial class DisposableControlBase
    {
        public event ScannedEventHandler Scanned
        {
            add { m_onScanned += value; }
            remove { m_onScanned -= value; }
        }

        public void ClearScannedEvents()
        {
            m_onScanned = null;
        }

        public bool IsRunning()
        {
            return IsListening();
        }

        public abstract void Open();

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_control != null) {
                m_control.Dispose();
                m_control = null;
            }
        }

        /// <summary>
        /// Hands a barcode to the listeners: on the thread that made the hidden control when a form
        /// is used, else on the calling thread.
        /// </summary>
        protected void OnScanned(string barcode)
        {
            ScannedEventHandler handler = m_onScanned;
            System.Windows.Forms.Control control = m_control;
            if (handler == null) {
                return;
            }

            if (control == null) {
                handler(barcode);
            }
            else {
                control.BeginInvoke(handler, new object[] { barcode });
            }
        }
    }
}
