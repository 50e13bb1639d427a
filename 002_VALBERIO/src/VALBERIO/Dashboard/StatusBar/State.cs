using System;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard.StatusBar
{
    /// <summary>
    /// State of the status bar shared with the threads that act on it.
    /// </summary>
    public static class State
    {
        private static IStatusBar m_statusBar = null;

        internal static IStatusBar Bar
        {
            get { return m_statusBar; }
            set { m_statusBar = value; }
        }

        /// <summary>
        /// Runs once after a network discovery pass (as NetworkStatus.OneTimeNetDiscovery): it
        /// clears that field, which ends the forced refresh's wait, and plays the bar's load
        /// indicator once; its end (LoadingDone) restarts the status timer, which draws the new
        /// network state.
        /// </summary>
        public static void ShowLoadIndicator()
        {
            NetworkStatus.OneTimeNetDiscovery = null;
            IStatusBar bar = m_statusBar;
            if (bar != null)
            {
                bar.LoadState(true);
                bar.LoadState(false);
            }
        }
    }
}
