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
        void Init(string acnm, EventHandler closed);

        void LoadState(bool loading);

        void RefreshStatus(DateTime time);

        bool SetBatteryStatus(int status);

        bool SetNetworkStatus(int status);

        bool SetDebugNum(int n);

    }
}
