/*
 * Wraps one VALBERIOSqliteDatabase3 and an optional grid view so dashboard code can open, page
 * through and edit records in one place. A DBOpen overload sets the database first. InitDataGrid
 * then binds the grid to the database's current page (DataTable) and passes it ReloadDataTable for
 * paging. The row methods act on the grid's selected row within that page. Most members
 * dereference m_db or m_grid without a null check, so they rely on that order, and Cleanup returns
 * the handler to its unopened state.
 */
using System;
using System.IO;
using System.Collections.Generic;

using VALBERIO.Common;
using VALBERIO.DashUI;
using VALBERIO.Database2;
using VALBERIO.Model;

using DashString = VALBERIO.Data.en_data_config;
using DBQuery = VALBERIO.Data.en_queries_sql;

namespace VALBERIO.Dashboard
{
    /***************************************************************/
    // Class: DataHandler
    /***************************************************************/
    public class DataHandler
    {
        /// <summary>
        /// Null until a DBOpen overload runs and again after Cleanup; DBClose closes it but keeps
        /// the reference.
        /// </summary>
        private VALBERIOSqliteDatabase3  m_db;   // Data Base
        private IDataGridEx         m_grid;   // Grid view object
        private ControlLogic        m_logic;

        /// <summary>
        /// Accepts only a config equal to DashString.xml_file; any other value throws, so no
        /// handler is built without it.
        /// </summary>
        public DataHandler(ControlLogic logic, string config)
        {
            if (config == DashString.xml_file)
            {
                m_logic = logic;
                return;
            }
            throw new Exception(DashString.file_load_fault);
        }

        /***************************************************************/
        // Properties
        /***************************************************************/
        public IDbHandlerBase Database
        {
            get { return m_db; }
        }

        public string DatabaseName
        {
            get
            {
                if (m_db == null)
                    return null;

                return Path.GetFileNameWithoutExtension(m_db.DataSource);
            }
        }

        public bool RowSelected  // Is a grid view row selected
        {
            get { return m_grid.CurrentRowIndex > -1; }
        }

        public bool UsingGridView
        {
            get { return !(m_grid == null); }
        }

        public bool IsConnected
        {
            get { return m_db != null && m_db.IsConnected; }
        }

        public int RecordCount
        {
            get { return m_db.RowCount; }
            set { m_db.RowCount = value; }
        }

        public string SelectedRecord
        {
            get
            {
                if (m_grid.CurrentRowIndex < 0)
                    return DashString.row_not_selected;

                // Turns the page-relative grid row into a record number counted down from the
                // total: RowCount 100, RowStartIndex 20 and row 3 give "77".
                return (m_db.RowCount - (m_db.RowStartIndex + m_grid.CurrentRowIndex)).ToString();
            }
        }

        /***************************************************************/
        // Database methods
        /***************************************************************/
        public void Cleanup()
        {
            if (m_db != null)
            {
                m_db.Close();
                m_db = null;
            }
            if (m_grid != null) 
            {
                m_grid.Dispose();
                m_grid = null;
            }
        }

        public bool DBOpen(VALBERIOSqliteDatabase3 db, AppInfo app)
        {
            // Adopts a database created elsewhere and opens its table; the return value is always
            // true and does not reflect TableOpen.
            m_db = db;
            db.TableOpen(app);
            return true;
        }

        public bool DBOpen(string dataSource, AppInfo app, bool append)
        {
            // An existing database object is reused rather than replaced, so reopening keeps the
            // same instance.
            if (m_db == null)
                m_db = new VALBERIOSqliteDatabase3();

            return m_db.FullOpen(dataSource, app, append);
        }

        public void DBClose()
        {
            m_db.Close();
        }

        public bool DBAddRow(List<ICaptureField> values)
        {
            // The grid is refreshed only when the row was stored and a grid is bound; without a
            // grid the add still reports success.
            if (m_db.AddRow(values))
            {
                if (m_grid != null)
                {
                    m_grid.AutosizeGridColumns();
                    m_grid.MoveToAndSelectFirstRow(); // assuming new row is always added at top of grid
                }
                return true;
            }
            return false;
        }

        public bool DBUpdateSelectedRow(List<ICaptureField> values)
        {
            // Update throws when the row cannot be written.
            m_db.Update(m_grid.CurrentRowIndex, values);
            // The index given to Update is the grid's page-relative row, so a grid must be bound;
            // reaching here means Update did not throw, hence the unconditional true.
            m_grid.AutosizeGridColumns();
            return true;
        }

        public bool DBDeleteSelectedRow()
        {
            // Deletes by position in the current page, not by record number, then resets the
            // selection to the first row.
            m_db.DeleteByDataTableIndex(m_grid.CurrentRowIndex);
            m_grid.AutosizeGridColumns();
            m_grid.MoveToAndSelectFirstRow();
            return true;
        }

        public void DBDeleteDataSource()
        {
            if (m_db != null)
                m_db.DeleteDB();
        }

        /***************************************************************/
        // Data grid methods
        /***************************************************************/
        public bool InitDataGrid(IDataGridEx grid, AppInfo app, IAppView parentCntrl)
        {
            // A driver whose table keeps no page (DataTable null) has no grid.
            if (m_db.DataTable == null)
                return false;
            // The grid is kept only after the page check, so UsingGridView stays false when no
            // table exists.
            m_grid = grid;
            grid.Init(parentCntrl, app.RGBSelect, m_db.DataTable,
                m_db.ReloadDataTable);  // pagination method
            return true;
        }

        /// <summary>
        /// Arrow keys cross page boundaries only when the selection sits on the page's edge row and
        /// has not moved since the previous key-down.
        /// </summary>
        private void HandleGridNavigationKey(int key)
        {
            int prevKey = m_grid.PrevKeyDownIndex;

            switch (key)
            {
                case (int)ConsoleKey.UpArrow:
                    // The && chain calls ReloadDataTable last, so the previous page loads only
                    // from row 0 of a page that is not the first; the last row is then selected so
                    // movement continues upward.
                    if ((prevKey == m_grid.CurrentRowIndex) && (m_grid.CurrentRowIndex == 0) &&
                        (m_db.RowStartIndex != 0) && (m_db.ReloadDataTable(DTFormat.Up)))
                    {
                        m_grid.MoveToAndSelectLastRow();
                    }
                    prevKey = m_grid.CurrentRowIndex;
                    break;

                case (int)ConsoleKey.DownArrow:
                    // With MaxDTRows 50, RowCount 120 and RowStartIndex 50, 70 rows remain from
                    // the start, not 50, so the next page loads; at RowStartIndex 70 exactly 50
                    // remain and no reload happens.
                    if ((prevKey == m_grid.CurrentRowIndex) && (m_grid.CurrentRowIndex == m_db.MaxDTRows - 1) &&
                        (m_db.RowCount - m_db.RowStartIndex != m_db.MaxDTRows) &&
                        (m_db.ReloadDataTable(DTFormat.Down)))
                    {
                        m_grid.MoveToAndSelectFirstRow();
                    }
                    prevKey = m_grid.CurrentRowIndex;
                    break;
            }
        }

        /// <summary>
        /// Top and Bottom reload without checking the result, while Up and Down leave the selection
        /// untouched when ReloadDataTable reports no move.
        /// </summary>
        private void HandleGridNavigation(char nav)
        {
            switch (nav)
            {
                case DTFormat.Top:
                    m_db.ReloadDataTable(nav);
                    m_grid.MoveToAndSelectFirstRow();
                    break;

                case DTFormat.Up:
                    if (!m_db.ReloadDataTable(nav))
                        return;
                    m_grid.MoveToAndSelectFirstRow();
                    break;

                case DTFormat.Down:
                    if (!m_db.ReloadDataTable(nav))
                        return;
                    m_grid.MoveToAndSelectFirstRow();
                    break;

                case DTFormat.Bottom:
                    m_db.ReloadDataTable(nav);
                    m_grid.MoveToAndSelectLastRow();
                    break;
            }
        }
    }
}
