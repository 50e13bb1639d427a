/*
 * Prepares a lookup against a SQLite master file. The constructor opens the first master file's
 * database next to the executable and builds a select over the given columns. It runs one trial
 * select to check that the query works, then keeps the file's flags. Dispose or the finalizer
 * releases the connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.Common;
using VALBERIO.Database2;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Common;
using VALBERIO.Model;

sealed partial class SearchLookup : IDisposable
{
    private SQLiteHandler handler;
    private List<KeyValuePair<int, ICaptureField>> keys;
    private ICaptureField matchField;
    private LookupFlags flags;
    private bool isDisposed = false;

    public SearchLookup(List<KeyValuePair<int, ICaptureField>> keys, ICaptureField matchField,
        List<IDbSearchFile> masterFiles, List<string> columns)
    {
        this.keys = keys;
        handler = new SQLiteHandler();
        this.matchField = matchField;

        // Only the first master file is used; an empty list throws ArgumentOutOfRangeException.
        IDbSearchFile masterFile = masterFiles[0];

        #region Open db.
        string exeDir = Dashboard.GetExePath();
        string dbFile = System.IO.Path.Combine(exeDir, masterFile.RealFileName);
        if (System.IO.File.Exists(dbFile))
        {
            handler.DataSource = dbFile;
            handler.Open();
        }
        else
        {
            throw new Exception(LocalizedText.Get(-650016107));
        }
        #endregion

        #region Build select.
        // matchField.Tag must hold a FieldInfo; any other tag makes the as-cast return null, and
        // this line then throws NullReferenceException.
        string defaultValue = (this.matchField.Tag as FieldInfo).DefaultValue;
        handler.SetSelectCmd(masterFile.GetTableName(), columns, defaultValue);
        #endregion

        #region Build criteria and temporary query to check.

        // The reader is closed straight away; a null reader means the query could not run, and
        // construction fails.
        DbDataReader dbReader = handler.Select(LocalizedText.Get(-650017944));
        if (dbReader != null) dbReader.Close();
        else throw new Exception(LocalizedText.Get(-650016077));

        #endregion

        flags = masterFile.Flags;
    }

    ~SearchLookup()
    {
        ReleaseResources();
    }

    #region IDisposable Members

    public void Dispose()
    {
        // The flag makes repeated calls harmless, and SuppressFinalize stops the finalizer from
        // releasing the resources a second time.
        if (isDisposed) return;

        isDisposed = true;
        ReleaseResources();
        GC.SuppressFinalize(this);
    }

    #endregion
}
