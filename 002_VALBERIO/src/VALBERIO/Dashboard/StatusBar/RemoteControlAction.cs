using System;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard.StatusBar
{
    /// <summary>
    /// Lets actions that run on other threads (a network discovery pass, see State) reach the
    /// status bar.
    /// </summary>
    public static class RemoteControlAction
    {
        public static void Watch(IStatusBar statusBar)
        {
            State.Bar = statusBar;
        }
    }
}
