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
        private VALBERIOSqliteDatabase3  abp;   // Data Base
        private IDataGridEx         abq;   // Grid view object
        private ControlLogic        abr;

        /// <summary>
        /// Only the expected config file name is accepted; any other value throws, so a DataHandler
        /// always has a logic object.
        /// </summary>
        public DataHandler(ControlLogic logic, string config)
        {
            if (config == DashString.xml_file)
            {
                abr = logic;
                return;
            }
            throw new Exception(DashString.file_load_fault);
        }

        /***************************************************************/
        // Properties
        /***************************************************************/
        public IDbHandlerBase Database
        {
            get { return abp; }
        }

        /// <summary>
        /// Returns the file name without folder or extension, or null before a database is set.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                if (abp == null)
                    return null;

                return Path.GetFileNameWithoutExtension(abp.DataSource);
            }
        }

        public bool RowSelected  // Is a grid view row selected
        {
            // Throws if the grid has not been set by InitDataGrid.
            get { return abq.CurrentRowIndex > -1; }
        }

        public bool UsingGridView
        {
            get { return !(abq == null); }
        }

        public bool IsConnected
        {
            get { return abp != null && abp.IsConnected; }
        }

        public int RecordCount
        {
            get { return abp.RowCount; }
            set { abp.RowCount = value; }
        }

        public string SelectedRecord
        {
            get
            {
                // The grid index is local to the loaded page, so the page start is added. Rows are
                // shown newest first, so with RowCount 50, RowStartIndex 10 and row 2 selected,
                // record 38 is shown.
                if (abq.CurrentRowIndex < 0)
                    return DashString.row_not_selected;

                return (abp.RowCount - (abp.RowStartIndex + abq.CurrentRowIndex)).ToString();
            }
        }

        /***************************************************************/
        // Database methods
        /***************************************************************/
        public void Cleanup()
        {
            // Closes the database before the grid, and nulls both so a second call does nothing.
            if (abp != null)
            {
                abp.Close();
                abp = null;
            }
            if (abq != null) 
            {
                ((IDisposable)abq).Dispose();
                abq = null;
            }
        }

        public bool DBOpen(VALBERIOSqliteDatabase3 db, AppInfo app)
        {
            abp = db;
            db.TableOpen(app);
            return true;
        }

        public bool DBOpen(string dataSource, AppInfo app, bool append)
        {
            // Keeps an existing database object, so a later open reuses it.
            if (abp == null)
                abp = new VALBERIOSqliteDatabase3();

            return abp.FullOpen(dataSource, app, append);
        }

        public void DBClose()
        {
            abp.Close();
        }

        public bool DBAddRow(List<ICaptureField> values)
        {
            if (abp.AddRow(values))
            {
                // Adding works without a grid; update and delete below need one.
                if (abq != null)
                {
                    abq.AutosizeGridColumns();
                    abq.MoveToAndSelectFirstRow(); // assuming new row is always added at top of grid
                }
                return true;
            }
            return false;
        }

        public bool DBUpdateSelectedRow(List<ICaptureField> values)
        {
            // Update throws when the row cannot be written.
            abp.Update(abq.CurrentRowIndex, values);
            abq.AutosizeGridColumns();
            return true;
        }

        public bool DBDeleteSelectedRow()
        {
            abp.DeleteByDataTableIndex(abq.CurrentRowIndex);
            abq.AutosizeGridColumns();
            abq.MoveToAndSelectFirstRow();
            return true;
        }

        public void DBDeleteDataSource()
        {
            if (abp != null)
                abp.DeleteDB();
        }

        /***************************************************************/
        // Data grid methods
        /***************************************************************/
        public bool InitDataGrid(IDataGridEx grid, AppInfo app, IAppView parentCntrl)
        {
            // A driver whose table keeps no page (DataTable null) has no grid.
            if (abp.DataTable == null)
                return false;
            abq = grid;
            // The database's DataTable must exist before this call, since the grid binds to it.
            grid.Init((IControl)parentCntrl, app.RGBSelect, abp.DataTable,
                (Func<char, bool>)abp.ReloadDataTable);  // pagination method
            return true;
        }

        private void HandleGridNavigationKey(int key)
        {
            // prevKey holds the row before the key moved the cursor. A page loads only when the
            // cursor was already at the edge and the key did not move it.
            int prevKey = abq.PrevKeyDownIndex;

            switch (key)
            {
                case (int)ConsoleKey.UpArrow:
                    // At the top row of a page that is not the first, the previous page loads and
                    // the cursor goes to its last row, so scrolling looks continuous.
                    if ((prevKey == abq.CurrentRowIndex) && (abq.CurrentRowIndex == 0) &&
                        (abp.RowStartIndex != 0) && (abp.ReloadDataTable(DTFormat.Up)))
                    {
                        abq.MoveToAndSelectLastRow();
                    }
                    // prevKey is local, so this write is lost at return.
                    prevKey = abq.CurrentRowIndex;
                    break;

                case (int)ConsoleKey.DownArrow:
                    if ((prevKey == abq.CurrentRowIndex) && (abq.CurrentRowIndex == abp.MaxDTRows - 1) &&
                        (abp.RowCount - abp.RowStartIndex != abp.MaxDTRows) &&
                        (abp.ReloadDataTable(DTFormat.Down)))
                    {
                        abq.MoveToAndSelectFirstRow();
                    }
                    prevKey = abq.CurrentRowIndex;
                    break;
            }
        }

        private void HandleGridNavigation(char nav)
        {
            switch (nav)
            {
                // Top and Bottom move the cursor even if the reload returns false; Up and Down
                // leave the grid unchanged when no page loads.
                case DTFormat.Top:
                    abp.ReloadDataTable(nav);
                    abq.MoveToAndSelectFirstRow();
                    break;

                case DTFormat.Up:
                    if (!abp.ReloadDataTable(nav))
                        return;
                    abq.MoveToAndSelectFirstRow();
                    break;

                case DTFormat.Down:
                    if (!abp.ReloadDataTable(nav))
                        return;
                    abq.MoveToAndSelectFirstRow();
                    break;

                case DTFormat.Bottom:
                    abp.ReloadDataTable(nav);
                    abq.MoveToAndSelectLastRow();
                    break;
            }
        }
    }
}
