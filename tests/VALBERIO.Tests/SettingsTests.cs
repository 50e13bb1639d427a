using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Model;
using Xunit;

namespace VALBERIO.Tests
{
    using Dashboard = VALBERIO.Dashboard.Dashboard;

    public class SettingsTests : SuiteFileKept
    {
        /// <summary>
        /// Reaches Control's protected OnMouseDown/OnMouseUp and FormPopup's private lblMsg,
        /// tbInput and HandleKeyPress.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// As an answer to Answering, this cancels the popup: it sends key 27 instead of Enter.
        /// </summary>
        const string Esc = "\u001b";

        /// <summary>
        /// Writes the suite file beside the exe; SuiteFileKept puts the one there before back
        /// afterwards. Only a "Configure" button gets a link, to the stub program under the test
        /// root. The one capture app gives the main menu a tile.
        /// </summary>
        static void Suite(string password, params string[] buttons)
        {
            DCSuiteXML suite = new DCSuiteXML();
            suite.SuiteInfo.SettingsPW = password;
            foreach (string b in buttons)
                suite.SuiteInfo.Btns.Add(new SettingsBtn(b) { Link = b == "Configure" ? Path.Combine(SyncTests.Root(), "stubs", "bin", "Configure") : "" });
            suite.Apps.Add(Program.CaptureApp("Inventory", 1));
            suite.SaveToPath(Dashboard.GetExePath());
        }

        // The main menu's Settings button, as the user taps it; the settings screen's buttons.
        static List<SettingsButton> OpenSettings()
        {
            // Called on the main menu's view, so the menu must be the active control when this
            // runs.
            Program.OnUI(() => { ((IDashView)Dashboard.GetActiveAppControl().App).SettingsBtnPressed(); return 0; });
            Assert.IsType<SettingsApp>(Dashboard.GetActiveAppControl());
            return Program.OnUI(() => ((Control)Dashboard.GetActiveAppControl().App).Controls.OfType<SettingsButton>().ToList());
        }

        /// <summary>
        /// Sends both halves of a tap, down then up, at (5,5) with the left button.
        /// </summary>
        static void Tap(Control c)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            Program.OnUI(() =>
            {
                typeof(Control).GetMethod("OnMouseDown", Any).Invoke(c, new object[] { e });
                typeof(Control).GetMethod("OnMouseUp", Any).Invoke(c, new object[] { e });
                return 0;
            });
        }

        static bool MainVisible()
        {
            return Program.OnUI(() => ((Form)Dashboard._mainView).Visible);
        }

        // Runs a on the UI thread and answers each popup that comes up with the next answer
        // (typed, then Enter; Esc cancels); returns the popups' messages.
        static List<string> Answering(Action a, params string[] answers)
        {
            // Added to only inside f.Invoke on the UI thread, and read only after the answering
            // thread has been joined.
            List<string> shown = new List<string>();
            bool done = false;
            Thread answer = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    FormPopup f = null;
                    try
                    {
                        // OpenForms can change while it is enumerated and then throws; the next
                        // pass tries again.
                        f = Application.OpenForms.OfType<FormPopup>().FirstOrDefault(p => p.Visible);
                    }
                    catch (InvalidOperationException) { }
                    if (f != null)
                    {
                        // Popups beyond the given answers get an empty text, sent with Enter.
                        string text = shown.Count < answers.Length ? answers[shown.Count] : "";
                        // Invoke blocks this thread. It can run only because a popup raised by a
                        // keeps the UI thread pumping messages while OnUI waits on a.
                        f.Invoke((Action)(() =>
                        {
                            shown.Add(((Label)typeof(FormPopup).GetField("lblMsg", Any).GetValue(f)).Text.Trim());
                            ((TextBox)typeof(FormPopup).GetField("tbInput", Any).GetValue(f)).Text = text;
                            typeof(FormPopup).GetMethod("HandleKeyPress", Any, null, new[] { typeof(KeyPressEventArgs) }, null)
                                .Invoke(f, new object[] { new KeyPressEventArgs(text == Esc ? (char)27 : '\r') });
                        }));
                        // Waits for the answered popup to hide, so the same popup is not answered
                        // twice and the answers stay in order.
                        Program.WaitFor(() => !f.Visible);
                    }
                    Thread.Sleep(20);
                }
            });
            // Background, so an answering thread that hangs cannot keep the test process alive.
            answer.IsBackground = true;
            answer.Start();
            try { Program.OnUI(() => { a(); return 0; }); }
            finally { Volatile.Write(ref done, true); answer.Join(); }
            return shown;
        }

        [Fact]
        public void TheSettingsScreenShowsTheSuitesButtonsThenExitAndHomeGoesBack()
        {
            Suite("", "Calibrate", "ExitApp", "Nonsense", "Configure", "ShutDown");
            Program.WithProgram(() =>
            {
                List<SettingsButton> btns = OpenSettings();
                // "Nonsense" is left out, and "ExitApp" shows as "Exit to OS" last, whatever its
                // place in the suite.
                Assert.Equal(new[] { "Calibrate", "Configure", "Shut Down", "Exit to OS" }, btns.Select(b => b.Text));
                Assert.Equal(new uint[] { 1, 4, 5, 99 }, btns.Select(b => b.Index));
                Assert.True(btns.All(b => b.Pressed != null));

                // Shut down asks first; Cancel keeps the dashboard.
                List<string> asked = Answering(() => Tap(btns[2]), Esc);
                Assert.Equal(new[] { "Warning: shut the device down?" }, asked);
                Assert.True(MainVisible());

                // The home button is the settings screen's only PictureBox.
                Control home = Program.OnUI(() => ((Control)Dashboard.GetActiveAppControl().App).Controls.OfType<PictureBox>().Single());
                Tap(home);
                Assert.True(Program.WaitFor(() => Dashboard.GetActiveAppControl() is MainMenuLogic), "home did not return to the menu");
            });
        }

        [Fact]
        public void ConfigureHidesTheDashboardWhileItsProgramRuns()
        {
            // WaitFor gives the dashboard about 10 s (200 × 50 ms) to come back, so the run set
            // here must end well within that.
            Environment.SetEnvironmentVariable("CONFIGURE_SECONDS", "3");
            Suite("", "Configure");
            Program.WithProgram(() =>
            {
                SettingsButton configure = OpenSettings().First();
                // Configure has no password to ask, so no popup comes up.
                Assert.Empty(Answering(() => Tap(configure)));
                SettingsApp app = (SettingsApp)Dashboard.GetActiveAppControl();
                Assert.True(Program.WaitFor(() => !MainVisible()), "the dashboard stayed in front");
                // Delay.SuperYes is 1 while the program runs and 0 again once the dashboard is
                // back.
                Assert.Equal(1, Delay.SuperYes);
                Assert.True(Program.WaitFor(() => MainVisible()), "the dashboard did not come back");
                Assert.True(Program.OnUI(() => ((Control)app.App).Enabled));
                Assert.Equal(0, Delay.SuperYes);
                Assert.Null(app.LaunchedProcess);
            });
        }

        [Fact]
        public void ExitToTheOsTakesOnlyTheSettingsPassword()
        {
            // There are no buttons in the suite, yet Exit to OS is still shown, as the last
            // button.
            Suite("4321");
            Program.WithProgram(() =>
            {
                SettingsButton exit = OpenSettings().Last();
                // The second answer, "" with Enter, closes the wrong-password popup.
                List<string> shown = Answering(() => Tap(exit), "1234", "");
                Assert.Equal(new[] { "Warning: type the settings password.", "Warning: wrong password." }, shown);
                Assert.True(MainVisible());

                Answering(() => Tap(exit), "4321");
                Assert.True(Program.WaitFor(() => !MainVisible()), "the dashboard did not give way to the OS");
                Assert.True(exit.Closing);
            });
        }

        [Fact]
        public void OnlyTheSecretKeysThenEnterShowTheSerialAndMac()
        {
            Suite("");
            Program.WithProgram(() =>
            {
                OpenSettings();
                AppControlAbs app = Dashboard.GetActiveAppControl();
                // Keys go through the active control's key preview, as typed keys would.
                Action<string> type = keys => { foreach (char c in keys) app.OnKeyPressPreview(c); };
                // Any other keys followed by Enter show nothing.
                Assert.Empty(Answering(() => type("ab\r")));
                List<string> shown = Answering(() => type("9@1@2@3\r"));
                Assert.Single(shown);
                Assert.StartsWith("SN[", shown[0]);
                Assert.Contains("WIFI-MAC[", shown[0]);
            });
        }
    }
}
