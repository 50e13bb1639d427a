/*
 * Keeps the dashboard's single status bar in static state, with creation, loading state and
 * destruction guarded by padLock. Init builds the bar on a background thread. It also installs a
 * forced network refresh handler: that handler runs a discovery pass, waits for it, offers admin
 * options (sync, power key, clock, SD backup and restore) to admin users, and then switches wedge
 * and trigger off. Loading(true) stops the periodic timer before the bar enters its loading state.
 * While the timer runs, TimerCallback sends battery changes, P380 network changes and minute
 * changes to the bar, and redraws only when one of these changed. Destroy stops the timer and
 * releases the bar so Init can run again.
 */
using System;
using VALBERIO.Common;
using System.Threading;
using VALBERIO.WinCE;
using VALBERIO.DashUI;
using VALBERIO.Dashboard.StatusBar;

namespace VALBERIO.Dashboard
{
    public class Status
    {
        /// <summary>
        /// TimerCallback does not take this lock, which is why it re-checks m_statusBar for null
        /// between its steps.
        /// </summary>
        private static object padLock = new object();
        private static IStatusBar m_statusBar = null;
        /// <summary>
        /// Non-null while a critical battery notification is raised. It is cleared when AC power
        /// returns, so at most one notification exists per discharge.
        /// </summary>
        private static ACPowerNotification m_criticalBatteryNotification = null;
        private static bool m_initStarted = false;
        
        public static void Init(string acronym)
        {
            lock (padLock)
            {
                //init the status bar once
                if (null != m_statusBar || m_initStarted)
                {
                    return;
                }

                // m_statusBar is assigned inside the thread; the flag keeps a second Init arriving
                // before that from building another bar.
                m_initStarted = true;
                // The bar is built on a background thread, so Init returns at once and the thread
                // does not keep the process alive.
                Thread thrd = new Thread(new ThreadStart(delegate()
                {
                    m_statusBar = UIHelp.CreateStatusBarDelegate(acronym);
                    StatusBar.RemoteControlAction.Watch(m_statusBar);
                    m_statusBar.Create();
                    // The bar starts in the loading state: its end starts the status timer.
                    StopLoading();
                    // The bar calls this handler for a forced network refresh. It does a discovery
                    // pass, handles admin options and always ends with GlobalInit(true).
                    m_statusBar.EnableNetworkForceRefresh(delegate()
                    {
                        // UpdateEnabled calls this after each discovery pass; the wait loop below
                        // relies on that call setting the field back to null.
                        NetworkStatus.OneTimeNetDiscovery = StatusBar.State.ShowLoadIndicator;

                        try
                        {
                            if (NetworkStatus.Mode == NetStatMode.OnDemand)
                            {
                                NetworkStatus.Get();
                            }

                            // Polls every 500 ms for at most 10 s: outside OnDemand mode the pass
                            // comes from the status timer, which resolves only on the P380.
                            for (int i = 0; i < 20 && NetworkStatus.OneTimeNetDiscovery != null; i++)
                            {
                                Thread.Sleep(500);
                            }
                            // Cleared after the wait whether or not a pass ran, so a later pass
                            // does not call the loading indicator callback again.
                            NetworkStatus.OneTimeNetDiscovery = null;
                        }
                        catch
                        {
                        }

                        //admin options
                        bool adminPass = VALBERIOSecurity.CheckIfCurrentUserInAdmin();

                        if (adminPass)
                        {
                            CEWin.StartSip();
                            CEWin.CursorUp();
                            bool adminCanceled = false;
                            // If the dashboard form closes while the list is open, this handler
                            // marks the choice as canceled so no option is acted on. It is removed
                            // when the admin menu ends.
                            EventHandler onClose = delegate { adminCanceled = true; };
                            Dashboard.CloseFormEvent += onClose;
                            string[] adminOpts = { "Back", "Sync", "Tools" };

                            // adminCanceled is passed by ref, so a cancel by the user and a close
                            // of the form end up in the same flag.
                            string option = CEWin.ShowInputBoxList("Admin Options", "Open Option", adminOpts, ref adminCanceled);

                            CEWin.CursorDown();
                            CEWin.HideSip();
                            if (!adminCanceled)
                            {
                                switch (option)
                                {
                                    case "Back":
                                        //go back
                                        break;
                                    case "Sync":
                                        m_statusBar.ShowSync();
                                        // Sync writes its progress text into the bar through
                                        // AppendStatusText between ShowSync and HideSync.
                                        VALBERIOConfig.Sync(true, m_statusBar.AppendStatusText);
                                        m_statusBar.HideSync();
                                        break;
                                    case "Tools":
                                        {
                                            adminCanceled = false;
                                            string[] toolOpts = { 
                                                VALBERIO.WinCE.CEPower.IsPowerKeyBlocked ? "Enable Power Key" : "Disable Power Key",
                                                "System Clock",
                                                "SD Backup",
                                                "SD Restore"
                                            };
                                            option = CEWin.ShowInputBoxList("Admin Tools", "Select Tool", toolOpts, ref adminCanceled);
                                            // The SD mount state is read once, before the chosen
                                            // tool runs.
                                            bool sdMounted = VALBERIOData.SdMounted;
                                            if (!adminCanceled)
                                            {
                                                switch (option)
                                                {
                                                    case "Enable Power Key":
                                                        VALBERIO.WinCE.CEPower.IsPowerKeyBlocked = false;
                                                        break;
                                                    case "Disable Power Key":
                                                        VALBERIO.WinCE.CEPower.IsPowerKeyBlocked = true;
                                                        break;
                                                    case "System Clock":
                                                        CEWin.ShowInputBoxDate("System Clock");
                                                        break;
                                                    case "SD Backup":
                                                        if (sdMounted)
                                                        {
                                                            // Loading(Action) never stops the indicator itself;
                                                            // the action runs synchronously after the loading
                                                            // state is set, and stops it at its end.
                                                            Status.Loading(() =>
                                                            {
                                                                VALBERIOData.CopyToSDCard();
                                                                Status.StopLoading();
                                                            });
                                                        }
                                                        else
                                                        {
                                                            VALBERIOData.ShowSdErrMsg();
                                                        }
                                                        break;
                                                    case "SD Restore":
                                                        if (sdMounted)
                                                        {
                                                            Status.Loading(() =>
                                                            {
                                                                VALBERIOData.CopyVALBERIODataFolder();
                                                                Status.StopLoading();
                                                            });
                                                        }
                                                        else
                                                        {
                                                            VALBERIOData.ShowSdErrMsg();
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            Dashboard.CloseFormEvent -= onClose;
                        }

                        // Runs after every forced refresh, admin or not, and turns keyboard wedge
                        // and trigger off.
                        Scanner.GlobalInit(true);
                    });
                }));

                thrd.IsBackground = true;
                thrd.Start();
            }
        }

        /// <summary>
        /// The time last sent to RefreshStatus. It starts as DateTime.MinValue (minute 0), so the
        /// first callback redraws unless the current minute is 0.
        /// </summary>
        private static DateTime dateTimeNow;

        public static void Loading(Action a)
        {
            Loading(true);
            a();
        }

        public static void StopLoading()
        {
            Loading(false);
        }

        /// <summary>
        /// With no bar yet, both the timer stop and the state change are skipped. Loading(true)
        /// stops the timer so no status refresh runs during loading; Loading(false) does not
        /// restart it here.
        /// </summary>
        public static void Loading(bool loading)
        {
            lock (padLock)
            {
                if (null != m_statusBar)
                {
                    if (loading)
                    {
                        StartTimer(false);
                    }
                    m_statusBar.LoadState(loading);
                }
            }
        }

        /// <summary>
        /// The timer is stopped first and m_initStarted is reset so that a later Init builds a new
        /// bar.
        /// </summary>
        public static void Destroy()
        {
            lock (padLock)
            {
                StartTimer(false);
                m_initStarted = false;
                if (null != m_statusBar)
                {
                    m_statusBar.Destroy();
                    m_statusBar = null;
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread without padLock. Each null check of m_statusBar guards against
        /// Destroy clearing it in between.
        /// </summary>
        private static void TimerCallback(Object o)
        {
            bool update = false;
            
            if (m_statusBar == null)
            {
                return;
            }

            // Battery state is looked at only when UpdateBatteryStatus returns true.
            if (CEPower.UpdateBatteryStatus())
            {
                if (CEPower.ACPowerOn)
                {
                    if (m_statusBar == null)
                    {
                        return;
                    }
                    // A true result from SetBatteryStatus is treated as a change that needs a
                    // redraw.
                    if (m_statusBar.SetBatteryStatus(-1))
                    {
                        // When AC power returns, a pending critical battery notification is closed
                        // through CalledByArg and cleared, so the next critical drop raises a new
                        // one.
                        if (null != m_criticalBatteryNotification)
                        {
                            m_criticalBatteryNotification.CalledByArg();
                            m_criticalBatteryNotification = null;
                        }

                        update = true;
                    }
                }
                else
                {
                    if (m_statusBar == null)
                    {
                        return;
                    }
                    // An unknown percent (-1) is passed as -3: -1 shows AC power.
                    int percent = CEPower.BatteryLifePercent;
                    if (m_statusBar.SetBatteryStatus(percent == -1 ? -3 : percent))
                    {
                        update = true;
                    }

                    // Only one notification is created while the critical state lasts.
                    if (CEPower.CriticalBattery && null == m_criticalBatteryNotification)
                    {
                        m_criticalBatteryNotification = new ACPowerNotification();
                        m_criticalBatteryNotification.Call();
                    }
                }
            }

            if (m_statusBar == null)
            {
                return;
            }

            // Network status is polled on the timer only for the P380.
            if (Dashboard.Device == DeviceType.P380)
            {
                if (m_statusBar.SetNetworkStatus(StatusBar.NetworkStatus.Get()))
                {
                    update = true;
                }
            }

            DateTime now = DateTime.Now;

            // Redraws for the clock at most once per minute. Example: 10:04:59 then 10:05:04
            // differ in minute, so the bar is refreshed.
            if (dateTimeNow.Minute != now.Minute)
            {
                dateTimeNow = now;
                update = true;
            }

            if (update && m_statusBar != null)
            {
                m_statusBar.RefreshStatus(dateTimeNow);
            }
        }

        public static void ShowSip()
        {
            // m_sip alternates between 1 and 0 (~1 & 1 = 0, ~0 & 1 = 1). The SIP window is moved
            // only on the calls where it is 1.
            if (m_sip == 1)
            {
                CEWin.MoveSipWindow();
            }
            CEWin.SipShowIM(m_sip);
            m_sip = (byte)(~m_sip & 0x01);
        }

        /// <summary>
        /// Created stopped: dueTime and period of -1 mean the timer never fires until Change is
        /// called.
        /// </summary>
        private static Timer m_timer = new Timer(TimerCallback, null, -1, -1);
        private static byte m_sip = 1;

        public static void StartTimer(bool start)
        {
            if (start)
            {
                // First tick after 50 ms, then every 5000 ms.
                m_timer.Change(50, 5000);
            }
            else
            {
                m_timer.Change(-1, -1);
            }
        }

    }
}
