using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Model;
using VALBERIO.Network;
using Xunit;

namespace VALBERIO.Tests
{
    using Dashboard = VALBERIO.Dashboard.Dashboard;

    /// <summary>
    /// The sync server stand-in (stubs/syncserver.py) on a free port of 127.0.0.1, with a folder
    /// of its own.
    /// </summary>
    sealed class SyncServer : IDisposable
    {
        /// <summary>
        /// Started in the constructor and killed in Dispose before its folder is deleted.
        /// </summary>
        readonly Process proc;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "syncsrv" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public readonly List<string> Log = new List<string>();

        public SyncServer(bool keep)
        {
            // Port 0 lets the stub pick a free port; --keep is passed only when asked for.
            ProcessStartInfo psi = new ProcessStartInfo("python3",
                "\"" + Path.Combine(SyncTests.Root(), "stubs", "syncserver.py") + "\" --port 0 --root \"" + Dir + "\"" + (keep ? " --keep" : ""));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            proc = Process.Start(psi);
            string first = proc.StandardOutput.ReadLine();
            // The first output line must end in ":<port>"; everything after the last colon is
            // parsed as the port.
            Port = int.Parse(first.Substring(first.LastIndexOf(':') + 1));
            // Keeps draining stdout so the stub never stalls on a full pipe; the lines go to Log.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = proc.StandardOutput.ReadLine()) != null)
                    lock (Log) Log.Add(line);
            });
            // A background thread, so a reader blocked on ReadLine does not keep the test process
            // alive.
            reader.IsBackground = true;
            reader.Start();
        }

        public void Dispose()
        {
            // The stub is stopped before its folder is removed, since it may still have files open
            // there.
            if (!proc.HasExited)
                proc.Kill();
            proc.Dispose();
            Directory.Delete(Dir, true);
        }
    }

    public class SyncTests : IDisposable
    {
        readonly string exe = Dashboard.GetExePath();
        readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();
        readonly List<string> made = new List<string>();

        /// <summary>
        /// Walks up from the test binaries until a folder holding stubs/syncserver.py is found;
        /// past the drive root this ends in an exception.
        /// </summary>
        public static string Root()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "syncserver.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public SyncTests()
        {
            // The device sends these two files first; the session may replace the first.
            foreach (string name in new[] { "WS8800Setting.xml", DeviceInfoXML.GetFilenameForNonSaveDeletePurpose(), DCSuiteXML.FileName })
            {
                // Files already present are kept byte for byte and written back in Dispose; absent
                // ones are listed in made and deleted there.
                string file = Path.Combine(exe, name);
                if (File.Exists(file))
                    saved[file] = File.ReadAllBytes(file);
                else
                    made.Add(file);
            }
            // Minimal placeholder content, which the device-side tests compare against verbatim.
            File.WriteAllText(Path.Combine(exe, "WS8800Setting.xml"), "<WS8800Setting />");
            File.WriteAllText(Path.Combine(exe, DeviceInfoXML.GetFilenameForNonSaveDeletePurpose()), "<DeviceInfoXML />");
            Directory.CreateDirectory(Dashboard.GetDataPath());
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, byte[]> f in saved)
                File.WriteAllBytes(f.Key, f.Value);
            foreach (string f in made)
                File.Delete(f);
        }

        /// <summary>
        /// Writes size bytes counting 0, 1, 2 and wrapping at 256, so 300 bytes end with 0..43, and
        /// registers the file for deletion.
        /// </summary>
        string DataFile(string name, int size)
        {
            string file = Path.Combine(Dashboard.GetDataPath(), name);
            File.WriteAllBytes(file, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            made.Add(file);
            return file;
        }

        static LookupFileEx Lookup(string name)
        {
            LookupFileEx lookup = new LookupFileEx();
            // "SyncItems.db" becomes "SyncItems.csv".
            lookup.OrigFileName = Path.ChangeExtension(name, ".csv");
            lookup.RealFileName = name;
            return lookup;
        }

        /// <summary>
        /// Status lines are kept as they are and step lines get two leading spaces, which the
        /// assertions rely on.
        /// </summary>
        static List<string> Run(ServerFileSyncHandler handler, params object[] tasks)
        {
            List<string> said = new List<string>();
            handler.OnStatus = said.Add;
            handler.OnStep = s => said.Add("  " + s);
            handler.Run(new List<object>(tasks));
            // Run is expected to return only once the whole session is over.
            Assert.False(handler.IsRunning);
            return said;
        }

        [Fact]
        public void ASessionUploadsADataFileAndALookup()
        {
            using (SyncServer server = new SyncServer(false))
            {
                // i * 7 wraps at 256, so the lookup differs from the one-byte copy already on the
                // server.
                byte[] lookup = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(Path.Combine(server.Dir, "lookups", "SyncItems.db"), new byte[] { 1 });
                File.WriteAllBytes(Path.Combine(exe, "SyncItems.db"), lookup);
                File.WriteAllText(Path.Combine(server.Dir, "WS8800Setting.xml"), "<WS8800Setting Store=\"2\" />");
                string data = DataFile("Count.Inventory.db", 5000);
                byte[] sent = File.ReadAllBytes(data);
                // Registered only after writing, since the constructor did not save a copy of this
                // file.
                made.Add(Path.Combine(exe, "SyncItems.db"));

                List<string> said = Run(new ServerFileSyncHandler("127.0.0.1", server.Port.ToString()),
                    new DCDataFileDevice(data), Lookup("SyncItems.db"));

                Assert.Equal(2, said.Count(s => s == "File uploaded!"));
                Assert.Equal("  File upload finished!", said.Last());
                Assert.Equal(sent, File.ReadAllBytes(Path.Combine(server.Dir, "uploads", "Count.Inventory.db")));
                Assert.False(File.Exists(data), "the server asked for the local copy to go");
                Assert.Equal(lookup, File.ReadAllBytes(Path.Combine(server.Dir, "lookups", "SyncItems.db")));
                Assert.Equal("<WS8800Setting Store=\"2\" />", File.ReadAllText(Path.Combine(exe, "WS8800Setting.xml")));
                Assert.Equal("<DeviceInfoXML />", File.ReadAllText(Path.Combine(server.Dir, "device", "DeviceInfo.xml")));
            }
        }

        [Fact]
        public void AFailedTaskGoesOnToTheNextItemAndTheFileStaysUnlessTheServerSaysSo()
        {
            // With --keep the server never asks for the local copy to be deleted.
            using (SyncServer server = new SyncServer(true))
            {
                string data = DataFile("Kept.Inventory.db", 100);
                List<string> said = Run(new ServerFileSyncHandler("127.0.0.1", server.Port.ToString()),
                    Lookup("Missing.db"), new DCDataFileDevice(data));

                Assert.Contains("Put failed", said);
                Assert.Contains("  No lookup file Missing.db", said);
                Assert.Equal(1, said.Count(s => s == "File uploaded!"));
                Assert.True(File.Exists(data));
                Assert.True(File.Exists(Path.Combine(server.Dir, "uploads", "Kept.Inventory.db")));
                Assert.False(File.Exists(Path.Combine(exe, "Missing.db")));
            }
        }

        [Fact]
        public void AFrameWithAWrongEchoEndsTheSession()
        {
            // A server that acknowledges the opening frames and then echoes the wrong length.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int frames = 0;
            Thread srv = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                using (NetworkStream s = c.GetStream())
                {
                    byte[] head = new byte[4];
                    // The first two frames are acknowledged by echoing their own 4-byte length
                    // header.
                    for (int n = 0; n < 2; n++)
                    {
                        ReadAll(s, head);
                        ReadAll(s, new byte[BitConverter.ToInt32(head, 0)]);
                        s.Write(head, 0, 4);
                    }
                    // Eight more bytes are read here without reply before file frames begin.
                    ReadAll(s, new byte[8]);
                    while (ReadAll(s, head))
                    {
                        frames++;
                        ReadAll(s, new byte[BitConverter.ToInt32(head, 0)]);
                        // Each later frame gets -1 as its echo, which never matches a real length.
                        s.Write(BitConverter.GetBytes(-1), 0, 4);
                    }
                }
            });
            srv.Start();
            string a = DataFile("A.Inventory.db", 10), b = DataFile("B.Inventory.db", 10);
            List<string> said = Run(new ServerFileSyncHandler("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port.ToString()),
                new DCDataFileDevice(a), new DCDataFileDevice(b));
            // The server thread must finish within ten seconds, that is, the client closed the
            // connection.
            Assert.True(srv.Join(10000));
            listener.Stop();

            // Only one frame arrives: the session stops at the first bad echo and does not try the
            // second file.
            Assert.Equal(1, frames);
            Assert.DoesNotContain("  File upload finished!", said);
            Assert.True(File.Exists(a) && File.Exists(b));
        }

        /// <summary>
        /// Returns false when the stream ends before buf is full, because Read then returns 0.
        /// </summary>
        static bool ReadAll(Stream s, byte[] buf)
        {
            int got = 0, n;
            while (got < buf.Length && (n = s.Read(buf, got, buf.Length - got)) > 0)
                got += n;
            return got == buf.Length;
        }

        [Fact]
        public void WithoutALicenceTheSyncAppListsTheFilesButSendsNothing()
        {
            string rs8 = Path.Combine(Dashboard.GetLicPath(), "Test.RS8");
            Directory.CreateDirectory(Dashboard.GetLicPath());
            // A licence file whose content is not a valid licence.
            File.WriteAllText(rs8, "not a licence");
            made.Add(rs8);
            using (SyncServer server = new SyncServer(false))
            {
                DCSuiteXML suite = new DCSuiteXML();
                suite.SuiteInfo.ServerIP = "127.0.0.1";
                suite.SuiteInfo.ServerPort = server.Port.ToString();
                AppInfo app = new AppInfo();
                app.AppName = "Sync";
                app.FriendlyName2 = "Sync";
                app.AppType = AppType.Custom_DLL;
                app.Driver = "NetSyncControl";
                app.AppOrder = 1;
                suite.Apps.Add(app);
                suite.Apps.Add(Program.CaptureApp("Inventory", 2));
                suite.SaveToPath(exe);
                string data = DataFile("Day.Inventory.db", 10);
                // Named by DataLogic.make, so it is listed under the app it belongs to.
                DataFile(DataLogic.make("Lookup"), 10);   // a locked app's default data file

                Program.WithProgram(() =>
                {
                    Assert.False(Program.OnUI(() =>
                        ((Control)Dashboard.GetActiveAppControl().App).Controls.OfType<IDCUplinkTile>().Single().Licensed));
                    Program.OnUI(() => { Dashboard.AppClicked(0); return 0; });
                    Assert.True(Program.WaitFor(() => Dashboard.GetActiveAppControl() is NetSyncControl), "the sync app did not open");
                    INetSyncView view = (INetSyncView)Dashboard.GetActiveAppControl().App;
                    Label lic = (Label)typeof(Network_Sync).GetField("lblLic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                    Assert.Equal("No DC uplink licence.", Program.OnUI(() => lic.Visible ? lic.Text : null));
                    List<string> listed = Program.OnUI(() => view.GetItems().Select(i => i.Text).ToList());
                    Assert.Contains("Day (Inventory)", listed);
                    Assert.Contains("Lookup (Lookup)", listed);
                    // A tap on the second row unticks the second file; a tap below the last row selects none.
                    OwnerDrawnListBox files = (OwnerDrawnListBox)typeof(Network_Sync).GetField("lstFiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                    MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                    // Sends a left click at x = 30 through the protected OnMouseDown and returns
                    // the resulting selection.
                    Func<int, int> tap = y => { down.Invoke(files, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 30, y, 0) }); return files.SelectedIndex; };
                    // With 18-pixel rows, y = 27 falls within the second row, index 1.
                    Assert.Equal(1, Program.OnUI(() => tap(27)));
                    Assert.Equal(new[] { true, false }, Program.OnUI(() => view.GetItems().Take(2).Select(i => i.Checked).ToArray()));
                    // 18 pixels per row times the row count, plus 5, is just below the last row.
                    Assert.Equal(-1, Program.OnUI(() => tap(18 * listed.Count + 5)));

                    Program.OnUI(() => { view.Btn2Click(); return 0; });
                    // Gives a sync that was wrongly started time to reach the server; an empty
                    // server log means no connection was made.
                    Thread.Sleep(1000);
                    Assert.False(view.IsRunning());
                });
                lock (server.Log)
                    Assert.Empty(server.Log);
                Assert.True(File.Exists(data));
            }
        }

        [Fact]
        public void StreamHelperEchoesAWholeFrameOnlyAndChecksTheEcho()
        {
            byte[] task = SerializeHelp.Serialize(new ServerTask { Type = SvrTaskType.PutLookupFile, Message = "x", Result = SvrTaskResult.Success });
            // A frame is a 4-byte length prefix followed by that many bytes.
            byte[] frame = BitConverter.GetBytes(task.Length).Concat(task).ToArray();

            Duplex whole = new Duplex(frame);
            ServerTask read = StreamHelper.ReadObject<ServerTask>(whole, 16);
            Assert.Equal("x", read.Message);
            Assert.True(read.HasResult(SvrTaskResult.Success));
            // Only the length header is echoed back, not the body.
            Assert.Equal(frame.Take(4), whole.Written);

            Duplex cut = new Duplex(frame.Take(frame.Length - 1).ToArray());
            // One byte short gives null and no echo at all.
            Assert.Null(StreamHelper.ReadObject<ServerTask>(cut, 16));
            Assert.Empty(cut.Written);

            // The folder of this target does not exist.
            string target = Path.Combine(Path.GetTempPath(), "none" + Guid.NewGuid().ToString("N"), "f.db");
            Duplex save = new Duplex(frame);
            Assert.NotNull(StreamHelper.SaveFileFromStream(save, target, 16));
            Assert.Empty(save.Written);

            // An echo equal to the length written, 3, passes; a different value or a short 2-byte
            // echo fails.
            Assert.True(StreamHelper.WriteBytesVerified(new Duplex(BitConverter.GetBytes(3)), new byte[3], 2, null, 0, true));
            Assert.False(StreamHelper.WriteBytesVerified(new Duplex(BitConverter.GetBytes(4)), new byte[3], 2, null, 0, true));
            Assert.False(StreamHelper.WriteBytesVerified(new Duplex(new byte[2]), new byte[3], 2, null, 0, true));
        }

        /// <summary>
        /// A stream whose reads come from the given bytes and whose writes are kept.
        /// </summary>
        sealed class Duplex : Stream
        {
            readonly MemoryStream input;
            public readonly List<byte> Written = new List<byte>();
            public Duplex(byte[] incoming) { input = new MemoryStream(incoming); }
            public override int Read(byte[] buffer, int offset, int count) { return input.Read(buffer, offset, count); }
            public override void Write(byte[] buffer, int offset, int count) { Written.AddRange(buffer.Skip(offset).Take(count)); }
            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }
            public override bool CanSeek { get { return false; } }
            /// <summary>
            /// Length and Position throw, so the helpers under test must not seek or measure the
            /// stream.
            /// </summary>
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}
