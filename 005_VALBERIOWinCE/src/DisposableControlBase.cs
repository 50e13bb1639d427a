/*
 * Abstract base for scan listeners. The constructor runs a platform check and, if asked, makes a
 * Control whose handle it forces, so callbacks can be marshalled to the creating thread. Dispose
 * and the finalizer call Dispose(bool) with true and false; subclasses supply the listening
 * operations.
 */
using System;
namespace VALBERIO.WinCE
{
    internal abstract partial class DisposableControlBase : IDisposable
    {
        private System.Windows.Forms.Control m_control;
        private bool m_isDisposed;
        private ScannedEventHandler m_onScanned;

        public DisposableControlBase (bool hasForm)
        {
            System.Windows.Forms.Control control = null;

            // Runs before any control is created.
            DevicePlatform.EnsureSupported(true);

            if (hasForm) {
                control = new System.Windows.Forms.Control ();
                // The handle is made here, on the creating thread, so BeginInvoke can post to it.
                IntPtr handle = control.Handle;
            }

            m_control = control;
        }

        ~DisposableControlBase()
        {
            Dispose (false);
        }

        public void Dispose ()
        {
            // Repeated calls do nothing, and the flag is set only after cleanup.
            if (m_isDisposed) {
                return;
            }

            Dispose(true);
            GC.SuppressFinalize (this);
            m_isDisposed = true;
        }

        public abstract bool IsListening();
        public abstract void StartListening();
        public abstract void StopListening();
        public abstract void EnableNotify();
    }
}
