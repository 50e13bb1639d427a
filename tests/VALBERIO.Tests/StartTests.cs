using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Model;
using VALBERIO.WinCE;
using Microsoft.Win32;
using Xunit;

// The program has one main view and one active control at a time: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALBERIO.Tests
{
    using Dashboard = VALBERIO.Dashboard.Dashboard;

    /// <summary>
    /// Runs the program's own start (Dashboard.Run) on a thread of its own and closes it again.
    /// </summary>
    public static class Program
    {
        public static T Running<T>(Func<T> whileRunning)
        {
            // With the program's default config.
            return Running(new VALBERIOAppConfig(), whileRunning);
        }

        public static T Running<T>(DashboardConfig config, Func<T> whileRunning)
        {
            // Set on the UI thread inside OnUI. It is returned only after WithProgram has closed
            // the program.
            T result = default(T);
            WithProgram(config, () => result = OnUI(whileRunning));
            return result;
        }

        public static void WithProgram(Action steps)
        {
            WithProgram(new VALBERIOAppConfig(), steps);
        }

        /// <summary>
        /// Steps run on the test's thread while the program runs.
        /// </summary>
        public static void WithProgram(DashboardConfig config, Action steps)
        {
            // Taken before the start, so the wait below does not accept the main view left behind
            // by an earlier run.
            object before = Dashboard._mainView;
            // Run does not return until the program closes, so it needs a thread of its own;
            // WinForms needs STA.
            Thread ui = new Thread(() => Dashboard.Run(config));
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try
            {
                Assert.True(WaitFor(() => Dashboard._mainView != before && Dashboard.GetActiveAppControl() is MainMenuLogic), "no main menu");
                steps();
            }
            finally
            {
                // Closing runs even when a step fails, so the next test never meets a program
                // still running.
                Dashboard.OnClose(false);
                Assert.True(ui.Join(10000), "the program did not close");
                // Cleared so the next test's wait for MainMenuLogic cannot be satisfied by this
                // run's menu.
                Dashboard.SetActiveAppControl(null);
            }
        }

        public static T OnUI<T>(Func<T> f)
        {
            // Only valid while a program's main view is set. Invoke blocks until f returns, and an
            // exception thrown in f (a failed Assert too) is raised again on the calling thread.
            Form main = (Form)Dashboard._mainView;
            return (T)main.Invoke(f);
        }

        public static bool WaitFor(Func<bool> done)
        {
            // Polls for up to 200 × 50 ms ≈ 10 s. The last check after the loop is what gets
            // returned. done runs on the calling thread, not the UI thread.
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            return done();
        }

        // Closes each message popup as it comes up; returns the texts shown.
        public static List<string> Popups(Action a)
        {
            // Locked, as it is added to on the UI thread; it is returned only after the closer has
            // been joined.
            List<string> shown = new List<string>();
            bool done = false;
            Thread closer = new Thread(delegate()
            {
                while (!Volatile.Read(ref done))
                {
                    try
                    {
                        // OpenForms can change while it is enumerated and then throws
                        // InvalidOperationException; the next pass tries again.
                        foreach (Form f in Application.OpenForms)
                            if (f is FormPopup && f.Visible)
                            {
                                Label msg = (Label)f.Controls.Find("lblMsg", true)[0];
                                // BeginInvoke keeps the closer from blocking while the UI thread
                                // is busy. The 200 ms pause lets the popup close before it can be
                                // found again.
                                f.BeginInvoke((Action)delegate { lock (shown) shown.Add(msg.Text.Trim()); f.Close(); });
                                Thread.Sleep(200);
                                break;
                            }
                    }
                    catch (InvalidOperationException) { }
                    Thread.Sleep(20);
                }
            });
            closer.IsBackground = true;
            closer.Start();
            // Unlike Answering, a runs on the calling thread; a popup raised through OnUI is
            // closed by the closer.
            try { a(); }
            finally { Volatile.Write(ref done, true); closer.Join(); }
            return shown;
        }

        /// <summary>
        /// A standard app with one LargeTextBox field "Item" of at most 20 characters. Its friendly
        /// name, name + " app" (e.g. "First app"), is what tiles and FriendlyName show.
        /// </summary>
        public static AppInfo CaptureApp(string name, byte order)
        {
            AppInfo app = new AppInfo();
            app.AppName = name;
            app.FriendlyName2 = name + " app";
            app.AppType = AppType.Standard;
            app.AppOrder = order;
            FieldInfo fld = new FieldInfo();
            fld.DisplayName = "Item";
            fld.CaptureName = "Item";
            fld.CaptureOrder = 1;
            fld.CntrlType = ControlType.LargeTextBox;
            fld.MaxLength = 20;
            app.Fields.Add(fld);
            return app;
        }
    }

    /// <summary>
    /// A test that writes its own suite file beside the exe: the one there before comes back after.
    /// </summary>
    public abstract class SuiteFileKept : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test
        /// restores the file.
        /// </summary>
        readonly string suiteFile = Path.Combine(Dashboard.GetExePath(), DCSuiteXML.FileName);
        readonly string saved;

        protected SuiteFileKept()
        {
            // null records that there was no file, so Dispose deletes the test's own file.
            saved = File.Exists(suiteFile) ? File.ReadAllText(suiteFile) : null;
        }

        public void Dispose()
        {
            if (saved != null)
                File.WriteAllText(suiteFile, saved);
            else
                File.Delete(suiteFile);
        }
    }

    public class StartTests : SuiteFileKept
    {

        [Fact]
        public void TheStartShowsATileForEachAppOfTheSuiteInTheirOrder()
        {
            DCSuiteXML suite = new DCSuiteXML();
            // Added out of order, so the tiles are sorted by AppOrder and not listed in the order
            // they were added.
            suite.Apps.Add(Program.CaptureApp("Second", 2));
            suite.Apps.Add(Program.CaptureApp("First", 1));
            suite.SaveToPath(Dashboard.GetExePath());

            List<string> tiles = Program.Running(() =>
                ((Control)Dashboard.GetActiveAppControl().App).Controls.OfType<CntrlAppButton>().Select(t => t.Text).ToList());

            Assert.Equal(new[] { "First app", "Second app" }, tiles);
            // The start writes the device info file beside the exe.
            Assert.True(File.Exists(Path.Combine(Dashboard.GetExePath(), DeviceInfoXML.FileName)));
        }

        [Fact]
        public void TheSuiteFileKeepsItsAppsAndSortAppsRefusesAnInvalidOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), "suite" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            DCSuiteXML suite = new DCSuiteXML();
            suite.SuiteInfo.ServerPort = "9000";
            suite.SuiteInfo.Btns.Add(new SettingsBtn("Configure") { Link = "configure" });
            suite.Apps.Add(Program.CaptureApp("Inventory", 1));
            suite.SaveToPath(dir);

            DCSuiteXML read = DCSuiteXML.LoadFromPath(dir);
            // SortApps returns null for a valid suite and a message otherwise.
            Assert.Null(read.SortApps());
            Assert.Equal("9000", read.SuiteInfo.ServerPort);
            Assert.Equal("configure", read.SuiteInfo.Btns.Single().Link);
            AppInfo app = read.Apps.Single();
            Assert.Equal("Inventory app", app.FriendlyName);
            Assert.Equal("Item", app.Fields.Single().CaptureName);
            Assert.Equal(ControlType.LargeTextBox, app.Fields.Single().CntrlType);

            read.Apps.Add(Program.CaptureApp("No fields", 2));
            read.Apps[1].Fields.Clear();
            // An app without fields is refused.
            Assert.NotNull(read.SortApps());
            // a field whose names and default value were never set
            FieldInfo note = new FieldInfo { CntrlType = ControlType.TextOnly, AllowedInput = AllowedInputType.KeyboardOnly, DefaultValType = DefaultValType.Constant };
            read.Apps[1].Fields.Add(note);
            Assert.Contains("Display name cannot be left blank", read.SortApps());
            note.DisplayName = "Note";
            Assert.Null(read.SortApps());
            note.CntrlType = ControlType.RadioButtons;
            note.MaxLength = 2;
            Assert.Contains("display values count", read.SortApps());
            note.CntrlType = ControlType.LargeTextBox;
            note.DefaultValType = DefaultValType.LookupMatch;
            Assert.Contains("lookup requires", read.SortApps());
            // A folder without a suite file loads as null.
            Assert.Null(DCSuiteXML.LoadFromPath(Path.Combine(dir, "none")));
        }

        [Fact]
        public void TheDataAndLicenceFoldersSitBesideTheExeFolder()
        {
            string exe = Dashboard.GetExePath();
            Assert.True(Directory.Exists(exe));
            // Without the trailing separator, GetDirectoryName returns the exe folder's parent
            // rather than the exe folder itself.
            string parent = Path.GetDirectoryName(exe.TrimEnd(Path.DirectorySeparatorChar));
            Assert.Equal(parent + "Data" + Path.DirectorySeparatorChar, Dashboard.GetDataPath());
            Assert.Equal(parent + "Lic" + Path.DirectorySeparatorChar, Dashboard.GetLicPath());
        }

        [Fact]
        public void ASecondCopyIsRefused()
        {
            using (CEMutex first = new CEMutex())
            using (CEMutex second = new CEMutex())
            {
                Assert.True(first.Create("VALBERIOTestsInstance"));
                // A second Create with the same name fails while the first is held; once both are
                // disposed the name is free again.
                Assert.False(second.Create("VALBERIOTestsInstance"));
            }
            using (CEMutex again = new CEMutex())
                Assert.True(again.Create("VALBERIOTestsInstance"));
        }
    
        [Fact]
        public void TheStartSetsTheScannerRegistryMarksPrepricedDataFilesAndWritesTheDeviceInfo()
        {
            DCSuiteXML suite = new DCSuiteXML();
            // Written to the device info as its Lang.
            suite.SuiteInfo.Lang_Obsolete = "de-DE";
            suite.Apps.Add(Program.CaptureApp("Inventory", 1));
            suite.SaveToPath(Dashboard.GetExePath());
            // Both files are deleted so that the start must write them again.
            File.Delete(Path.Combine(Dashboard.GetExePath(), DeviceInfoXML.FileName));
            File.Delete(Path.Combine(Dashboard.GetExePath(), DataFileXML.FileName));
            Directory.CreateDirectory(Dashboard.GetDataPath());
            // Only the file whose middle part names an app of the suite ("Inventory") is expected
            // to be marked.
            string priced = Path.Combine(Dashboard.GetDataPath(), "x.Inventory.prepricing");
            string other = Path.Combine(Dashboard.GetDataPath(), "x.Other.prepricing");
            File.WriteAllText(priced, "");
            File.WriteAllText(other, "");
            // Values the start is expected to rewrite; the assertions below read them back
            // afterwards.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Drivers\BuiltIn\ScanDelay"))
                k.SetValue("Dll", "ScanDelay.dll");
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Software\Scanner\Params\Plugin"))
            {
                k.SetValue("Delay", 4000000, RegistryValueKind.DWord);
                k.SetValue("Timeout", 5, RegistryValueKind.DWord);
                k.SetValue("Flags", 7, RegistryValueKind.DWord);
            }
            Environment.SetEnvironmentVariable("VALBERIO_DEVICE_TYPE", "P380");
            Environment.SetEnvironmentVariable("COREDLL_SERIAL", "SN4711");
            try
            {
                Program.Running(() => 0);
            }
            finally
            {
                // Cleared even on failure, so the later tests run without a device type or serial.
                Environment.SetEnvironmentVariable("VALBERIO_DEVICE_TYPE", null);
                Environment.SetEnvironmentVariable("COREDLL_SERIAL", null);
                File.Delete(priced);
                File.Delete(other);
            }

            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"Drivers\BuiltIn\ScanDelay"))
                Assert.Equal("Scanner.dll", k.GetValue("Dll"));
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"Software\Scanner\Params\Plugin"))
            {
                Assert.Equal(16278, k.GetValue("Delay"));
                Assert.Equal(0, k.GetValue("Timeout"));
                // Flags is left as it was set above.
                Assert.Equal(7, k.GetValue("Flags"));
            }
            DataFileXML.DataFile marked = DataFileXML.LoadFromPath(Dashboard.GetExePath()).Files.Single();
            Assert.Equal(priced, marked.Name);
            Assert.Equal(1, marked.Rows);
            DeviceInfoXML info = DeviceInfoXML.LoadFromPath(Dashboard.GetExePath());
            Assert.Equal("SN4711", info.SerialNum);
            Assert.Equal("1.0", info.DCVersion);
            Assert.Equal("de-DE", info.Lang);
        }

        [Fact]
        public void AUtilityTileStartsItsProgramAndTheMenuStaysUsable()
        {
            string marker = Path.Combine(Path.GetTempPath(), "utility" + Guid.NewGuid().ToString("N"));
            string utility = marker + ".sh";
            File.WriteAllText(utility, "#!/bin/sh\ntouch " + marker + "\n");
            // The script has to be executable before the utility tile can start it.
            Process.Start("chmod", "+x " + utility).WaitForExit();
            DCSuiteXML suite = new DCSuiteXML();
            AppInfo app = Program.CaptureApp("Utility", 1);
            app.AppType = AppType.DeviceUtility;
            app.Driver = utility;
            suite.Apps.Add(app);
            // apps whose control cannot be made (an unknown driver), with and without a data file
            for (byte i = 2; i <= 3; i++)
            {
                AppInfo broken = Program.CaptureApp("Broken" + i, i);
                broken.AppType = AppType.Custom_DLL;
                broken.Driver = "NoSuchControl";
                // One broken app has a data file and no fields, the other has fields and a locked
                // data file.
                broken.LockDataFile = i == 3;
                if (i == 2)
                    broken.Fields.Clear();
                suite.Apps.Add(broken);
            }
            suite.SaveToPath(Dashboard.GetExePath());

            // The menu counts as usable when no Delay is running and the main menu is active and
            // not disposed.
            Func<bool> menuUsable = () => !Delay.Yes && Dashboard.GetActiveAppControl() is MainMenuLogic
                && !((Control)Dashboard.GetActiveAppControl().App).IsDisposed;
            Program.WithProgram(() =>
            {
                // Tile 0 is the utility; clicking it must leave the menu usable at once, without
                // waiting for the program.
                Assert.True(Program.OnUI(() => { Dashboard.AppClicked(0); return menuUsable(); }));
                for (int i = 1; i <= 2; i++)
                {
                    // Each broken app must raise at least one popup, closed here, and the menu
                    // must survive it.
                    Assert.NotEmpty(Program.Popups(() => Program.OnUI(() => { Dashboard.AppClicked(i); return 0; })));
                    Assert.True(Program.OnUI(menuUsable), "the menu is gone after app " + i);
                }
            });
            // The utility runs on its own, so its marker file may appear only after the program
            // has closed.
            Assert.True(Program.WaitFor(() => File.Exists(marker)));
        }

        class JourneysConfig : VALBERIOAppConfig
        {
            /// <summary>
            /// This acronym is what makes IsJourneys true below.
            /// </summary>
            public override string GetAcronym() { return "Journeys"; }
        }

        [Fact]
        public void JourneysOpensAnAppOnADataFileInViewOrEditMode()
        {
            DCSuiteXML suite = new DCSuiteXML();
            AppInfo app = Program.CaptureApp("Bins", 1);
            suite.Apps.Add(app);
            suite.SaveToPath(Dashboard.GetExePath());
            Directory.CreateDirectory(Dashboard.GetDataPath());
            string file = Path.Combine(Dashboard.GetDataPath(), "Bins" + Guid.NewGuid().ToString("N") + ".db");

            bool[] enabled = Program.Running(new JourneysConfig(), () =>
            {
                Assert.True(Dashboard.IsJourneys());
                Func<bool> fieldsEnabled = () =>
                {
                    Control view = (Control)Dashboard.GetActiveAppControl().App;
                    // The first TextBoxPlus anywhere in the view, however deeply nested.
                    return Descendants(view).OfType<TextBoxPlus>().First().Enabled;
                };
                Assert.True(Dashboard.LoadJourneysViewApp(file, false, app));
                bool inView = fieldsEnabled();
                Assert.True(Dashboard.LoadJourneysEditApp(file, true, app, "B1"));
                // a file that cannot be opened leaves the app before it active and whole
                AppControlAbs edit = Dashboard.GetActiveAppControl();
                // A file in a folder that does not exist, so it cannot be opened.
                string missing = Path.Combine(file + ".none", "x.db");
                Assert.Equal(2, Program.Popups(() =>
                {
                    Assert.False(Dashboard.LoadJourneysViewApp(missing, false, app));
                    Assert.False(Dashboard.LoadJourneysEditApp(missing, true, app, "B1"));
                }).Count);
                Assert.Same(edit, Dashboard.GetActiveAppControl());
                Assert.False(((Control)edit.App).IsDisposed);
                return new[] { inView, fieldsEnabled() };
            });

            // Fields are disabled in view mode and enabled in edit mode.
            Assert.Equal(new[] { false, true }, enabled);
        }

        static IEnumerable<Control> Descendants(Control c)
        {
            // Depth first, each control before its children.
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in Descendants(child))
                    yield return d;
            }
        }
    }
}
