using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Database2;
using VALBERIO.Model;
using VALBERIO.QuickBooks;
using Xunit;
using FieldInfo = VALBERIO.Model.FieldInfo;

// Lookups (AppLogic + ControlLogic.AddLookup -> SearchLookup -> SQLiteHandler on a lookup file
// beside the exe), the QuickBooks item-inventory app (QBControl on the QuickBooks view) and the
// compare app (CompareLogic on the Compare view), the custom apps created by the config from
// their drivers as the program does.
public class LookupTests
{
    /// <summary>
    /// AllowedChars is left at its default value.
    /// </summary>
    static FieldInfo Fld(string name, byte order, ControlType ct, DefaultValType dvt, string dv)
    {
        FieldInfo f = new FieldInfo();
        f.CaptureName = name;
        f.DisplayName = name;
        f.CaptureOrder = order;
        f.DisplayOrder = order;
        f.CntrlType = ct;
        f.DefaultValType = dvt;
        f.DefaultValue = dv;
        return f;
    }

    static AppInfo App(string name, string driver, params FieldInfo[] fields)
    {
        AppInfo info = new AppInfo();
        info.AppName = name;
        info.FriendlyName2 = name;
        info.Driver = driver;
        info.Fields.AddRange(fields);
        return info;
    }

    static string TempDb()
    {
        string dir = Path.Combine(Path.GetTempPath(), "lookup-tests");
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, Guid.NewGuid().ToString("N") + ".db");
    }

    // A SQLite file beside the exe, as the sync or the PC tool leaves it there.
    static string ExeDb(string fileName, string sql)
    {
        string file = Path.Combine(Dashboard.GetExePath(), fileName);
        // Any file left from an earlier test is removed, so the table holds only this test's rows.
        File.Delete(file);
        SQLiteConnection.CreateFile(file);
        using (SQLiteConnection con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
                cmd.ExecuteNonQuery();
        }
        return file;
    }

    /// <summary>
    /// Column 0 (_id) is left out. For example, a row becomes "1001|Blue pen|1.20|3".
    /// </summary>
    static List<string> Rows(string file)
    {
        List<string> rows = new List<string>();
        using (SQLiteConnection con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM " + DbHandlerBase3.TABLE_NAME + " ORDER BY _id", con))
            using (SQLiteDataReader r = cmd.ExecuteReader())
                while (r.Read())
                {
                    string[] vals = new string[r.FieldCount - 1];
                    for (int i = 1; i < r.FieldCount; i++)
                        vals[i - 1] = r.GetValue(i).ToString();
                    rows.Add(string.Join("|", vals));
                }
        }
        return rows;
    }

    /// <summary>
    /// Matches the control Name or the CaptureName of its field. The stack visits children in
    /// reverse order. Gives null when nothing matches.
    /// </summary>
    static T Find<T>(AppControlAbs app, string name) where T : Control
    {
        Stack<Control> todo = new Stack<Control>();
        todo.Push((Control)app.App);
        while (todo.Count > 0)
        {
            Control c = todo.Pop();
            FieldInfo f = c.Tag as FieldInfo;
            if (c is T && (c.Name == name || (f != null && f.CaptureName == name)))
                return (T)c;
            foreach (Control child in c.Controls)
                todo.Push(child);
        }
        return null;
    }

    // The item app: the scanned code is looked up; the description is shown, the price hidden.
    static AppInfo ItemApp(string lookupName)
    {
        // The default value of Code names the match column, and those of Desc and Price name the
        // columns they take. Price has ControlType.None and is not shown.
        AppInfo info = App("Items", null,
            Fld("Code", 1, ControlType.DateControl, DefaultValType.LookupMatch, "Code"),
            Fld("Desc", 2, ControlType.DateControl, DefaultValType.LookupField, "Description"),
            Fld("Price", 3, ControlType.None, DefaultValType.LookupField, "Price"),
            Fld("Qty", 4, ControlType.DayControl, DefaultValType.None, null));
        LookupFileEx lu = new LookupFileEx();
        // Only the .db name is created beside the exe by ExeDb; no .csv file is made.
        lu.OrigFileName = lookupName + ".csv";
        lu.RealFileName = lookupName + ".db";
        lu.Delimiter = ",";
        lu.Type = LookupType.Excel;
        info.LookupFiles.Add(lu);
        return info;
    }

    static AppControlAbs Open(AppInfo info, string file)
    {
        // CreateApp picks the control from the Driver; with a null Driver it is AppLogic, as the
        // first lookup test asserts.
        AppControlAbs app = AppControlAbs.CreateApp(new VALBERIOAppConfig(), info);
        app.Logic.DBOpen(file, info, false);
        Assert.True(app.OnStart());
        return app;
    }

    /// <summary>
    /// The table name is the same as the lookup file name, LkItems.
    /// </summary>
    const string ItemsSql = "CREATE TABLE LkItems(Code VARCHAR2, Description VARCHAR2, Price VARCHAR2);"
        + "INSERT INTO LkItems VALUES('1001','Blue pen','1.20'),('2001','Paper','4.95');";

    [Fact]
    public void AScannedKeyFillsTheLookupFieldsAndTheRecordKeepsThem()
    {
        string lookup = ExeDb("LkItems.db", ItemsSql), file = TempDb();
        AppControlAbs app = Open(ItemApp("LkItems"), file);
        Assert.IsType<AppLogic>(app);

        app.Logic.Scanned("1001");
        Assert.Equal("Blue pen", Find<TextBoxPlus>(app, "Desc").Text);
        // Price has no visible box, so it is read through CaptureFields.
        Assert.Equal("1.20", app.Logic.CaptureFields[2].Text);
        app.Logic.Scanned("3");     // the lookup fields are no stops: the quantity ends the record
        app.Logic.Scanned("2001");
        Find<TextBoxPlus>(app, "Qty").Text = "5";
        app.OnKeyPressPreview('\r');

        // Each row keeps the Description and Price that the lookup filled in.
        Assert.Equal(new List<string> { "1001|Blue pen|1.20|3", "2001|Paper|4.95|5" }, Rows(file));
        Assert.Equal("", Find<TextBoxPlus>(app, "Desc").Text);
        Assert.Equal("", app.Logic.CaptureFields[2].Text);
        app.Dispose();
        File.Delete(lookup);
    }

    [Fact]
    public void AKeyWithNoMatchGetsTheMessageClearsTheFieldsAndKeepsTheFocus()
    {
        string lookup = ExeDb("LkItems.db", ItemsSql), file = TempDb();
        AppControlAbs app = Open(ItemApp("LkItems"), file);
        app.Logic.Scanned("1001");
        app.Logic.ResetFields();
        TextBoxPlus code = Find<TextBoxPlus>(app, "Code");

        List<string> shown = VALBERIO.Tests.Program.Popups(() => app.Logic.Scanned("9999"));
        // The message is the scanned key followed by the LookupNoMatch text.
        Assert.Equal(new List<string> { "9999" + Lang.Get("LookupNoMatch") }, shown);
        Assert.Equal("", Find<TextBoxPlus>(app, "Desc").Text);
        Assert.Equal("", app.Logic.CaptureFields[2].Text);

        // Typed, too; the next scan still goes to the code.
        code.Text = "12";
        // A typed key is looked up at Enter and gets the message too; nothing is saved.
        Assert.Single(VALBERIO.Tests.Program.Popups(() => app.OnKeyPressPreview('\r')));
        app.Logic.Scanned("2001");
        Assert.Equal("2001", code.Text);
        Assert.Equal("Paper", Find<TextBoxPlus>(app, "Desc").Text);
        Assert.Empty(Rows(file));
        app.Dispose();
        File.Delete(lookup);
    }

    [Fact]
    public void AMissingLookupFileIsShownAndTheAppStillCaptures()
    {
        string file = TempDb();
        AppControlAbs app = null;
        // The missing LkNone.db gives one message during Open. The lookup fields then stay empty
        // in the saved row.
        Assert.Single(VALBERIO.Tests.Program.Popups(() => app = Open(ItemApp("LkNone"), file)));
        app.Logic.Scanned("1001");
        app.Logic.Scanned("2");
        Assert.Equal(new List<string> { "1001|||2" }, Rows(file));
        app.Dispose();
    }

    [Fact]
    public void TheQuickBooksAppFindsAnItemByItsCodeInItsCompanysTable()
    {
        // The company number 7 given here is the same as the Params value set below.
        string qb = ExeDb(QBTable.GetDbFilename(7, ItemInventoryTable.TABLE_NAME),
            "CREATE TABLE ItemInventory(ListID, FullName, Name, Description, BarcodeValue, OnHand);"
            + "INSERT INTO ItemInventory VALUES('8-1','Tools:Hammer','Hammer','Claw hammer','501234','12');");
        AppInfo info = App("QB", typeof(QBControl).FullName,
            Fld("Barcode", 1, ControlType.DateControl, DefaultValType.LookupMatch, QBTable.BARCODEVALUE),
            Fld("Item", 2, ControlType.DateControl, DefaultValType.LookupField, QBTable.FULL_NAME),
            Fld("OnHand", 3, ControlType.None, DefaultValType.LookupField, QBTable.ON_HAND),
            Fld("Count", 4, ControlType.DayControl, DefaultValType.None, null));
        // Custom_DLL, together with the type name in Driver, makes CreateApp build a QBControl.
        info.AppType = AppType.Custom_DLL;
        info.Params = "7";
        string file = TempDb();
        AppControlAbs app = Open(info, file);
        Assert.IsType<QBControl>(app);
        Assert.IsType<QuickBooks>(app.App);

        app.Logic.Scanned("501234");
        Assert.Equal("Tools:Hammer", Find<TextBoxPlus>(app, "Item").Text);
        app.Logic.Scanned("2");
        // A typed code is looked up at Enter too. Count stays empty, so no second row is saved.
        Find<TextBoxPlus>(app, "Barcode").Text = "501234";   // typed
        app.OnKeyPressPreview('\r');
        Assert.Equal("Tools:Hammer", Find<TextBoxPlus>(app, "Item").Text);
        Assert.Equal(new List<string> { "501234|Tools:Hammer|12|2" }, Rows(file));
        app.Dispose();
        File.Delete(qb);
    }

    static AppInfo CompareApp(params FieldInfo[] fields)
    {
        AppInfo info = App("Cmp", typeof(CompareLogic).FullName, fields);
        info.AppType = AppType.Custom_DLL;
        info.LockDataFile = true;
        return info;
    }

    [Fact]
    public void EqualCodesAreAffirmedAndSavedWithTheResultAndDifferentOnesNegated()
    {
        string file = TempDb();
        AppControlAbs app = Open(CompareApp(Fld("First", 1, ControlType.None, DefaultValType.None, null),
            Fld("Second", 2, ControlType.None, DefaultValType.None, null),
            Fld("Result", 3, ControlType.None, DefaultValType.None, null)), file);
        CompareLogic cmp = Assert.IsType<CompareLogic>(app);
        Panel result = Find<Panel>(app, "flpResult");
        TextBoxPlus enter = Find<TextBoxPlus>(app, "txtEnter"), confirm = Find<TextBoxPlus>(app, "txtConfirm");

        // Two equal scans give green, show the picture and clear the entry box.
        cmp.Scanned("AB12");
        cmp.Scanned("AB12");
        Assert.Equal(Color.Green, result.BackColor);
        Assert.True(Find<PictureBox>(app, "pbxResult").Visible);
        Assert.Equal("", enter.Text);

        enter.Text = "AB12";
        app.OnKeyPressPreview('\r');
        // After the first typed code the result goes back to WhiteSmoke until the second code
        // comes.
        Assert.Equal(Color.WhiteSmoke, result.BackColor);
        confirm.Text = "ab12";
        app.OnKeyPressPreview('\r');
        // "ab12" against "AB12" fails with the case option at its starting state.
        Assert.Equal(Color.Red, result.BackColor);
        Assert.Equal("ab12", Find<Label>(app, "lblResult2").Text);

        // The Result column holds the affirm text or the negate text from LocalizedText.
        Assert.Equal(new List<string> { "AB12|AB12|" + LocalizedText.Get(-650017952), "AB12|ab12|" + LocalizedText.Get(-650017944) }, Rows(file));
        app.OnKeyPressPreview((char)27);   // Escape keeps the result shown, another key clears it
        Assert.Equal(Color.Red, result.BackColor);
        app.OnKeyPressPreview('x');
        Assert.Equal(Color.WhiteSmoke, result.BackColor);

        // The bottom buttons: the saved count, an empty middle one and Home back to the menu.
        VALBERIOApp view = (VALBERIOApp)app.App;
        Assert.Equal(new[] { "", "", "Home" }, new[] { view.VALBERIOButton1.Text, view.VALBERIOButton2.Text, view.VALBERIOButton3.Text });
        Assert.True(view.VALBERIOButton1.CountMode);
        // totalCount holds the string "2", one for each saved row.
        Assert.Equal("2", typeof(VALBERIOButton).GetField("totalCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.VALBERIOButton1));
        // Home needs the dashboard to be set up in order to switch to the main menu.
        CaptureTests.DashboardUp(app);
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(view.VALBERIOButton3, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        Assert.IsType<MainMenuLogic>(CaptureTests.Active());
        // The active app is cleared, so later tests do not find it.
        Dashboard.SetActiveAppControl(null);
    }

    [Fact]
    public void ACompareAppWithTwoCaptureFieldsComparesWithoutSaving()
    {
        string file = TempDb();
        // A text-only field with order 0. With only two capture fields no row is saved, and button
        // 1 is not in count mode.
        FieldInfo label = Fld("", 0, ControlType.TextOnly, DefaultValType.Constant, "x");
        CompareLogic app = (CompareLogic)Open(CompareApp(Fld("First", 1, ControlType.None, DefaultValType.None, null),
            Fld("Second", 2, ControlType.None, DefaultValType.None, null), label), file);
        app.Scanned("A");
        app.Scanned("B");
        Assert.Equal(Color.Red, Find<Panel>(app, "flpResult").BackColor);
        Assert.Equal("", Find<TextBoxPlus>(app, "txtEnter").Text);

        // The case option off: a match ignores case, different codes still fail.
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Find<PictureBox>(app, "lblCaseOption"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        app.Scanned("ab");
        app.Scanned("AB");
        Assert.Equal(Color.Green, Find<Panel>(app, "flpResult").BackColor);
        app.Scanned("A");
        app.Scanned("B");
        Assert.Equal(Color.Red, Find<Panel>(app, "flpResult").BackColor);
        Assert.Empty(Rows(file));
        Assert.False(((VALBERIOApp)app.App).VALBERIOButton1.CountMode);
        app.Dispose();
    }
}
