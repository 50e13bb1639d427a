using System;
using System.Windows.Forms;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Status bar contract; the Set methods return a bool result for each status value.
    /// </summary>
    public interface IStatusBar : IControl
    {
        Action ShowSip { get; set; }

        Action StatusBarFocused { get; set; }

        Action LoadingDone { get; set; }

        void Destroy();

        /// <summary>
        /// closed is the handler the bar raises when it is closed.
        /// </summary>
        void Init(string acronym, EventHandler closed);

        void LoadState(bool loading);

        void RefreshStatus(DateTime time);

        bool SetBatteryStatus(int status);

        bool SetNetworkStatus(int status);

        bool SetDebugNum(int n);

        /// <summary>
        /// Shows the bar at the top of the screen; callable from any thread.
        /// </summary>
        void Create();

        /// <summary>
        /// refresh runs on a background thread when the user taps the bar outside the indicator.
        /// </summary>
        void EnableNetworkForceRefresh(Action refresh);

        void ShowSync();

        void HideSync();

        void AppendStatusText(string text);

    }
}
