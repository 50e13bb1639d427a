// Device layer (issue 9): scans through Scanner and the model classes, fed by the scanner stand-in
// (stubs/scanner/feeder.py, a pty linked as "COM1:") and the coredll stand-in (device files under
// $COREDLL_DEVROOT). The pty needs the test host started with LD_PRELOAD=<...>/libptyfix.so.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using VALBERIO.Dashboard;
using VALBERIO.WinCE;
using Xunit;

namespace VALBERIO.Tests
{
    /// <summary>
    /// These tests share process environment variables and Scanner's statics. xUnit runs one
    /// collection's tests one after another.
    /// </summary>
    [Collection("Device")]
    public class DeviceTests : IDisposable
    {
        private readonly string m_devroot;

        public DeviceTests()
        {
            // xUnit builds a new instance per test, so each test gets its own device folder.
            m_devroot = Path.Combine(Path.GetTempPath(), "valberio-dev-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_devroot);
            Environment.SetEnvironmentVariable("COREDLL_DEVROOT", m_devroot);
        }

        public void Dispose()
        {
            // Stop comes first, so the scanner is closed before its device folder is removed.
            Scanner.Stop();
            Environment.SetEnvironmentVariable("VALBERIO_DEVICE", null);
            Environment.SetEnvironmentVariable("COREDLL_DEVROOT", null);
            try { Directory.Delete(m_devroot, true); } catch { }
        }

        [Fact]
        public void SerialScanArrivesTrimmedOnTheUiThreadAndFeedbackReachesTheDevices()
        {
            Environment.SetEnvironmentVariable("VALBERIO_DEVICE", "Intermec_LDX10");
            using (Feeder feeder = new Feeder("COM1:"))
            {
                List<string> got = new List<string>();
                int thread = -1;
                // The thread id is recorded to check that the callback runs on the test thread;
                // this only happens while Pump runs DoEvents.
                Scanner.Start(delegate(string s) { got.Add(s); thread = Thread.CurrentThread.ManagedThreadId; });

                // The feeder sends the barcode with a trailing newline, and the callback must get
                // it without.
                feeder.Scan("0123456789012");
                Assert.True(Pump(delegate { return got.Count == 1; }, 5000), "no scan arrived");
                Assert.Equal("0123456789012", got[0]);
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);

                // Not re-armed: the next barcode is dropped; after ResetScanned the next one comes.
                feeder.Scan("4711");
                // This wait is expected to time out, and its result is ignored.
                Pump(delegate { return got.Count > 1; }, 800);
                Assert.Single(got);
                Scanner.ResetScanned();
                feeder.Scan("4712");
                Assert.True(Pump(delegate { return got.Count == 2; }, 5000), "no scan after ResetScanned");
                Assert.Equal("4712", got[1]);

                // Good: green tint, good sound, tint off; bad: red tint, bad sound, tint off.
                string command = Path.Combine(m_devroot, "-217965961");
                string sound = Path.Combine(m_devroot, "-217965957");
                Scanner.GoodScanAction();
                // Each action writes two 8-byte packets, so the file grows by 16 per action.
                Assert.True(Pump(delegate { return Length(command) == 16; }, 3000), "no good-scan packets");
                Scanner.BadScanAction();
                Assert.True(Pump(delegate { return Length(command) == 32; }, 3000), "no bad-scan packets");
                Assert.Equal(new byte[] { 4, 2, 0, 0, 0, 0, 0, 0, 4, 0, 0, 0, 0, 0, 0, 0,
                                          4, 1, 0, 0, 0, 0, 0, 0, 4, 0, 0, 0, 0, 0, 0, 0 }, File.ReadAllBytes(command));
                // One byte per sound: the good one, then the bad one.
                Assert.Equal(new byte[] { (byte)VALBERIO.WinCE.LDX10.Sound.Good, (byte)VALBERIO.WinCE.LDX10.Sound.Bad }, File.ReadAllBytes(sound));
                Scanner.Stop();
            }
        }

        [Fact]
        public void NonSerialScanDeliversOneBarcodeUntilReArmed()
        {
            Environment.SetEnvironmentVariable("VALBERIO_DEVICE", "Unitech_M7225");
            // The port file is created empty, so whatever the scanner writes to it can be checked
            // by length and content.
            File.WriteAllBytes(Path.Combine(m_devroot, "CKM1:"), new byte[0]);
            List<string> got = new List<string>();
            Scanner.Start(delegate(string s) { got.Add(s); });

            DriverScan("4711");
            Assert.True(Pump(delegate { return got.Count == 1; }, 5000), "no scan arrived");
            Assert.Equal("4711", got[0]);

            DriverScan("4712");
            Pump(delegate { return got.Count > 1; }, 800);
            Assert.Single(got);

            Scanner.ResetScanned();
            DriverScan("4713");
            Assert.True(Pump(delegate { return got.Count == 2; }, 5000), "no scan after ResetScanned");
            Assert.Equal("4713", got[1]);

            // The good-scan blink goes to the side scanner's port.
            Scanner.GoodScanAction();
            // The blink is the single byte 'G' that starts the content checked below.
            Assert.True(Pump(delegate { return Length(Path.Combine(m_devroot, "CKM1:")) == 1; }, 3000), "no blink");
            // A device event (a blink and a vibration) sends the same bytes on each run.
            VALBERIO.WinCE.M7225.DeviceEvent deviceEvent = new VALBERIO.WinCE.M7225.DeviceEvent();
            deviceEvent.AddBlink((VALBERIO.WinCE.M7225.BlinkColor)0x52);
            deviceEvent.SetVibrateDuration(100);
            deviceEvent.Run();
            deviceEvent.Run();
            // Each Run appends the same three bytes after the 'G'.
            Assert.Equal(new byte[] { (byte)'G', 0x52, 0x56, 10, 0x52, 0x56, 10 }, File.ReadAllBytes(Path.Combine(m_devroot, "CKM1:")));
            Scanner.Stop();
        }

        [Fact]
        public void GlobalInitSwitchesTheWedgeAndTrigger()
        {
            Environment.SetEnvironmentVariable("VALBERIO_DEVICE", "Intermec_LDX10");
            Scanner.GlobalInit(true);
            // GlobalInit(true) sets Postamble and Enable to 0, and GlobalInit(false) sets both
            // back to 1.
            Assert.Equal(new object[] { 0, 0 }, ScannerSettings());
            Scanner.GlobalInit(false);
            Assert.Equal(new object[] { 1, 1 }, ScannerSettings());
        }

        [Fact]
        public void UnknownModelHasNoScannerAndTheExitPathHolds()
        {
            // An unknown model must let every call return without throwing; that alone is the
            // check.
            Environment.SetEnvironmentVariable("VALBERIO_DEVICE", "Nokia_3310");
            Scanner.Start(delegate(string s) { });
            Scanner.GoodScanAction();
            Scanner.ResetScanned();
            Scanner.GlobalInit(false);
        }

        /// <summary>
        /// What the scanner driver does for a scan: the barcode into its device file, then its event.
        /// </summary>
        private void DriverScan(string barcode)
        {
            // The barcode is written as NUL-terminated ASCII. OpenExisting throws if the event
            // does not exist yet, so Scanner.Start must have run first.
            File.WriteAllBytes(Path.Combine(m_devroot, "-217965433"), System.Text.Encoding.ASCII.GetBytes(barcode + "\0"));
            using (EventWaitHandle evt = EventWaitHandle.OpenExisting("-217965716"))
                evt.Set();
        }

        private static object[] ScannerSettings()
        {
            // OpenSubKey gives null for a missing key, so this needs GlobalInit to have written
            // the key.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("-217965750"))
                return new object[] { key.GetValue("Postamble"), key.GetValue("Enable") };
        }

        private static long Length(string path)
        {
            // -1 tells a missing file apart from an empty one.
            return File.Exists(path) ? new FileInfo(path).Length : -1;
        }

        /// <summary>
        /// Runs the message loop so the posted callbacks get delivered, and checks once more after
        /// the time runs out.
        /// </summary>
        private static bool Pump(Func<bool> done, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>
        /// The scanner stand-in, linked as the port in the working folder (where the program opens it).
        /// </summary>
        private sealed class Feeder : IDisposable
        {
            private readonly Process m_process;
            private readonly string m_link;
            private readonly string m_pipe;

            public Feeder(string port)
            {
                // Climbs parent folders, split on '/', until it finds the script.
                string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
                while (dir.Length > 0 && !File.Exists(Path.Combine(dir, "stubs/scanner/feeder.py")))
                    dir = dir.Substring(0, dir.LastIndexOf('/'));
                Assert.True(dir.Length > 0, "stubs/scanner/feeder.py not found");
                string folder = Environment.CurrentDirectory;
                m_link = Path.Combine(folder, port);
                // For "COM1:" the pipe is "COM1.scan" in the working folder.
                m_pipe = Path.Combine(folder, port.TrimEnd(':') + ".scan");
                ProcessStartInfo psi = new ProcessStartInfo("python3",
                    "\"" + Path.Combine(dir, "stubs/scanner/feeder.py") + "\" \"" + port + "\" \"" + folder + "\"");
                psi.UseShellExecute = false;
                m_process = Process.Start(psi);
                // The pipe file appearing is the sign that the process is ready. The wait is up to
                // 10 seconds.
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!File.Exists(m_pipe) && DateTime.Now < end)
                    Thread.Sleep(50);
                Assert.True(File.Exists(m_pipe), "the scanner stand-in did not start");
            }

            public void Scan(string barcode)
            {
                File.WriteAllText(m_pipe, barcode + "\n");
            }

            public void Dispose()
            {
                // Errors from Kill or the wait are ignored, so both files are still deleted.
                try { m_process.Kill(); m_process.WaitForExit(); } catch { }
                File.Delete(m_link);
                File.Delete(m_pipe);
            }
        }
    }
}
