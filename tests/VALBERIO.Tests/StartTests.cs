using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Model;
using VALBERIO.WinCE;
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
            Thread ui = new Thread(() => Dashboard.Run(new VALBERIOAppConfig()));
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try
            {
                Assert.True(WaitFor(() => Dashboard.GetActiveAppControl() is MainMenuLogic), "no main menu");
                return OnUI(whileRunning);
            }
            finally
            {
                Dashboard.OnClose(false);
                Assert.True(ui.Join(10000), "the program did not close");
                Dashboard.SetActiveAppControl(null);
            }
        }

        public static T OnUI<T>(Func<T> f)
        {
            Form main = (Form)Dashboard._mainView;
            return (T)main.Invoke(f);
        }

        public static bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            return done();
        }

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

    public class StartTests : IDisposable
    {
        readonly string suiteFile = Path.Combine(Dashboard.GetExePath(), DCSuiteXML.FileName);
        readonly string saved;

        public StartTests()
        {
            saved = File.Exists(suiteFile) ? File.ReadAllText(suiteFile) : null;
        }

        public void Dispose()
        {
            if (saved != null)
                File.WriteAllText(suiteFile, saved);
            else
                File.Delete(suiteFile);
        }

        [Fact]
        public void TheStartShowsATileForEachAppOfTheSuiteInTheirOrder()
        {
            DCSuiteXML suite = new DCSuiteXML();
            suite.Apps.Add(Program.CaptureApp("Second", 2));
            suite.Apps.Add(Program.CaptureApp("First", 1));
            suite.SaveToPath(Dashboard.GetExePath());

            List<string> tiles = Program.Running(() =>
                ((Control)Dashboard.GetActiveAppControl().App).Controls.OfType<CntrlAppButton>().Select(t => t.Text).ToList());

            Assert.Equal(new[] { "First app", "Second app" }, tiles);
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

            DCSuiteXML read = DCSuiteXML.LoadFromPath__(dir);
            Assert.Null(read.SortApps());
            Assert.Equal("9000", read.SuiteInfo.ServerPort);
            Assert.Equal("configure", read.SuiteInfo.Btns.Single().Link);
            AppInfo app = read.Apps.Single();
            Assert.Equal("Inventory app", app.FriendlyName);
            Assert.Equal("Item", app.Fields.Single().CaptureName);
            Assert.Equal(ControlType.LargeTextBox, app.Fields.Single().CntrlType);

            read.Apps.Add(Program.CaptureApp("No fields", 2));
            read.Apps[1].Fields.Clear();
            Assert.NotNull(read.SortApps());
            Assert.Null(DCSuiteXML.LoadFromPath__(Path.Combine(dir, "none")));
        }

        [Fact]
        public void TheDataAndLicenceFoldersSitBesideTheExeFolder()
        {
            string exe = Dashboard.GetExePath();
            Assert.True(Directory.Exists(exe));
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
                Assert.False(second.Create("VALBERIOTestsInstance"));
            }
            using (CEMutex again = new CEMutex())
                Assert.True(again.Create("VALBERIOTestsInstance"));
        }
    }
}
