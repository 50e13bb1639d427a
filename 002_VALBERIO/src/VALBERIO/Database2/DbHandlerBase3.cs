using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using VALBERIO.DashUI;
using VALBERIO.Model;

namespace VALBERIO.Database2
{
    /// <summary>
    /// A data file of an app: no member is read through this type.
    /// </summary>
    public interface IDbHandlerBase
    {
    }

    /// <summary>
    /// The capture table of an app's data file: one column per capture field (in capture order)
    /// after the key column _id, the add/update commands, the row count and the stored header.
    /// </summary>
    public abstract class DbHandlerBase3 : DbBase, IDbHandlerBase
    {
        public const string TABLE_NAME = "valberioTbl";
        private const string HEADER_NAME = "header";

        /// <summary>
        /// Set by TableOpen from COUNT(*) and lowered by Delete. OnLogStats records it, so the
        /// other writers must keep it in step with the table.
        /// </summary>
        protected int m_rowCount;
        protected DbCommand m_insertCommand;
        protected DbCommand _qnt_SlctCmd;
        protected DbCommand _qnt_UpdtCmd;
        private bool m_logStats = true;

        public int RowCount
        {
            get { return m_rowCount; }
            set { m_rowCount = value; }
        }

        public int MaxDTRows
        {
            get { return VALBERIOSqliteDatabase3.MAX_DISPLAY_ROWS; }
        }

        /// <summary>
        /// When set, closing the file records its row count in the data-file list.
        /// </summary>
        public bool LogStats
        {
            get { return m_logStats; }
            set { m_logStats = value; }
        }

        public abstract int AddOrUpdateRow(List<ICaptureField> captureFields, out bool updated);

        /// <summary>
        /// DataSource must be set before CreateDB and OpenConnection use it. When append is false,
        /// CreateDB gets true and the file is new. A failure throws, so the result is always true.
        /// </summary>
        public bool FullOpen(string dataSource, AppInfo app, bool append)
        {
            DataSource = dataSource;
            CreateDB(!append);
            OpenConnection();
            TableOpen(app);
            // Turned back on so that closing this file records its row count.
            LogStats = true;
            return true;
        }

        /// <summary>
        /// Opens the file (a new one unless append) without the capture table.
        /// </summary>
        public void LiteOpen(string file, bool append)
        {
            DataSource = file;
            CreateDB(!append);
            OpenConnection();
        }

        /// <summary>
        /// Always true; whether the row was added or updated is discarded.
        /// </summary>
        public bool AddRow(List<ICaptureField> values)
        {
            bool updated;
            AddOrUpdateRow(values, out updated);
            return true;
        }

        /// <summary>
        /// Creates the capture table when it is missing and counts its rows.
        /// </summary>
        public virtual void TableOpen(AppInfo app)
        {
            OpenConnection();
            // The prepared commands fit the previous column layout. They are dropped so
            // CreateCmdsForAddRow builds them again.
            DisposeCmds();
            FieldInfo[] fields = app.GetSortedCaptureFields();
            string[] cols = new string[fields.Length];
            for (int i = 0; i < fields.Length; i++)
                cols[i] = fields[i].CaptureName;
            // Columns follow the sorted capture fields, the same names ColumnOf gives from
            // CaptureName.
            CreateTable(TABLE_NAME, "_id", cols, null);
            m_rowCount = ExecuteScalarGetInt("SELECT COUNT(*) FROM " + DbSafe.GetSafeIdentifier(TABLE_NAME));
        }

        /// <summary>
        /// The header stored in the file, or an empty string.
        /// </summary>
        public string GetHeader()
        {
            OpenConnection();
            // With no values table there is no header, which gives the same result as a missing
            // header row.
            if (!TableExists(VALBERIO_VAL_TBL_NAME))
                return string.Empty;
            m_command.CommandText = "SELECT Value FROM " + DbSafe.GetSafeIdentifier(VALBERIO_VAL_TBL_NAME) + " WHERE Name=@name";
            m_command.Parameters.Clear();
            AddParam(m_command, "@name");
            m_command.Parameters[0].Value = HEADER_NAME;
            object val = m_command.ExecuteScalar();
            m_command.Parameters.Clear();
            // ExecuteScalar gives null when no row matches and DBNull for a NULL value; both give
            // an empty string.
            return val == null || val is DBNull ? string.Empty : val.ToString();
        }

        public void SetHeader(string header)
        {
            OpenConnection();
            // Deleting first leaves at most this one header row, whatever was stored before.
            CreateTable(VALBERIO_VAL_TBL_NAME, new string[] { "Name", "Value" });
            m_command.CommandText = "DELETE FROM " + DbSafe.GetSafeIdentifier(VALBERIO_VAL_TBL_NAME) + " WHERE Name=@name";
            m_command.Parameters.Clear();
            AddParam(m_command, "@name");
            m_command.Parameters[0].Value = HEADER_NAME;
            m_command.ExecuteNonQuery();
            // The @name parameter of the delete is kept, so @value becomes index 1.
            m_command.CommandText = "INSERT INTO " + DbSafe.GetSafeIdentifier(VALBERIO_VAL_TBL_NAME) + "(Name,Value) VALUES(@name,@value)";
            AddParam(m_command, "@value");
            // A null header is stored as an empty string.
            m_command.Parameters[1].Value = header ?? string.Empty;
            m_command.ExecuteNonQuery();
            m_command.Parameters.Clear();
        }

        public virtual void Delete(string whereClause)
        {
            OpenConnection();
            // whereClause is SQL text. The parameters it names must be on m_command before the
            // call; they are cleared after it.
            m_command.CommandText = "DELETE FROM " + DbSafe.GetSafeIdentifier(TABLE_NAME) + " WHERE " + whereClause;
            // Lowers the count by the rows actually removed, so a clause matching nothing leaves
            // it unchanged.
            m_rowCount -= m_command.ExecuteNonQuery();
            m_command.Parameters.Clear();
        }

        protected void DeleteByRowId(int rowId)
        {
            OpenConnection();
            // Cleared so @id is at index 0.
            m_command.Parameters.Clear();
            AddParam(m_command, "@id");
            m_command.Parameters[0].Value = rowId;
            Delete("_id=@id");
        }

        protected void UpdateByRowID(int rowId, List<ICaptureField> captureFields)
        {
            OpenConnection();
            using (DbCommand cmd = m_connection.CreateCommand())
            {
                StringBuilder sql = new StringBuilder("UPDATE ");
                sql.Append(DbSafe.GetSafeIdentifier(TABLE_NAME)).Append(" SET ");
                for (int i = 0; i < captureFields.Count; i++)
                {
                    if (i > 0) sql.Append(',');
                    // A field whose Tag is not a FieldInfo throws here, before anything is run.
                    sql.Append(DbSafe.GetSafeIdentifier(ColumnOf(captureFields[i]))).Append("=@p").Append(i);
                    AddParam(cmd, "@p" + i);
                    cmd.Parameters[i].Value = captureFields[i].Text;
                }
                sql.Append(" WHERE _id=@id");
                AddParam(cmd, "@id");
                // @id follows the field parameters. For example, 3 fields give @p0..@p2 at indexes
                // 0-2 and @id at index 3.
                cmd.Parameters[captureFields.Count].Value = rowId;
                cmd.CommandText = sql.ToString();
                // A row id that matches no row changes 0 rows and throws.
                if (cmd.ExecuteNonQuery() != 1)
                    throw new Exception("Update command failed to change the row");
            }
        }

        /// <summary>
        /// Builds the insert command and, when a field is QNT or FIError, the select of a row whose
        /// other fields match and the update of its QNT/FIError fields (the _id parameter last).
        /// </summary>
        protected bool CreateCmdsForAddRow(List<ICaptureField> captureFields)
        {
            OpenConnection();
            DisposeCmds();
            StringBuilder cols = new StringBuilder();
            StringBuilder vals = new StringBuilder();
            StringBuilder where = new StringBuilder();
            StringBuilder set = new StringBuilder();
            m_insertCommand = m_connection.CreateCommand();
            DbCommand slct = m_connection.CreateCommand();
            DbCommand updt = m_connection.CreateCommand();
            bool hasQnt = false;

            for (int i = 0; i < captureFields.Count; i++)
            {
                // Each field goes to the insert. A QNT or FIError field also goes to the update's
                // SET, and every other field goes to the select's WHERE.
                string col = DbSafe.GetSafeIdentifier(ColumnOf(captureFields[i]));
                FieldInfo fld = captureFields[i].Tag as FieldInfo;
                if (i > 0) { cols.Append(','); vals.Append(','); }
                cols.Append(col);
                // Parameter names carry the field's index, but select and update indexes are
                // packed. For example, fields [A, Q, B] with Q as QNT give insert @p0-@p2, select
                // @w0,@w2 at 0-1, and update @u1 at 0 with @id at 1.
                vals.Append("@p").Append(i);
                AddParam(m_insertCommand, "@p" + i);

                if (fld != null && (fld.DefaultValType == DefaultValType.QNT || fld.DefaultValType == DefaultValType.FIError))
                {
                    hasQnt = true;
                    if (set.Length > 0) set.Append(',');
                    set.Append(col).Append("=@u").Append(i);
                    AddParam(updt, "@u" + i);
                }
                else
                {
                    if (where.Length > 0) where.Append(" AND ");
                    where.Append(col).Append("=@w").Append(i);
                    AddParam(slct, "@w" + i);
                }
            }

            m_insertCommand.CommandText = "INSERT INTO " + DbSafe.GetSafeIdentifier(TABLE_NAME) + "(" + cols + ") VALUES(" + vals + ")";

            if (hasQnt)
            {
                slct.CommandText = "SELECT _id FROM " + DbSafe.GetSafeIdentifier(TABLE_NAME)
                    + (where.Length > 0 ? " WHERE " + where : string.Empty) + " ORDER BY _id DESC LIMIT 1";
                // Added after the SET parameters, so @id is the last update parameter.
                AddParam(updt, "@id");
                updt.CommandText = "UPDATE " + DbSafe.GetSafeIdentifier(TABLE_NAME) + " SET " + set + " WHERE _id=@id";
                _qnt_SlctCmd = slct;
                _qnt_UpdtCmd = updt;
            }
            else
            {
                // Without a QNT or FIError field, no select or update is kept.
                slct.Dispose();
                updt.Dispose();
            }
            return true;
        }

        protected static bool TryConvertToInt32(object obj, out int value)
        {
            // The value is 0 whenever the result is false.
            value = 0;
            if (obj == null || obj is DBNull)
                return false;
            try
            {
                // Overflow, format and cast errors all land in the catch and give false.
                value = Convert.ToInt32(obj);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Records the row count of the file (0 when it is deleted) in the data-file list.
        /// </summary>
        protected virtual void OnLogStats(bool delDb)
        {
            // Logging is skipped when it is off or no file is set.
            if (!LogStats || string.IsNullOrEmpty(DataSource))
                return;
            try
            {
                DataFileXML data = DataFileXML.LoadFromPath(VALBERIO.Dashboard.Dashboard.GetExePath());
                data.SetRowCount(DataSource, delDb ? 0 : m_rowCount);
                data.Save();
            }
            catch { }
        }

        protected override void OnClose(bool deletingDb)
        {
            // Stats are logged while the row count and DataSource are still set; the base close
            // runs last.
            OnLogStats(deletingDb);
            DisposeCmds();
            base.OnClose(deletingDb);
        }

        private void DisposeCmds()
        {
            DisposeThis(ref m_insertCommand);
            DisposeThis(ref _qnt_SlctCmd);
            DisposeThis(ref _qnt_UpdtCmd);
        }

        private static string ColumnOf(ICaptureField field)
        {
            FieldInfo fld = field.Tag as FieldInfo;
            // Update and insert building depend on this throw for a field without field info.
            if (fld == null)
                throw new Exception("A capture field has no field info");
            return fld.CaptureName;
        }
    }
}
