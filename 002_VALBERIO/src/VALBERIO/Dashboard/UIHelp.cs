using System;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard
{
    public static class UIHelp
    {
        /// <summary>
        /// Builds the status bar on the main window's thread (the only UI thread): it waits until
        /// the main window has its handle, then creates and initialises the bar there. Call it from
        /// a background thread.
        /// </summary>
        public static IStatusBar CreateStatusBarDelegate(string acronym)
        {
            Control main = Dashboard._mainView as Control;
            while (!main.IsHandleCreated)
            {
                Thread.Sleep(50);
            }
            IStatusBar bar = null;
            main.Invoke(new Action(delegate()
            {
                bar = CntlHelp.CreateView(typeof(IStatusBar)) as IStatusBar;
                bar.ShowSip = Status.ShowSip;
                bar.StatusBarFocused = Dashboard.Focus;
                bar.LoadingDone = delegate() { Status.StartTimer(true); };
                bar.Init(acronym, null);
            }));
            return bar;
        }
    }
}
