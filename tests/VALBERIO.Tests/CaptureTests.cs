using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Database2;
using VALBERIO.Model;
using Xunit;
using FieldInfo = VALBERIO.Model.FieldInfo;

// The capture app (AppLogic + ControlLogic on the real VALBERIOApp view and a real SQLite file),
// the data-file chooser (DataLogic on CntrlDataFileSelect) and the header screen
// (HeaderScreenLogic on CntrlHeaderScreen), opened through Dashboard.DocLoaded as the program does.
public class CaptureTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    /// <summary>
    /// Each test body holds this lock, so no two of them drive Dashboard's statics or s_main at the
    /// same time.
    /// </summary>
    static readonly object padLock = new object();
    static FormMain s_main;

    static FieldInfo Fld(string name, byte order, ControlType ct, DefaultValType dvt, string dv, AllowedCharType chars)
    {
        FieldInfo f = new FieldInfo();
        f.CaptureName = name;
        f.DisplayName = name;
        f.CaptureOrder = order;
        f.DisplayOrder = order;
        f.CntrlType = ct;
        f.DefaultValType = dvt;
        f.DefaultValue = dv;
        f.AllowedChars = chars;
        return f;
    }

    static FieldInfo Box(string name, byte order) { return Fld(name, order, ControlType.DateControl, DefaultValType.None, null, AllowedCharType.Any); }

    static AppInfo App(string name, params FieldInfo[] fields)
    {
        AppInfo info = new AppInfo();
        info.AppName = name;
        // FriendlyName2 is set to the same name as AppName.
        info.FriendlyName2 = name;
        info.Fields.AddRange(fields);
        return info;
    }

    /// <summary>
    /// Each call returns a new random file name, so every test starts on a file that does not exist
    /// yet. Files are not deleted here.
    /// </summary>
    static string TempDb()
    {
        string dir = Path.Combine(Path.GetTempPath(), "capture-tests");
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, Guid.NewGuid().ToString("N") + ".db");
    }

    /// <summary>
    /// DBOpen runs before OnStart, which must return true or the test fails. With append true the
    /// rows already in the file are kept, as the reopen in the first test checks.
    /// </summary>
    static AppLogic Open(AppInfo info, string file, bool append)
    {
        AppLogic app = new AppLogic(info);
        app.Logic.DBOpen(file, info, append);
        Assert.True(app.OnStart());
        return app;
    }

    /// <summary>
    /// Walks depth first and yields each child before its own children. The control passed in is
    /// not yielded itself.
    /// </summary>
    static IEnumerable<Control> All(Control c)
    {
        foreach (Control child in c.Controls)
        {
            yield return child;
            foreach (Control g in All(child))
                yield return g;
        }
    }

    /// <summary>
    /// Matches on both the control type and the CaptureName of the FieldInfo in Tag. Gives null
    /// when nothing matches, so a wrong name only fails where the result is used.
    /// </summary>
    static T Find<T>(AppControlAbs app, string field) where T : Control
    {
        foreach (Control c in All((Control)app.App))
        {
            FieldInfo f = c.Tag as FieldInfo;
            if (c is T && f != null && f.CaptureName == field)
                return (T)c;
        }
        return null;
    }

    /// <summary>
    /// Takes the first DataGridEx in the tree. Its DataSource is cast to DataTable, which throws if
    /// it is another type.
    /// </summary>
    static DataTable Grid(AppControlAbs app)
    {
        foreach (Control c in All((Control)app.App))
            if (c is DataGridEx)
                return (DataTable)((DataGridEx)c).DataSource;
        return null;
    }

    /// <summary>
    /// Each row becomes its values joined by "|". For example, Item A1 and Qty 7 give "A1|7". A
    /// NULL gives an empty part.
    /// </summary>
    static List<string> Rows(string file, string sql)
    {
        List<string> rows = new List<string>();
        using (SQLiteConnection con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
            using (SQLiteDataReader r = cmd.ExecuteReader())
                while (r.Read())
                {
                    string[] vals = new string[r.FieldCount];
                    for (int i = 0; i < r.FieldCount; i++)
                        vals[i] = r.GetValue(i).ToString();
                    rows.Add(string.Join("|", vals));
                }
        }
        return rows;
    }

    // The dashboard as the program has set it up when an app is opened.
    internal static void DashboardUp(AppControlAbs active)
    {
        // These private statics are set through reflection: a fresh config each time, then the one
        // shared FormMain as main view, then the active app control.
        typeof(Dashboard).GetField("dashboard_config", Any).SetValue(null, new VALBERIOAppConfig());
        if (s_main == null)
            s_main = new FormMain();
        typeof(Dashboard).GetField("_mainView", Any).SetValue(null, s_main);
        typeof(Dashboard).GetMethod("SetActiveAppControl", Any).Invoke(null, new object[] { active });
    }

    internal static AppControlAbs Active()
    {
        return (AppControlAbs)typeof(Dashboard).GetMethod("GetActiveAppControl", Any).Invoke(null, null);
    }

    [Fact]
    public void ScannedAndTypedValuesMakeARowOnTopOfTheGridAndTheFieldsReset()
    {
        lock (padLock)
        {
            string file = TempDb();
            // Site takes the constant "S1". Time takes a time stamp in the format "yyyy", so its
            // stored value is the four-digit year compared below.
            AppInfo info = App("Inv", Box("Item", 1), Fld("Qty", 2, ControlType.DayControl, DefaultValType.None, null, AllowedCharType.DIGITS),
                Fld("Site", 3, ControlType.None, DefaultValType.Constant, "S1", AllowedCharType.Any),
                Fld("Time", 4, ControlType.None, DefaultValType.TimeStamp, "yyyy", AllowedCharType.Any));
            AppLogic app = Open(info, file, false);
            TextBoxPlus item = Find<TextBoxPlus>(app, "Item"), qty = Find<TextBoxPlus>(app, "Qty");

            app.Logic.Scanned("A1");
            Assert.Equal("A1", item.Text);
            qty.Text = "7";
            app.OnKeyPressPreview('\r');

            // Site and Time are saved from their defaults, although nothing was typed into them.
            Assert.Equal(new List<string> { "A1|7|S1|" + DateTime.Now.Year }, Rows(file, "SELECT Item, Qty, Site, Time FROM " + DbHandlerBase3.TABLE_NAME));
            Assert.Equal("A1", Grid(app).Rows[0]["Item"]);
            Assert.Equal(1, app.Logic.DataHandler.RecordCount);
            Assert.Equal("", item.Text);
            Assert.Equal("", qty.Text);

            // The second scan fills Qty, the last field that takes input, and saves the record
            // without Enter.
            app.Logic.Scanned("B2");
            app.Logic.Scanned("8");
            // The newest record is always row 0 of the grid.
            Assert.Equal("B2", Grid(app).Rows[0]["Item"]);
            Assert.Equal(2, app.Logic.DataHandler.RecordCount);
            app.Dispose();

            // reopened (append): the records are still there
            app = Open(info, file, true);
            Assert.Equal(2, app.Logic.DataHandler.RecordCount);
            Assert.Equal("B2", Grid(app).Rows[0]["Item"]);
            app.Dispose();
        }
    }

    [Fact]
    public void ARefusedValueIsDroppedWithItsMessageAndSavesNothing()
    {
        lock (padLock)
        {
            string file = TempDb();
            AppInfo info = App("Inv", Fld("Qty", 1, ControlType.DateControl, DefaultValType.None, null, AllowedCharType.DIGITS));
            AppLogic app = Open(info, file, false);
            TextBoxPlus qty = Find<TextBoxPlus>(app, "Qty");

            // On a digits-only field 'x' is handled (true) with exactly one message, while '5'
            // passes through (false).
            Assert.Single(VALBERIO.Tests.Program.Popups(() => Assert.True(qty.KeyPressAct(qty, 'x'))));
            Assert.False(qty.KeyPressAct(qty, '5'));
            qty.Text = "5x";
            // Text that got in by typing is checked at Enter: one message, no row saved, and the
            // text left as it was.
            Assert.Single(VALBERIO.Tests.Program.Popups(() => app.OnKeyPressPreview('\r')));
            Assert.False(app.Logic.SetBarcodeToFocusField("12a", true));
            Assert.Equal(0, app.Logic.DataHandler.RecordCount);
            Assert.Equal("5x", qty.Text);
            app.Dispose();
        }
    }

    [Fact]
    public void AQntFieldUpdatesTheMatchingRowInPlace()
    {
        lock (padLock)
        {
            string file = TempDb();
            // With QNT on Qty, scanning "A" again updates A's row to 5 instead of adding a row. So
            // the file holds two rows, not three.
            AppInfo info = App("Inv", Box("Item", 1), Fld("Qty", 2, ControlType.DateControl, DefaultValType.QNT, null, AllowedCharType.DIGITS));
            AppLogic app = Open(info, file, false);
            foreach (string s in new string[] { "A", "1", "A", "5", "B", "2" })
                app.Logic.Scanned(s);
            Assert.Equal(new List<string> { "A|5", "B|2" }, Rows(file, "SELECT Item, Qty FROM " + DbHandlerBase3.TABLE_NAME + " ORDER BY _id"));
            Assert.Equal("B", Grid(app).Rows[0]["Item"]);
            Assert.Equal("5", Grid(app).Rows[1]["Qty"]);
            app.Dispose();
        }
    }

    [Fact]
    public void TheGridPagesThroughOlderAndNewerRecords()
    {
        lock (padLock)
        {
            AppInfo info = App("Inv", Box("Item", 1));
            AppLogic app = Open(info, TempDb(), false);
            // 25 records fill pages of 10: 25..16, 15..6, then an oldest page of only 5 rows
            // (5..1).
            for (int i = 1; i <= 25; i++)
                app.Logic.Scanned(i.ToString());
            DataTable dt = Grid(app);
            Control strip = null, cols = null;
            foreach (Control c in ((Control)app.App).Controls)
                if (c.GetType().Name == "Horizontal")
                    strip = c;
                else if (c.GetType().Name == "Vertical")
                    cols = c;
            // OnMouseUp is protected, so it is called through reflection to fake a tap at a given
            // y on the strip.
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", Any);
            Func<int, string> press = y =>
            {
                up.Invoke(strip, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0) });
                return dt.Rows.Count + ":" + dt.Rows[0]["Item"];
            };
            // Each check reads as "row count:first Item", e.g. "10:25" for the newest page.
            Assert.Equal("10:25", dt.Rows.Count + ":" + dt.Rows[0]["Item"]);
            Assert.Equal("10:15", press(strip.Height - 60));   // older page
            Assert.Equal("5:5", press(strip.Height - 60));
            Assert.Equal("5:5", press(strip.Height - 60));     // no older page: it stays
            Assert.Equal("10:15", press(60));                   // newer page
            Assert.Equal("10:25", press(5));                    // newest
            Assert.Equal("5:5", press(strip.Height - 5));       // oldest

            // the left and right buttons stop at the first and the last column
            ScrollBar bar = null;
            foreach (Control c in All((Control)app.App))
                if (c is DataGridEx)
                    bar = (ScrollBar)typeof(DataGrid).GetProperty("HorizScrollBar", Any).GetValue(c, null);
            // One press at the left edge, then more right presses than there are columns; the
            // value must stop at Maximum.
            foreach (int x in new[] { 5, 196, 196, 196, 196, 196 })
                up.Invoke(cols, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0) });
            Assert.Equal(bar.Maximum, bar.Value);
            app.Dispose();
        }
    }

    [Fact]
    public void TheChosenDataFileOpensTheAppAppendingClearingOrNew()
    {
        lock (padLock)
        {
            // A random app name keeps files left in the shared data path by earlier runs out of
            // the listing.
            AppInfo info = App("Chooser" + Guid.NewGuid().ToString("N").Substring(0, 6), Box("Item", 1));
            Directory.CreateDirectory(Dashboard.GetDataPath());
            Func<DataLogic> chooser = () =>
            {
                DataLogic d = new DataLogic(info);
                DashboardUp(d);
                Assert.True(d.OnStart());
                return d;
            };

            // no file yet: Back goes to the main menu; a new name makes a new file and the app opens on it
            IDataFileSelect view = (IDataFileSelect)chooser().App;
            // Button 1 is Back. Button 3 with entered text creates "<text>.<AppName>.db" and opens
            // the app on it.
            view.PressBtn(1);
            Assert.IsType<MainMenuLogic>(Active());
            view = (IDataFileSelect)chooser().App;
            view.EnteredText = "Mon";
            view.PressBtn(3);
            AppLogic app = Assert.IsType<AppLogic>(Active());
            string file = Path.Combine(Dashboard.GetDataPath(), "Mon." + info.AppName + ".db");
            Assert.True(File.Exists(file));
            app.Logic.Scanned("X");
            Assert.Equal(1, app.Logic.DataHandler.RecordCount);

            // chosen and appended: the row stays
            view = (IDataFileSelect)chooser().App;
            Assert.Equal(new object[] { "Mon." + info.AppName + ".db" }, view.GetItems().ToArray());
            // The first press picks the listed file; the second opens it appending.
            view.PressBtn(3);
            view.PressBtn(3);
            Assert.Equal(1, ((AppLogic)Active()).Logic.DataHandler.RecordCount);

            // chosen and cleared (confirmed): it is empty
            view = (IDataFileSelect)chooser().App;
            // Pick, then button 2 to clear, then button 3 to confirm.
            view.PressBtn(3);
            view.PressBtn(2);
            view.PressBtn(3);
            Assert.Equal(0, ((AppLogic)Active()).Logic.DataHandler.RecordCount);
            Active().Dispose();

            // the app's default file is listed with its other files
            string main = Path.Combine(Dashboard.GetDataPath(), DataLogic.make(info.AppName));
            // An empty file is enough to be listed.
            File.WriteAllBytes(main, new byte[0]);
            Assert.Equal(new object[] { info.AppName + "." + info.AppName + ".db", "Mon." + info.AppName + ".db" }, ((IDataFileSelect)chooser().App).GetItems().ToArray());
            Active().Dispose();
            IOHelp.FileDelete(file);
            IOHelp.FileDelete(main);
        }
    }

    [Fact]
    public void TheHeaderIsKeptInTheDatabaseAndOkOpensTheAppOnIt()
    {
        lock (padLock)
        {
            string file = TempDb();
            AppInfo info = App("Hdr", Box("Item", 1));
            // With this flag DocLoaded opens the header screen before the app.
            info.Flags = AppFlags.HeaderScreen;
            DashboardUp(null);
            Assert.True(Dashboard.DocLoaded(file, false, info));
            HeaderScreenLogic h = Assert.IsType<HeaderScreenLogic>(Active());
            IHeaderScreen screen = (IHeaderScreen)h.App;
            // Each character is sent as a key-up with its upper-case form and then as a key-press.
            foreach (char c in "L1")
            {
                h.OnKeyUpPreview(char.ToUpper(c));
                h.OnKeyPressPreview(c);
            }
            Assert.Equal("L1", screen.Header);
            // Enter acts as OK and opens the capture app on the same file.
            h.OnKeyPressPreview('\r');

            AppLogic app = Assert.IsType<AppLogic>(Active());
            app.Logic.Scanned("Z");
            Assert.Equal(new List<string> { "Z" }, Rows(file, "SELECT Item FROM " + DbHandlerBase3.TABLE_NAME));
            app.Dispose();

            // opened again: the stored header is shown
            HeaderScreenLogic h2 = new HeaderScreenLogic(info);
            // Init with true reads back the header stored in the file.
            Assert.True(h2.Init(file, true));
            Assert.Equal("L1", ((IHeaderScreen)h2.App).Header);
            h2.Dispose();
        }
    }
}
