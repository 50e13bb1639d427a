/*
 * Declares a grid control contract: a data source, a current row, and adding, updating and
 * deleting rows from lists of capture fields. It also covers moving, selecting or clearing the row
 * selection. UpdateRecordCount is an action the owner can assign, and Init supplies the parent
 * control, selection colour, data and a reload function from char to bool.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface IDataGridEx : IControl
    {
        int CurrentRowIndex { get; set; }

        bool IsRowSelected { get; }

        object DataSource { get; set; }

        int PrevKeyDownIndex { get; set; }

        System.Drawing.Color BackgroundColor { get; set; }

        bool RowHeadersVisible { get; set; }

        Action UpdateRecordCount { get; set; }

        event EventHandler CurrentCellChanged;

        void AddRow(int rowid, List<ICaptureField> values);

        void DeleteSelectedRow();

        void UpdateSelectedRow(List<ICaptureField> values);

        void AutosizeGridColumns();

        void DataGridExpand(bool expand);

        void DataGridFocus();

        void DataGridRowDeselect();

        void SetFirstSelected();
        
        void DataGridRowSelect();

        string GetSelectedRowValue(int columnIndex);

        void HideGrid();

        void Init(IControl parent, System.Drawing.Color select, Object data, Func<char, bool> reloadDT);

        void MoveToAndSelectFirstRow();
            
        void MoveToAndSelectLastRow();

        void Select(int row);

    }

}
