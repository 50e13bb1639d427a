using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.StatusBar;
using VALBERIO.DashUI;
using VALBERIO.WinCE;
using Xunit;

// The status bar as the program builds it: Status.Init on a running main window (its own UI
// thread, as Application.Run gives the program), the bar made by UIHelp on that thread.
public class StatusTests : IDisposable
{
    /// <summary>
    /// Static is included for Status's and NetworkStatus's fields.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    readonly FormMain m_main;
    readonly FormStatusBar m_bar;
    readonly Thread m_ui;

    static object Get(Type t, object o, string name) { return t.GetField(name, Any).GetValue(o); }
    static void Set(Type t, object o, string name, object v) { t.GetField(name, Any).SetValue(o, v); }

    T OnUI<T>(Func<T> f) { return (T)m_main.Invoke(f); }

    /// <summary>
    /// Gives up after ms, then fails on the final check.
    /// </summary>
    static void WaitFor(Func<bool> cond, int ms)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!cond() && sw.ElapsedMilliseconds < ms)
            Thread.Sleep(20);
        Assert.True(cond());
    }

    public StatusTests()
    {
        FormMain main = null;
        ManualResetEvent ready = new ManualResetEvent(false);
        m_ui = new Thread(delegate()
        {
            main = new FormMain();
            // Reading Handle creates the window before ready is set; Invoke from the test thread
            // needs that handle.
            IntPtr h = main.Handle;
            ready.Set();
            Application.Run(main);
        });
        m_ui.SetApartmentState(ApartmentState.STA);
        m_ui.Start();
        ready.WaitOne();
        m_main = main;
        // Status finds the main view through Dashboard._mainView.
        Set(typeof(Dashboard), null, "_mainView", m_main);
        Status.Init("T");
        // Init makes the bar on the UI thread, so it appears later; wait up to 10 s.
        WaitFor(() => Get(typeof(Status), null, "m_statusBar") != null, 10000);
        m_bar = (FormStatusBar)Get(typeof(Status), null, "m_statusBar");
        WaitFor(() => Get(typeof(FormStatusBar), m_bar, "m_forceRefresh") != null, 10000);
        // the tests tick the status themselves
        OnUI(() => { m_bar.LoadingDone = delegate() { }; return 0; });
        Status.StartTimer(false);
        Thread.Sleep(200); // a timer tick already under way ends
    }

    public void Dispose()
    {
        // The status is destroyed before the main form closes. _mainView is cleared afterwards so
        // that nothing reaches the closed form.
        Status.Destroy();
        OnUI(() => { m_main.Close(); return 0; });
        m_ui.Join(10000);
        Set(typeof(Dashboard), null, "_mainView", null);
    }

    // One status tick as the timer runs it; true when the bar was redrawn.
    bool Tick(DateTime shown)
    {
        // The callback writes m_time only when it redraws, so clearing it first tells a redraw
        // from none.
        Label time = (Label)Get(typeof(FormStatusBar), m_bar, "m_time");
        return OnUI(() =>
        {
            // dateTimeNow is set to the time the tick should use.
            Set(typeof(Status), null, "dateTimeNow", shown);
            time.Text = "";
            typeof(Status).GetMethod("TimerCallback", Any).Invoke(null, new object[] { null });
            return time.Text != "";
        });
    }

    bool Tick() { return Tick(DateTime.Now); }

    static void Battery(string value) { Environment.SetEnvironmentVariable("COREDLL_BATTERY", value); }

    [Fact]
    public void BatteryNetworkAndMinuteChangesRedrawRepeatsDoNot()
    {
        Battery("50");
        // The first tick sets the baseline; its result is not checked.
        Tick();
        Assert.False(Tick());
        Battery("60");
        Assert.True(Tick());
        Assert.False(Tick());

        // the clock: a new minute redraws
        Assert.True(Tick(DateTime.Now.AddMinutes(-1)));

        // the network (polled on the P380): resolving paused while an app loads, then resumed
        Environment.SetEnvironmentVariable("VALBERIO_DEVICE_TYPE", "P380");
        NetworkStatus.Mode = NetStatMode.ResolveAlways;
        Tick();
        int connected = NetworkStatus.Get();
        Assert.NotEqual(0, connected); // this host has a network interface besides loopback
        Assert.False(Tick());
        NetworkStatus.Mode = NetStatMode.NoResolve;
        // Clearing the stored connection info makes the next tick see a change.
        Set(typeof(NetworkStatus), null, "m_connInfo", null);
        Assert.True(Tick());
        Assert.False(Tick());
        NetworkStatus.Mode = NetStatMode.ResolveAlways;
        Assert.True(Tick());
        Environment.SetEnvironmentVariable("VALBERIO_DEVICE_TYPE", null);
        Battery(null);
    }

    [Fact]
    public void CriticalBatteryAlertIsRaisedOnceAndDismissedOnAC()
    {
        Battery("critical");
        Tick();
        ACPowerNotification alert = (ACPowerNotification)Get(typeof(Status), null, "m_criticalBatteryNotification");
        Assert.True(alert.Shown);
        Tick();
        // A second critical tick keeps the same alert and raises no new one.
        Assert.Same(alert, Get(typeof(Status), null, "m_criticalBatteryNotification"));

        // no battery setting: this host runs on mains
        Battery(null);
        Assert.True(Tick());
        Assert.False(alert.Shown);
        Assert.Null(Get(typeof(Status), null, "m_criticalBatteryNotification"));

        // an unknown percent is not shown as AC
        Battery("-1");
        Assert.True(Tick());
        Battery(null);
    }

    // Taps the bar outside the indicator (a forced network refresh) and answers its dialogs:
    // title, option, in order. Returns the titles of the dialogs shown.
    string Refresh(params string[] answers)
    {
        FormStatusBar bar = m_bar;
        string shown = "";
        Stopwatch sw = Stopwatch.StartNew();
        // Invoked on the test thread. m_refreshing stays true until the refresh ends, and the loop
        // answers dialogs until then, for at most 8 s.
        typeof(FormStatusBar).GetMethod("ForceNetworkRefresh", Any).Invoke(bar, null);
        int next = 0;
        while ((bool)typeof(FormStatusBar).GetField("m_refreshing", Any).GetValue(bar))
        {
            Assert.True(sw.ElapsedMilliseconds < 8000, "the forced refresh did not finish");
            Form box = OnUI(() =>
            {
                // OpenForms is read on the UI thread, where it cannot change while it is
                // enumerated.
                foreach (Form f in Application.OpenForms)
                    if (f.Modal && f.Visible)
                        return f;
                return null;
            });
            if (box != null)
            {
                string title = OnUI(() => box.Text);
                shown += title + ";";
                Assert.Equal(answers[next], title);
                // Answers come in pairs, title then option, one pair for each dialog.
                string option = answers[next + 1];
                next += 2;
                OnUI(() =>
                {
                    foreach (Control c in box.Controls)
                        if (c is ListBox)
                            ((ListBox)c).SelectedItem = option;
                    // Setting DialogResult on a modal form closes it.
                    box.DialogResult = DialogResult.OK;
                    return 0;
                });
                WaitFor(() => OnUI(() => box.IsDisposed || !box.Visible), 5000);
            }
            Thread.Sleep(20);
        }
        Assert.Null(NetworkStatus.OneTimeNetDiscovery);
        return shown;
    }

    [Fact]
    public void ForcedRefreshFinishesAndOffersTheOptionsToAnAdministratorOnly()
    {
        NetworkStatus.Mode = NetStatMode.OnDemand;
        Environment.SetEnvironmentVariable("VALBERIO_ADMIN", null);
        // Without VALBERIO_ADMIN, no dialog comes up.
        Assert.Equal("", Refresh());
        Environment.SetEnvironmentVariable("VALBERIO_ADMIN", "1");
        Assert.Equal("Admin Options;", Refresh("Admin Options", "Back"));
        Environment.SetEnvironmentVariable("VALBERIO_ADMIN", null);
        NetworkStatus.Mode = NetStatMode.ResolveAlways;

        // the load indicator ends once, even started twice, and not once the bar is gone
        int done = 0;
        // Two starts and one end must call LoadingDone only once.
        OnUI(() => { m_bar.LoadingDone = delegate() { done++; }; m_bar.LoadState(true); m_bar.LoadState(true); m_bar.LoadState(false); return 0; });
        WaitFor(() => done == 1, 5000);
        OnUI(() => { m_bar.LoadState(true); m_bar.LoadState(false); return 0; });
        Status.Destroy();
        // After Destroy, the started load must not end: done stays 1.
        Thread.Sleep(2000);
        Assert.Equal(1, done);
    }

    [Fact]
    public void SdBackupThenRestoreBringsADataFileBack()
    {
        string card = Path.Combine(Path.GetTempPath(), "status-card-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(card);
        string data = Dashboard.GetDataPath();
        Directory.CreateDirectory(data);
        string file = Path.Combine(data, "status-test.db");
        File.WriteAllText(file, "record 1");
        NetworkStatus.Mode = NetStatMode.OnDemand;
        Environment.SetEnvironmentVariable("VALBERIO_ADMIN", "1");
        Environment.SetEnvironmentVariable("VALBERIO_SDCARD", card);
        try
        {
            // Two dialogs in turn: Admin Options and then Admin Tools.
            Refresh("Admin Options", "Tools", "Admin Tools", "SD Backup");
            File.Delete(file);
            Refresh("Admin Options", "Tools", "Admin Tools", "SD Restore");
            Assert.Equal("record 1", File.ReadAllText(file));
        }
        finally
        {
            Environment.SetEnvironmentVariable("VALBERIO_ADMIN", null);
            Environment.SetEnvironmentVariable("VALBERIO_SDCARD", null);
            NetworkStatus.Mode = NetStatMode.ResolveAlways;
            File.Delete(file);
            Directory.Delete(card, true);
        }
    }
}
