/*
 * Contract for the main window: it hosts app views set through SetView, forwards key presses and
 * releases as actions, and offers cross-thread invoke and a splash screen.
 */
using System;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IMainView
    {
        string Text { get; set; }

        Action<char> KeyPressAct { get; set; }

        Action<int> KeyUpAct { get; set; }

        bool InvokeRequired { get; }

        IAsyncResult BeginInvoke(Delegate method);

        void Destroy();

        void DisposeSplash();

        void SetSplash(string filename);

        void SetView(IAppView v);
    }
}
