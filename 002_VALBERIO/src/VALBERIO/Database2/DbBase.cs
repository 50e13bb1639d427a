using System;
using System.Text;
using System.Data;
using VALBERIO.Model;
using System.Data.Common;
using System.IO;

namespace VALBERIO.Database2
{
    public abstract class DbBase : IDisposable
	{
		//these must start with any db alpha char
		public const string UNIQUE_COLUMN_NAME = "RowID";
		public const string VALBERIO_VAL_TBL_NAME = "valberioValTbl";

		protected DbConnection m_connection;
		protected DbCommand m_command;
		protected DbTransaction m_transaction;

		string m_dsrc=string.Empty;

		//abstract methods

		protected abstract void CreateDatabase(string dbDataSource);
		protected abstract DbConnection CreateDbConnection(string dbDataSource);

		//properties
		public string DataSource
		{
			get
			{
				return m_dsrc;
			}
			set
			{
				// Closing first keeps the connection from staying attached to the previous file
				// after the path changes.
				Close();
				m_dsrc = value;
			}
		}
        public bool IsConnected
        {
            get
            {
                return m_connection != null && m_connection.State == ConnectionState.Open;
            }
        }


		~DbBase()
		{
			Dispose( false );
		}


        bool disposed = false;
        public void Dispose()
        {
            if (disposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);
            disposed = true;
        }


        protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				Close();
		}

		//methods

        public void BeginTransaction()
        {
            BeginTransaction(true);
        }


		/// <summary>
		/// begin a transaction
		/// </summary>
		public void BeginTransaction( bool forceBegin )
		{
			if ( m_transaction != null)
			{
				// With forceBegin the pending transaction is disposed without a commit, so its
				// uncommitted changes are lost; without it the existing transaction is kept. The
				// connection must already be open.
				if ( forceBegin )
					m_transaction.Dispose();
				else
					return;
			}

			m_transaction = m_connection.BeginTransaction();
		}

		/// <summary>
		/// commit the current transaction
		/// and begin a new one
		/// </summary>
		public void CommitAndBeginTrans()
		{
			CommitAndDisposeTrans();
			m_transaction = m_connection.BeginTransaction();
		}


		/// <summary>
		/// commit the current transaction (if there's one), 
		/// no new transaction will be opened
		/// </summary>
		public void CommitAndDisposeTrans()
		{
			if ( m_transaction != null)
			{
				m_transaction.Commit();
				m_transaction.Dispose();
				m_transaction = null;
				//to prevent: "Open DataReader associated with this Command must be closed."
				m_command.Transaction=null;
			}
		}

		/// <summary>
		/// rollback the changes in the current transaction
		/// </summary>
		public void RollbackAndDisposeTrans()
		{
			if ( m_transaction != null)
			{
				m_transaction.Rollback();
				m_transaction.Dispose();
				m_transaction = null;
				// Cleared for the same reason as in CommitAndDisposeTrans.
				m_command.Transaction=null;
			}
		}

		/// <summary>
		/// execute the non-query string
		/// </summary>
		/// <returns>Returns the number of rows affected.</returns>
		public int ExecuteNonQuery(DbCommand cmd)
		{
			return cmd.ExecuteNonQuery();
		}

		public int ExecuteNonQuery(string sql)
		{
			// The shared command is reused, so its previous text is replaced and any parameters
			// already added to it stay attached. The connection must already be open.
			m_command.CommandText = sql;
			return ExecuteNonQuery( m_command );
		}

		/// <summary>
		/// execute a scalar command
		/// </summary>
		/// <returns>return an object represent the first value of the first column of the result </returns>
		public object ExecuteScalar(DbCommand cmd)
		{
			return cmd.ExecuteScalar();
		}

		/// <summary>
		/// execute a scalar command
		/// </summary>
		/// <returns>return an object represent the first value of the first column of the result </returns>

		public object ExecuteScalar(string sql)
		{
			m_command.CommandText = sql;
			return ExecuteScalar( m_command );
		}


		/// <summary>
		/// execute a scalar command. 
		/// NOTE: the sqlCmd should not be a non-query command
		/// </summary>
		/// <returns>return an integer represent the first value of the first column of the result 
		/// </returns>
		public int ExecuteScalarGetInt(string sql)
		{
			// A null result converts to 0; a value that is not a whole number throws.
			return Convert.ToInt32(ExecuteScalarGetString(sql));
		}

		/// <summary>
		/// execute a scalar command. 
		/// NOTE: the sqlCmd should not be a non-query command
		/// </summary>
		/// <returns>return an string represent the first value of the first column of the result 
		/// </returns>
		public string ExecuteScalarGetString(string sql)
		{
			// Opens the connection if needed, so this can be the first call on a new instance.
			OpenConnection();
			object r = ExecuteScalar(sql);
			return r == null ? null : r.ToString();
	
		}

		/// <summary>
		/// make sure the connection is opened
		/// </summary>
		protected void OpenConnection()
		{
			try
			{
				if (m_connection != null)
				{
					// An already open connection is reused; clearing Transaction keeps the shared
					// command from pointing at a transaction that was committed or disposed.
					if (m_connection.State == ConnectionState.Open)
					{
						if (m_command == null)
							m_command = m_connection.CreateCommand();
						else
							m_command.Transaction = null;
						return;
					}
					else if (m_connection.State != ConnectionState.Closed)
						m_connection.Close();

					// A connection in any other state is thrown away and rebuilt from m_dsrc.
					m_connection.Dispose();
					m_connection = null;
				}

				// Only an existing file is opened; creating a new file is left to CreateDB, so a
				// missing file throws here instead of yielding an empty database.
				if (File.Exists(m_dsrc))
				{
					m_connection = CreateDbConnection( m_dsrc );
					m_connection.Open();
				}
				else
					throw new Exception("tries to open a non-existent db: ");

				if (m_connection.State == ConnectionState.Open)
				{
					if (m_command != null)
						m_command.Dispose();

					m_command = m_connection.CreateCommand();
				}
				else
					throw new Exception("cannot open db: ");


			}
			catch
			{
				// On any failure both command and connection are disposed and nulled, so the next
				// call starts from a clean state before the exception is rethrown.
				if (m_command != null)
				{
					m_command.Dispose();
					m_command = null;
				}

				if (m_connection != null)
				{
					m_connection.Dispose();
					m_connection = null;
				}
				throw;
			}

		}


		public virtual void CreateDB( bool overwrite )
		{
			// With overwrite false an existing file is left untouched, including its open
			// connection.
			if ( File.Exists( m_dsrc ))
			{
				if ( overwrite )
				{
					// The connection is closed before the delete so the file is not held open.
					Close();
					File.Delete( m_dsrc );
				}
				else
					return;
			}
			else
				Close();

			CreateDatabase( m_dsrc );
		}

		protected virtual void OnClose(bool deletingDb)
		{
			// Released in order: transaction, then command, then connection. Errors while closing
			// the connection are ignored.
			if (m_transaction != null)
			{
				m_transaction.Dispose();
				m_transaction = null;
			}

			if (m_command != null)
			{
				m_command.Dispose();
				m_command = null;
			}

			if (m_connection != null)
			{
				try
				{
					m_connection.Close();
					m_connection.Dispose();
					m_connection = null;
				}
				catch
				{
				}
			}

		}


		/// <summary>
		/// execute a query
		/// </summary>
		public DbDataReader ExecuteReader(DbCommand cmd)
		{
			return cmd.ExecuteReader();
		}

		/// <summary>
		/// execute a query
		/// </summary>
		public DbDataReader ExecuteReader(string sql)
		{
			// Unlike GetDataReader, this does not open the connection.
			m_command.CommandText = sql;
			return m_command.ExecuteReader();

		}

	
		public DbDataReader GetDataReader(string sql)
		{
			OpenConnection();
			return ExecuteReader(sql);
		}

		public virtual void Open()
		{
			OpenConnection();
		}

		public  void Close()
		{
			OnClose(false);
		}

		public virtual bool TableExists(string tableName)
		{
			string sql = "SELECT name FROM sqlite_master WHERE type='table'"
				+ " AND name="+DbSafe.GetSafeStringLiteral(tableName);
			// No matching row gives null, so the comparison is false.
			return ExecuteScalarGetString(sql) == tableName;
		}

		/// <summary>
		/// close the connection and delete the db file
		/// </summary>
		public void DeleteDB()
		{
			OnClose(true);
			IOHelp.FileDelete(m_dsrc);
		}


		# region helper funcs

		/// <summary>
		/// dispose and set the instance to null
		/// </summary>
		protected static void DisposeThis(ref DbCommand d)
		{
			if (d != null)
			{
				d.Dispose();
				d = null;
			}
		}


		protected static void AddParam(DbCommand c, string name)
		{
			AddParam( c,name,DbType.String );
		}

		// t is unused, the parameter is always added as a string
		protected static void AddParam(DbCommand c, string name, DbType t)
		{
		    DbParameter param = c.CreateParameter();
		    param.DbType = DbType.String;
			param.ParameterName= name;
			c.Parameters.Add( param );
		}


		public void CreateTable(string tableName, string[] columnNames)
		{
			CreateTable( tableName, UNIQUE_COLUMN_NAME,columnNames, null);
		}

		protected void CreateTable(string tableName, string[] columnNames,  string[] colProperties)
		{
			CreateTable( tableName, UNIQUE_COLUMN_NAME,columnNames, colProperties);
		}


		protected void CreateTable(string tableName, string primaryKeyName, string[] columnNames,  string[] colProperties)
		{
			// An existing table is left as is, even if its columns differ.
			if ( TableExists( tableName ) )
				return;

			StringBuilder sql = new StringBuilder( "CREATE TABLE "  );
			sql.Append( DbSafe.GetSafeIdentifier(tableName) );
			// For "T" with columns a and b this builds CREATE TABLE T(RowID INTEGER PRIMARY KEY,a
			// VARCHAR2,b VARCHAR2), with the table and column names passed through
			// GetSafeIdentifier.
			sql.Append("(" + primaryKeyName + " INTEGER PRIMARY KEY" );

			for  (short i=0;i<columnNames.Length;i++)
			{
				sql.Append(',');
				sql.Append( DbSafe.GetSafeIdentifier(columnNames[i]) );
				sql.Append(" VARCHAR2" );
				// colProperties may be null or shorter than columnNames, and null entries are
				// skipped.
				if (colProperties != null && colProperties.Length > i)
				{
					string p= colProperties[i];
					if (p!=null)
						sql.Append(' ').Append( p );
				}
			}

			sql.Append( ')' );
			ExecuteNonQuery( sql.ToString() );
		}
		#endregion

	}
}
