/*
 * SQLite capture store on top of DbHandlerBase3 that keeps a DataTable window of at most
 * MAX_DISPLAY_ROWS rows, newest first, for display. Column 0 holds the _id row id and the other
 * columns hold the capture fields in order. Adds, updates and deletes go to the database first;
 * the window is then patched in place or reloaded. ReloadDataTable pages the window, and
 * m_rowStartIndex counts how many newer rows lie above it. The constructor creates, opens and
 * fills a two-field internal table, then deletes the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.IO;
using VALBERIO.WinCE;
using VALBERIO.DashUI;

namespace VALBERIO.Database2
{
    public class VALBERIOSqliteDatabase3 : DbHandlerBase3
    {
        /// <summary>
        /// Page size, used both for the LIMIT of each page query and for the window cap.
        /// </summary>
        public const int MAX_DISPLAY_ROWS = 10;
        private DataTable m_datatable;
        /// <summary>
        /// Number of newer rows above the current window; 0 means the window is the first page.
        /// </summary>
        protected int m_rowStartIndex;

        public VALBERIOSqliteDatabase3()
        {
            // A null path puts the database file name in the current directory without a folder.
            Initialize(null);
        }

        public DataTable DataTable
        {
            get
            {
                return m_datatable;
            }
        }

        public int RowStartIndex
        {
            get
            {
                return m_rowStartIndex;
            }
        }        

        protected override DbConnection CreateDbConnection(string dbDataSource)
        {
            string connectionString = "Data Source=" + dbDataSource;
            return new System.Data.SQLite.SQLiteConnection(connectionString);
        }
        
        protected override void CreateDatabase(string dbDataSource)
        {
            System.Data.SQLite.SQLiteConnection.CreateFile(dbDataSource);
        }

        /// <summary>
        /// After the base delete, the window is reset to the first page.
        /// </summary>
        public override void Delete(string whereClause)
        {
            base.Delete(whereClause);
            ReloadDataTable(DTFormat.Top);
        }

        public void DeleteByDataTableIndex(int index)
        {
            // index is a position in the current window; column 0 of that row gives the _id to
            // delete.
            DataRow r = m_datatable.Rows[index];
            DeleteByRowId(Convert.ToInt32(r[0]));
        }

        public void Update(int index, List<ICaptureField> captureFields)
        {
            try
            {
                // Fields must match the data columns, which are all but _id. Example: 3 fields
                // need 4 columns.
                if (captureFields.Count != m_datatable.Columns.Count - 1)
                {
                    throw new Exception("Expected same amount of capture fields as columns");
                }

                DataRow r = m_datatable.Rows[index];
                UpdateByRowID(Convert.ToInt32(r[0]), captureFields);
                // The database is updated first. The window row is edited only after that
                // succeeds.
                r.BeginEdit();
                for (short i = 0; i < captureFields.Count; ++i)
                {
                    r[i + 1] = captureFields[i].Text;
                }
                m_datatable.AcceptChanges();
            }
            catch
            {
                // On any failure, pending edits are discarded and the window is reloaded from the
                // first page before the exception is rethrown.
                m_datatable.RejectChanges();
                ReloadDataTable(DTFormat.Top);
                throw;
            }
        }

        public void UpdateUsingRowID(int rowID, List<ICaptureField> captureFields)
        {
            if (captureFields.Count != m_datatable.Columns.Count - 1)
            {
                throw new Exception("Expected same amount of capture fields as columns");
            }

            UpdateByRowID(rowID, captureFields);
            // The row with this id may be outside the window, so the first page is reloaded.
            ReloadDataTable(DTFormat.Top);
        }

        public override int AddOrUpdateRow(List<ICaptureField> captureFields, out bool updated)
        {
            int RowId = -1;

            #region invalid input handling.
            if (captureFields == null || captureFields.Count == 0)
            {
                throw new Exception("You must make at least (1) call to AddCaptureFields with a valid list before you can add rows.");
            }


            if (m_datatable != null && captureFields.Count != (m_datatable.Columns.Count - 1))
            {
                throw new Exception("Mismatch between number of columns in table capture fields.");
            }

            // The commands are built once, on the first call; later calls reuse them.
            if (m_insertCommand == null && !CreateCmdsForAddRow(captureFields))
            {
                throw new Exception("Unable to create cmds for add/update row. Check that there is at least one field set as QNT");
            }
            #endregion
            updated = false;

            try
            {
                // One transaction covers either the quantity update or the insert.
                BeginTransaction(); //note that insert cmds are already setup and we dont need to setup again.

                // Fields of type QNT or FIError fill the update's SET parameters in order, and all
                // other fields fill the select's WHERE parameters. Example: for fields [Item, Qty,
                // Lot] with Qty as QNT, Qty goes to update parameter 0 and Item and Lot to select
                // parameters 0 and 1. A field whose Tag isn't a FieldInfo throws here and the
                // transaction is rolled back.
                if (_qnt_SlctCmd != null)
                {
                    int whereParamCount = 0;
                    int setParamCount = 0;
                    for (int i = 0; i < captureFields.Count; ++i)
                    {
                        ICaptureField captureField = captureFields[i];
                        VALBERIO.Model.FieldInfo fieldInfo = captureField.Tag as VALBERIO.Model.FieldInfo;

                        if (fieldInfo.DefaultValType == VALBERIO.Model.DefaultValType.QNT ||
                            fieldInfo.DefaultValType == VALBERIO.Model.DefaultValType.FIError)
                        {
                            _qnt_UpdtCmd.Parameters[setParamCount++].Value = captureField.Text;
                        }
                        else
                        {
                            _qnt_SlctCmd.Parameters[whereParamCount++].Value = captureField.Text;
                        }
                    }

                    // A non-null result means a matching row exists. Its value fills the parameter
                    // after the SET values, and any affected row counts as updated, which skips
                    // the insert.
                    object val = _qnt_SlctCmd.ExecuteScalar();

                    if (val != null)
                    {
                        _qnt_UpdtCmd.Parameters[setParamCount].Value = val;
                        int ret_value = _qnt_UpdtCmd.ExecuteNonQuery();
                        if (ret_value > 0)
                        {
                            updated = true;
                        }

                    }
                }


                if (!updated)
                {
                    //regular insert operation
                    if (m_datatable != null)
                    {

                        // The new window row is filled alongside the insert parameters: field i
                        // goes to column i + 1.
                        DataRow row = m_datatable.NewRow();

                        //populate insert command parameters
                        for (int i = 0; i < captureFields.Count; ++i)
                        {
                            string fieldInput = captureFields[i].Text;
                            m_insertCommand.Parameters[i].Value = fieldInput;
                            row[i + 1] = fieldInput;
                        }

                        int numRowsEffected = ExecuteNonQuery(m_insertCommand);

                        if (numRowsEffected != 1)
                        {
                            throw new Exception("Insert command failed to add new row");
                        }

                        // Builds SELECT last_insert_rowid() AS [_id], which reads the id of the
                        // insert just run on this connection.
                        StringBuilder strCmd = new StringBuilder("SELECT last_insert_rowid() AS [");
                        strCmd.Append("_id").Append(']');


                        //insert row id as first col
                        object intObj = ExecuteScalar(strCmd.ToString());
                        int iRowId = 0;

                        if (!TryConvertToInt32(intObj, out iRowId))
                        {
                            throw new Exception("Problem converting return value from last_insert_rowid() to Int32");
                        }
                        row[0] = iRowId.ToString();
                        RowId = iRowId;

                        // The window is newest first, so the row goes on top. An 11th row is
                        // dropped from the bottom.
                        m_datatable.Rows.InsertAt(row, 0);
                        if (m_datatable.Rows.Count > MAX_DISPLAY_ROWS)
                        {
                            m_datatable.Rows.RemoveAt(m_datatable.Rows.Count - 1);
                        }

                        // m_rowCount drives the Down and Bottom paging arithmetic.
                        ++m_rowCount;
                    }
                    //insert operation without data table.
                    else
                    {
                        for (int i = 0; i < captureFields.Count; ++i)
                        {
                            m_insertCommand.Parameters[i].Value = captureFields[i].Text;
                        }

                        int iRetVal = m_insertCommand.ExecuteNonQuery();

                        if (iRetVal != 1)
                        {
                            throw new Exception("Insert command failed to add new row");
                        }

                        ++m_rowCount;
                    }

                }

                // The commit comes before the window changes are accepted. On failure both are
                // rolled back.
                CommitAndDisposeTrans();
                if (m_datatable != null)
                    m_datatable.AcceptChanges();

                // Only an insert with the data table fetches the new row id; an update or an insert
                // without the data table returns 0.
                if (RowId < 0)
                {
                    RowId = 0;
                }
            }
            catch
            {
                RollbackAndDisposeTrans();
                if (m_datatable != null)
                    m_datatable.RejectChanges();
                throw;
            }

            // An update changes only the database, so the window is reloaded from the first page
            // to show it.
            if (updated && m_datatable != null)
            {
                ReloadDataTable(DTFormat.Top);
            }

            return RowId;
        }

        public bool ReloadDataTable(char type)
        {

            if (m_datatable == null)
            {
                throw new Exception("Data table has not been initialized.");
            }

            // An empty window returns false for every type, including Top, so it is never refilled
            // here.
            if (m_datatable.Rows.Count < 1)
            {
                return false;
            }

            bool bret = false;

            switch (type)
            {
                // Up moves toward newer rows. The LIMIT applies to the one-row COUNT result, so
                // PrevPageHasData counts all rows newer than the top row, and at least 10 are
                // needed. Otherwise the window falls back to the first page.
                case DTFormat.Up:
                    if (m_rowStartIndex != 0)
                    {
                        if (PrevPageHasData()) //determine if there are more than 10 rows left behind;
                        {
                            bret = FillDatatable(CreatePrevCmd(), false);
                            if (bret)
                            {
                                m_rowStartIndex -= MAX_DISPLAY_ROWS;
                            }
                        }
                        else
                        {
                            bret = FillDatatable(CreateFirstPageCmd(TABLE_NAME), false);
                            if (bret)
                            {
                                m_rowStartIndex = 0;
                            }
                        }
                    }
                    break;
                case DTFormat.Down:
                    // Down is refused only when exactly 10 rows remain from the window start.
                    // Example: 25 rows, start 10 gives 15, so the window moves to start 20. Start
                    // 15 gives 10, so it stays. Past the end, the query is empty and nothing
                    // changes.
                    if (m_rowCount - m_rowStartIndex != MAX_DISPLAY_ROWS)
                    {
                        bret = FillDatatable(CreateNextCmd(), false);
                        if (bret)
                        {
                            m_rowStartIndex += MAX_DISPLAY_ROWS;
                        }
                    }
                    break;
                case DTFormat.Bottom:
                    // The last page holds the m_rowCount % 10 oldest rows, or 10 when the count
                    // divides evenly.
                    if (m_rowCount - m_rowStartIndex != MAX_DISPLAY_ROWS)
                    {
                        bret = FillDatatable(CreateLastPageCmd(), false);
                        if (bret)
                        {
                            // Example: 25 rows give start 20. 30 rows give 30, which equals the
                            // count, so start becomes 20.
                            m_rowStartIndex = (m_rowCount / MAX_DISPLAY_ROWS) * MAX_DISPLAY_ROWS;
                            if (m_rowStartIndex == m_rowCount)
                            {
                                m_rowStartIndex = m_rowCount - MAX_DISPLAY_ROWS;
                            }
                        }
                    }
                    break;
                case DTFormat.Top:
                    bret = FillDatatable(CreateFirstPageCmd(TABLE_NAME), true);
                    if (bret)
                    {
                        m_rowStartIndex = 0;
                    }
                    break;
                // 'C' leaves the window unchanged and returns false.
                case 'C': break;
            }

            return bret;
        }

        private bool FillDatatable(string strCmd, bool cleardata)
        {
            using (DbDataReader reader = GetDataReader(strCmd))
            {
                // cleardata forces a replacement even with an empty result, so Top can empty the
                // window. Otherwise an empty result keeps the current window.
                if (reader.HasRows || cleardata)
                {
                    m_datatable.Clear();
                    m_datatable.Load(reader);
                    m_datatable.AcceptChanges();
                    return true;
                }
            }

            return false;
        }

        public override void TableOpen(VALBERIO.Model.AppInfo app)
        {
            base.TableOpen(app);

            // For the Arridys driver no window is built, and any earlier table is left as it is.
            if (app.Driver == "Arridys")
            {
                return;
            }

            if (m_datatable != null)
            {
                m_datatable.Dispose();
            }

            m_datatable = new DataTable();
            // The first page query creates the columns. Captions are then set on columns 1 onward
            // from the sorted capture fields, one per field.
            FillDatatable(CreateFirstPageCmd(TABLE_NAME), true);
            VALBERIO.Model.FieldInfo[] fields = app.GetSortedCaptureFields();
            DataColumnCollection cols = m_datatable.Columns;
            for (int i = 0; i < fields.Length; ++i)
            {
                cols[i + 1].Caption = fields[i].DisplayName;
            }
        }

        protected override void OnLogStats(bool delDb)
        {
            // Stats are logged and the window is released only when a window exists.
            if (m_datatable != null)
            {
                base.OnLogStats(delDb);
                m_datatable.Dispose();
                m_datatable = null;
            }
        }

        private string CreateNextCmd()
        {
            StringBuilder strCmd = new StringBuilder("SELECT * FROM ");
            strCmd.Append(DbSafe.GetSafeIdentifier(TABLE_NAME));
            strCmd.Append(" WHERE ");
            strCmd.Append("_id");
            strCmd.Append(" < ");
            // The next page is the 10 rows whose _id is below the bottom row's id, newest first.
            strCmd.Append(m_datatable.Rows[m_datatable.Rows.Count - 1][0].ToString());
            strCmd.Append(" ORDER BY ");
            strCmd.Append("_id");
            strCmd.Append(" DESC LIMIT ");
            strCmd.Append(MAX_DISPLAY_ROWS);

            return strCmd.ToString();
        }

        private bool PrevPageHasData()
        {
            StringBuilder strCmd = new StringBuilder("SELECT COUNT(*) FROM ");
            strCmd.Append(DbSafe.GetSafeIdentifier(TABLE_NAME));
            strCmd.Append(" WHERE ");
            strCmd.Append("_id");
            strCmd.Append(" > ");
            strCmd.Append(m_datatable.Rows[0][0].ToString());
            strCmd.Append(" ORDER BY ");
            strCmd.Append("_id");
            strCmd.Append(" LIMIT ");
            strCmd.Append(MAX_DISPLAY_ROWS);
            int count = ExecuteScalarGetInt(strCmd.ToString());

            return count > 9;
        }

        private string CreatePrevCmd()
        {
            StringBuilder strCmd = new StringBuilder("SELECT * FROM ");
            // The inner query takes the 10 rows just newer than the top row in ascending order.
            // The outer query sorts them descending to match the window order.
            strCmd.Append("(SELECT ");
            strCmd.Append("_id");
            for (int i = 1; i < m_datatable.Columns.Count; ++i)
            {
                strCmd.Append(',');
                strCmd.Append(DbSafe.GetSafeIdentifier(m_datatable.Columns[i].ToString()));
            }
            strCmd.Append(" FROM ");
            strCmd.Append(DbSafe.GetSafeIdentifier(TABLE_NAME));
            strCmd.Append(" WHERE ");
            strCmd.Append("_id");
            strCmd.Append(" > ");
            strCmd.Append(m_datatable.Rows[0][0].ToString());
            strCmd.Append(" ORDER BY ");
            strCmd.Append("_id");
            strCmd.Append(" LIMIT ");
            strCmd.Append(MAX_DISPLAY_ROWS);
            strCmd.Append(") ORDER BY ");
            strCmd.Append("_id");

            return strCmd.Append(" DESC").ToString();
        }

        private string CreateLastPageCmd()
        {
            StringBuilder strCmd = new StringBuilder("SELECT * FROM ");
            strCmd.Append("(SELECT ");
            strCmd.Append("_id");
            for (int i = 1; i < m_datatable.Columns.Count; ++i)
            {
                strCmd.Append(',');
                strCmd.Append(DbSafe.GetSafeIdentifier(m_datatable.Columns[i].ToString()));
            }
            strCmd.Append(" FROM ");
            strCmd.Append(DbSafe.GetSafeIdentifier(TABLE_NAME));
            strCmd.Append(" ORDER BY ");
            strCmd.Append("_id");
            strCmd.Append(" LIMIT ");
            // Takes the oldest m_rowCount % 10 rows, or 10 when the count divides evenly, so
            // Bottom lines up with the 10-row page boundaries.
            if (m_rowCount % MAX_DISPLAY_ROWS != 0)
            {
                strCmd.Append(m_rowCount % MAX_DISPLAY_ROWS);
            }
            else
            {
                strCmd.Append(MAX_DISPLAY_ROWS);
            }
            strCmd.Append(") ORDER BY ");
            strCmd.Append("_id");

            return strCmd.Append(" DESC").ToString();
        }

        private string CreateFirstPageCmd(string strTable)
        {
            // The first page is the 10 newest rows.
            StringBuilder strCmd = new StringBuilder("SELECT * FROM ");
            strCmd.Append(DbSafe.GetSafeIdentifier(strTable));
            strCmd.Append(" ORDER BY ");
            strCmd.Append("_id");
            strCmd.Append(" DESC");
            strCmd.Append(" LIMIT ");

            return strCmd.Append(MAX_DISPLAY_ROWS).ToString();
        }

        private void Initialize(string path)
        {
            bool deleteDatabase = false;
            string DB_FILE = "cdata.dat";
            
            if (string.IsNullOrEmpty(path))
            {
                this.DataSource = DB_FILE;
            }
            else
            {
                this.DataSource = Path.Combine(path, DB_FILE);
            }

            this.LogStats = false;

            #region temp app info
            // Temporary app description with two capture fields, used only for the setup below.
            VALBERIO.Model.AppInfo appInfo = new VALBERIO.Model.AppInfo();
            appInfo.AppName = "internal";
            List<VALBERIO.Model.FieldInfo> fields = new List<VALBERIO.Model.FieldInfo>()
            { 
                new VALBERIO.Model.FieldInfo(null),
                new VALBERIO.Model.FieldInfo(null)
            };
            fields[0].CaptureName = "DUMMYDELETE";
            fields[1].CaptureName = "VALBERIO_DATETIME";
            appInfo.Fields = fields;

            // Order matters: the connection must be open before TableOpen, and TableOpen builds
            // the window that AddOrUpdateRow fills.
            this.CreateDB(!deleteDatabase);
            this.OpenConnection();
            this.TableOpen(appInfo);
            #endregion
            VALBERIO.DashUI.HiddenFieldBase f1 = new VALBERIO.DashUI.HiddenFieldBase() { Tag = fields[0], Text = "" };
            VALBERIO.DashUI.HiddenFieldBase f2 = new VALBERIO.DashUI.HiddenFieldBase() { Tag = fields[1], Text = "" };

            bool unused;
            // Inserts one row with both fields empty; the updated flag is ignored.
            this.AddOrUpdateRow(new List<ICaptureField>() { f1, f2 }, out unused);

            // The database is deleted once the insert has run.
            this.DeleteDB();
        }
    }
}
