using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using VALBERIO.Model;

namespace VALBERIO.Database2
{
    /// <summary>
    /// Read-only access to a lookup database: one prepared select of some columns of a table,
    /// for the rows whose match column equals a value.
    /// </summary>
    public class SQLiteHandler : DbBase
    {
        private DbCommand m_selectCmd;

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
        /// Prepares SELECT columns FROM table WHERE matchColumn = ?; with no columns the match
        /// column itself is selected. The database must be open.
        /// </summary>
        public void SetSelectCmd(string table, List<string> columns, string matchColumn)
        {
            StringBuilder sql = new StringBuilder("SELECT ");
            if (columns == null || columns.Count == 0)
            {
                sql.Append(DbSafe.GetSafeIdentifier(matchColumn));
            }
            else
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    if (i > 0) sql.Append(',');
                    sql.Append(DbSafe.GetSafeIdentifier(columns[i]));
                }
            }
            sql.Append(" FROM ").Append(DbSafe.GetSafeIdentifier(table));
            sql.Append(" WHERE ").Append(DbSafe.GetSafeIdentifier(matchColumn)).Append("=@key");

            OpenConnection();
            DisposeThis(ref m_selectCmd);
            m_selectCmd = m_connection.CreateCommand();
            m_selectCmd.CommandText = sql.ToString();
            AddParam(m_selectCmd, "@key");
        }

        /// <summary>
        /// Runs the prepared select for the value; null when it fails (no such table or column).
        /// </summary>
        public DbDataReader Select(string criteria)
        {
            try
            {
                m_selectCmd.Parameters[0].Value = criteria;
                return ExecuteReader(m_selectCmd);
            }
            catch
            {
                return null;
            }
        }

        protected override void OnClose(bool deletingDb)
        {
            DisposeThis(ref m_selectCmd);
            base.OnClose(deletingDb);
        }
    }
}
