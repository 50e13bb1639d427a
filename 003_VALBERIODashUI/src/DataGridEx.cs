/*
 * Wraps a Windows Forms DataGrid bound to one DataTable, hides its built-in scroll bars and places
 * two custom bars on the parent control that drive horizontal scrolling and page reloads while the
 * grid is expanded. Init must run first: it stores the table and the reload callback, collapses
 * the built-in bars, creates the custom ones, builds the table style and sizes the columns. The
 * other methods depend on the table and on TableStyles[0] that Init leaves behind. A row is
 * highlighted by swapping SelectionBackColor and SelectionForeColor, and OnCurrentCellChanged
 * reapplies the highlight after every move. Paging goes through the reload callback, which gets
 * 'T', 'B', 'U' or 'D' from the vertical bar's buttons, from arrow keys held at an edge row, or
 * 'T' when the grid collapses; its boolean result decides whether a row is reselected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;
using DataGridVScrollBar = VALBERIO.DashUI.Controls.Horizontal;
using DataGridHScrollBar = VALBERIO.DashUI.Controls.Vertical;

#pragma warning disable 0612
namespace VALBERIO.DashUI
{
    /// <summary>
    /// The explicit interface members at the bottom forward to the base DataGrid, so code that
    /// holds only the interfaces drives this same control.
    /// </summary>
    public class DataGridEx: DataGrid, IDataGridEx
    {
        /// <summary>
        /// Custom vertical bar placed on the parent in Init. Its buttons report 'T', 'B', 'U' or
        /// 'D' to dgVScrollOnMouseUp, and a Width of zero marks the collapsed state in which
        /// dgOnKeyUp ignores arrow keys.
        /// </summary>
        private DataGridVScrollBar vScrollBar;
        /// <summary>
        /// Custom horizontal bar placed on the parent in Init; its left and right buttons step
        /// gridHScrollBar.
        /// </summary>
        private DataGridHScrollBar hScrollBar;
        /// <summary>
        /// The grid's own horizontal bar, shrunk to zero height; dgHScrollOnMouseUp moves it by
        /// setting its Value.
        /// </summary>
        private HScrollBar gridHScrollBar;
        /// <summary>
        /// Size and Location captured in Init and put back by DataGridExpand(false) after the
        /// expanded layout has replaced them.
        /// </summary>
        private Size normalSize;
        private Point normalLocation;
        /// <summary>
        /// Row index seen at the previous Up or Down key release. DataGridRowSelect sets it to -2,
        /// which no row index can equal, so after the row changes, the edge row must see two
        /// releases in a row before dgOnKeyUp asks for another page.
        /// </summary>
        private int prevKeyDownIndex=-1;
        /// <summary>
        /// Background for the highlighted row, applied by DataGridRowSelect.
        /// </summary>
        private Color selectColor;
        /// <summary>
        /// Table passed to Init, bound as DataSource and read for row counts, so Init must be given
        /// a DataTable.
        /// </summary>
        private DataTable dataTable;
        /// <summary>
        /// Paging callback: 'T', 'B', 'U' or 'D' goes in, and a true result tells the callers here
        /// to reselect a row. dgVScrollOnMouseUp and DataGridExpand skip it when it is null.
        /// </summary>
        private Func<char, bool> reloadDT;
        /// <summary>
        /// Optional callback run after each current-cell change and when the first row is
        /// reselected in place.
        /// </summary>
        private Action updateRecordCount;

        public DataGridEx()
		{
        }

        public bool IsFocused
        {
            get { return Focused; }
        }
        
        public bool IsRowSelected
        {
            get { return CurrentRowIndex>=0; }
        }

        public int PrevKeyDownIndex
        {
            get { return prevKeyDownIndex; }
            set { prevKeyDownIndex = value; }
        }

        private Color GetSelectColor()
        {
            return selectColor;
        }
        private void SetSelectColor(Color b)
        {
            selectColor = b;
        }

        private DataTable GetDataTable()
        {
            return dataTable;
        }
        private void SetDataTable(DataTable b)
        {
            dataTable = b;
        }

        private Func<char, bool> GetReloadDT()
        {
            return reloadDT;
        }
        private void SetReloadDT(Func<char, bool> b)
        {
            reloadDT = b;
        }

        public Action UpdateRecordCount
        {
            get { return updateRecordCount; }
            set { updateRecordCount = value; }
        }

        #region Public Methods

        /// <summary>
        /// Must be called before any other member, with a parent that is a Control and a dt that is
        /// a DataTable, since both are cast with as and then used. Each call adds another KeyUp
        /// handler and another pair of bars to the parent.
        /// </summary>
        public void Init(IControl parent, Color select, object dt, Func<char, bool> reloadDT)
        {
            SetDataTable(dt as DataTable);
            SetReloadDT(reloadDT);

            
            // Starts with a white/black selection so no row looks highlighted until
            // DataGridRowSelect applies the select colour.
            // The device's grid has no caption bar and takes no edits.
            CaptionVisible = false;
            ReadOnly = true;
            SelectionBackColor =Color.White;
            SelectionForeColor = Color.Black;
            SetSelectColor(select);
            KeyUp += dgOnKeyUp;

            // The built-in bars stay in place but get zero width or height, so only the custom
            // bars show.
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i] is VScrollBar)
                {
                    Controls[i].Width = 0;
                    
                }
                else if (Controls[i] is HScrollBar)
                {
                    gridHScrollBar = Controls[i] as HScrollBar;
                    gridHScrollBar.Height = 0;
                }
            }
            // Mono adds the grid's own horizontal bar to Controls only once it is needed.
            gridHScrollBar = HorizScrollBar as HScrollBar;
            // Captured here, before DataGridExpand can move or resize the grid.
            normalLocation = Location;
            normalSize = Size;
            // Both bars start at the same rectangle that DataGridExpand(true) gives the grid, and
            // stay hidden until DataGridFocus shows them.
            vScrollBar= new DataGridVScrollBar(new Point(5 , 25) , new Size(201, 201));
            hScrollBar = new DataGridHScrollBar(new Point(5 , 25), new Size(201, 201));
            vScrollBar.MouseUp += dgVScrollOnMouseUp;
            hScrollBar.MouseUp += dgHScrollOnMouseUp;
            var c = parent as Control;
            // The bars are siblings of the grid on the parent, not its children, so they need
            // their own Show, Hide and BringToFront calls.
            c.Controls.Add(vScrollBar);
            c.Controls.Add(hScrollBar);
            vScrollBar.Hide();
            hScrollBar.Hide();

            // Styles come first because AutosizeGridColumns reads TableStyles[0], which
            // InitDataGridStyles creates.
            InitDataGridStyles();
            AutosizeGridColumns();
        }
        public void SetFirstSelected()
        {
        }

        /// <summary>
        /// Re-measures the columns for the current table contents, then selects the first row.
        /// </summary>
        public void AddRow(int rowid,List<ICaptureField> values )
        {
            AutosizeGridColumns();
            MoveToAndSelectFirstRow();
        }
        public void DeleteSelectedRow()
        {
            AutosizeGridColumns();
            MoveToAndSelectFirstRow();
        }
        public void UpdateSelectedRow(List<ICaptureField> values)
        {
            AutosizeGridColumns();
        }

        /// <summary>
        /// Collapsing zeroes the custom bars' thickness, which also turns off arrow-key paging. It
        /// then puts the grid back where Init found it and asks the callback for the first page
        /// ('T'), resizing and selecting only when that returns true. Expanding gives the bars
        /// their ScrollSize thickness, brings them to the front, moves the grid to the 201 by 201
        /// rectangle at (5, 25) and focuses it.
        /// </summary>
        public void DataGridExpand(bool expand)
        {
            if (!expand)
            {
                hScrollBar.Height = 0;
                vScrollBar.Width = 0;
                Location = normalLocation;
                Size = normalSize;
                if (GetReloadDT() != null && GetReloadDT()('T'))
                {
                    AutosizeGridColumns();
                    MoveToAndSelectFirstRow();
                }
            }
            else
            {
                hScrollBar.Height = vScrollBar.ScrollSize;
                vScrollBar.Width = vScrollBar.ScrollSize+2;
                hScrollBar.BringToFront();
                vScrollBar.BringToFront();              
                Location = new Point(5 , 25);
                Size = new Size(201, 201);
                AutosizeGridColumns();
                this.Focus();
            }
        }
        /// <summary>
        /// The custom bars live on the parent, so hiding the grid alone would leave them visible.
        /// </summary>
        public void HideGrid()
        {
            Hide();
            hScrollBar.Hide();
            vScrollBar.Hide();
        }
        /// <summary>
        /// Does nothing on an empty table. When row 0 is already current, assigning 0 changes no
        /// cell and OnCurrentCellChanged would not run, so this branch applies the highlight and
        /// the count update directly.
        /// </summary>
        public void MoveToAndSelectFirstRow()
        {
            if (GetDataTable().Rows.Count > 0 )
            {
                if(CurrentRowIndex==0)
                {
                    CurrentRowIndex=0;
                    DataGridRowSelect();
                    if(UpdateRecordCount!=null)
                    {
                        UpdateRecordCount();
                    }
                }
                CurrentRowIndex=0;
            }
        }
        /// <summary>
        /// A CurrentRowIndex of -1 means there is no row, and nothing is highlighted.
        /// </summary>
        public void DataGridRowSelect()
        {
            if (CurrentRowIndex != -1)
            {
                SelectionBackColor = GetSelectColor();
                SelectionForeColor = Color.White;
                Select(CurrentRowIndex);
                // -2 matches no row index, so the next arrow-key release cannot trigger paging in
                // dgOnKeyUp.
                prevKeyDownIndex=-2;
            }
        }
        /// <summary>
        /// The move stops at the last row.
        /// </summary>
        public void MoveToAndSelectNext()
        {
            // The highlight comes from OnCurrentCellChanged, which the index change raises.
            if(CurrentRowIndex<GetDataTable().Rows.Count-1)
            CurrentRowIndex += 1;
        }
        public void MoveToAndSelectPrev()
        {
            // At row 0 nothing happens; the index does not wrap to the end.
            if (CurrentRowIndex >0)
            CurrentRowIndex -=1;
         }
        public void MoveToAndSelectLastRow()
        {
            if (GetDataTable().Rows.Count > 0 )
            {
                // Clears the old highlight and restores the white background and black text before
                // the jump.
                DataGridRowDeselect();

                CurrentRowIndex = GetDataTable().Rows.Count - 1;
                // Already on the last row, the assignment fires no cell change to reselect it.
                DataGridRowSelect();
            }
        }
        public void DataGridFocus()
        {
            // Shows the custom bars and the grid and gives the grid focus, so its KeyUp reaches
            // dgOnKeyUp.
            vScrollBar.Show();
            vScrollBar.BringToFront();
            hScrollBar.Show();
            hScrollBar.BringToFront();
            Show();
            BringToFront();
            this.Focus();
        }
        public void DataGridRowDeselect()
        {
            if (CurrentRowIndex != -1)
            {
                // Restores the white background and black text set in Init, so the row no longer
                // looks highlighted.
                SelectionBackColor = Color.White;
                SelectionForeColor = Color.Black;
                UnSelect(CurrentRowIndex);
            }
        }

        #endregion


        
    
        #region SCROLLBAR
        /// <summary>
        /// The left/right buttons shift the built-in bar by one LargeChange, kept within its
        /// Minimum and Maximum.
        /// </summary>
        void dgHScrollOnMouseUp(object sender, MouseEventArgs e)
        {
            int x = e.X, y = e.Y;

            // Coordinates are relative to the custom bar, and presses outside both end buttons do
            // nothing. With Value 30, LargeChange 20 and Minimum 0, the left button gives 10 and
            // then 0, never going below Minimum.
            if (hScrollBar.IsMouseOnLeftTopBtn(x, y))
            {
                gridHScrollBar.Value = Math.Max(gridHScrollBar.Minimum, gridHScrollBar.Value - gridHScrollBar.LargeChange);
            }
            else if (hScrollBar.IsMouseOnRightBottomBtn(x, y))
            {
                gridHScrollBar.Value = Math.Min(gridHScrollBar.Maximum, gridHScrollBar.Value + gridHScrollBar.LargeChange);
            }
        }

        void dgVScrollOnMouseUp(object sender, MouseEventArgs e)
        {         
            // Without a paging callback the vertical bar's buttons are ignored.
            if (GetReloadDT() == null)
            {
                return;
            }

            int x = e.X, y = e.Y;

            char ret = vScrollBar.GetButtonAt(x, y);

            // 'T' and 'B' reposition the selection whatever the callback returns. 'U' and 'D'
            // reselect the first row only when it returns true, and any other button character is
            // ignored.
            switch (ret)
            {
                case 'T':
                    GetReloadDT().Invoke(ret);
                    MoveToAndSelectFirstRow();
                    break;                
                case 'B':
                    GetReloadDT().Invoke(ret);
                    MoveToAndSelectLastRow();
                    break;                
                case 'U':
                    if (GetReloadDT().Invoke(ret))
                    {
                        MoveToAndSelectFirstRow();
                    }
                    break;                
                case 'D':
                    if (GetReloadDT().Invoke(ret))
                    {
                        MoveToAndSelectFirstRow();
                    }
                    break;
            }
        }

        void dgOnKeyUp(object sender, KeyEventArgs e)
        {
            // A Width of zero means the grid is collapsed, and arrow keys then only move within
            // the grid.
            if (vScrollBar.Width == 0)
            {
                return;
            }

            switch (e.KeyValue)
            {
                case (int)Keys.Up:
                    
                    // Pages up only when this release left the row at 0 and the previous release
                    // was also at 0, meaning the key could not move any further. The callback runs
                    // only after both checks pass, and the new page starts from its last row so
                    // upward movement continues.
                    if (prevKeyDownIndex==CurrentRowIndex && CurrentRowIndex== 0 && GetReloadDT()('U'))
                    {
                        MoveToAndSelectLastRow();
                    }
                    prevKeyDownIndex = CurrentRowIndex;
                   
                    break;
                case (int)Keys.Down:
                    // The same rule applies at row index 9: if the row stays unchanged there
                    // across two releases, 'D' is requested and a loaded page starts at its first
                    // row.
                    if (prevKeyDownIndex==CurrentRowIndex && CurrentRowIndex == 9 && GetReloadDT()('D'))
                    {
                        MoveToAndSelectFirstRow();
                    }
                    prevKeyDownIndex = CurrentRowIndex;
                    break;
            }
        }
        #endregion
        
        public string  GetSelectedRowValue(int columnIndex)
        {
            return this[CurrentRowIndex, columnIndex].ToString();
        }

        /// <summary>
        /// Rebinds the grid to the stored table and replaces every table style with one whose
        /// MappingName is the table's name and which has one text column per DataColumn. Widths
        /// start at -1; AutosizeGridColumns later sets every column except column 0.
        /// </summary>
        public void InitDataGridStyles()
        {
            DataSource = GetDataTable();
            // For the columns in the data set, create a mapping in the data table style of this data grid           
            DataGridTableStyle dgts = new DataGridTableStyle();
            dgts.MappingName = GetDataTable().TableName;
            // A desktop table style has its own row headers; the grid's setting is kept.
            dgts.RowHeadersVisible = RowHeadersVisible;

            DataGridTextBoxColumn dgc;
            for (int i = 0; i < GetDataTable().Columns.Count; i++)
            {
                DataColumn dc = GetDataTable().Columns[i];
                dgc = new DataGridTextBoxColumn();
                dgc.MappingName = dc.ColumnName;
                // The header text falls back to the column name when Caption is null or empty.
                dgc.HeaderText = string.IsNullOrEmpty(dc.Caption) ? dc.ColumnName : dc.Caption;
                dgc.Width=-1;
                dgts.GridColumnStyles.Add(dgc);
            }
            
            // Clearing first keeps this style at TableStyles[0], where AutosizeGridColumns looks
            // for it.
            TableStyles.Clear();
            TableStyles.Add(dgts);
        }

        /// <summary>
        /// Needs DataSource to be a DataTable and TableStyles[0] from InitDataGridStyles. For each
        /// column from index 1, the width is the widest of the bold header and the measured cell
        /// texts, plus 5 pixels; column 0 is left untouched.
        /// </summary>
        public void AutosizeGridColumns()
        {
            DataTable dt = DataSource as DataTable;
            int numCols = dt.Columns.Count;
            Font font = Font;
            
            int dgWidth = 0;

            // Both the bold font and the Graphics are disposed when the loop ends.
            using ( Font boldFont = CEDraw.GetFontNoRef(font.Size, FontStyle.Bold) )
            using ( var gfx = CreateGraphics() )
            {
                // If the data source is a DataTable, calculate the column widths based on the data values

                for( int col=1; col < numCols; col++ )
                {
                    // Get the unique column name
                    string colName = dt.Columns[col].ColumnName;

                    // Get the DataGridTableCellStyle associated with the column.
                    DataGridColumnStyle gridColumn = TableStyles[0].GridColumnStyles[colName];

                    // Get the index of this column
                    int index = TableStyles[0].GridColumnStyles.IndexOf(gridColumn);

                    // Get the header caption
                    string columnName = TableStyles[0].GridColumnStyles[colName].HeaderText;

                    // Set the maximum values to the header caption
                    SizeF maxSize = gfx.MeasureString(columnName, boldFont);
                    // Character count of the widest text so far, starting with the header; it lets
                    // short cells be skipped without measuring them.
                    int maxSizeNameLength = columnName.Length;
                    
                    // Iterate through the rows in the data table and measure the column values

                    for( int rows=0; rows < dt.Rows.Count; rows++ )
                    {
                       string text = dt.Rows[rows].ItemArray[col].ToString();
                        
                       // Skips empty cells and cells more than three characters shorter than the
                       // widest so far. With a 10-character widest, a 6-character cell (6 + 3 <
                       // 10) is skipped and a 7-character cell is measured.
                       if(IsLengthTextBoxWidth(text, maxSizeNameLength))
                       {
                           continue;
                       }

                        // Measure the size of the string using the current font
                        SizeF size = gfx.MeasureString( text, font );

                        // Is this width the widest width found?
                        if( size.Width > maxSize.Width )
                        {
                            // Yes, save the value
                            maxSize = size;
                            // The header is measured in bold and the cells in the regular font;
                            // whichever comes out widest sets the width.
                            maxSizeNameLength = text.Length;
                        }
                    }
                    
                    // Add in extra space
                    int columnWidth = (int)(maxSize.Width + 5 );
                    dgWidth += columnWidth;

                    // The last column absorbs any leftover width. With Width 200 and columns 1 and
                    // 2 measuring 60 and 50, dgWidth is 110, so the last column becomes 200 - 60 -
                    // 5 = 135.
                    if(col==numCols-1 && dgWidth<Width)
                    {
                        columnWidth = Width-(dgWidth-columnWidth) - 5;
                    }

                    // Change the width if needed
                    TableStyles[0].GridColumnStyles[index].Width = columnWidth;
                }
            }
        }

        static bool IsLengthTextBoxWidth(string text, int maxSizeNameLength)
        {
            return (text.Length == 0 || text.Length + 3 < maxSizeNameLength);
        }
        
        /// <summary>
        /// The grid is disposed first, then the two custom bars on the parent and the built-in
        /// horizontal bar. Each field is nulled so that a later call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (vScrollBar != null)
            {
                vScrollBar.Dispose();
                vScrollBar = null;
            }

            if (hScrollBar != null)
            {
                hScrollBar.Dispose();
                hScrollBar = null;
            }

            if (gridHScrollBar != null)
            {
                gridHScrollBar.Dispose();
                gridHScrollBar = null;
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mea)
		{
			// A mouse-up reaches the base grid only when Delay.Btn is non-zero, and clearing it
			// lets through just one mouse-up each time it is set.
			if(0 == Delay.Btn)
				return;
			Delay.Btn = 0;

			base.OnMouseUp(mea);
		}
        
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mea)
		{
			base.OnMouseMove(mea);
		}

        /// <summary>
        /// Every change of current cell ends here, whether it comes from a key, a click or an
        /// assignment to CurrentRowIndex. The base call raises CurrentCellChanged for subscribers,
        /// then the new row gets the highlight and the record count is refreshed.
        /// </summary>
        protected override void OnCurrentCellChanged(System.EventArgs e)
        {
            base.OnCurrentCellChanged (e);
            DataGridRowSelect();
            if(UpdateRecordCount!=null)
            {
               UpdateRecordCount();
            }
        }
        #region Explicit Implementation (DataGridEx.IDataGrid)
        /// <summary>
        /// These IDataGridEx members forward to DataGrid's own members.
        /// </summary>
        int IDataGridEx.CurrentRowIndex
        {
            get
            {
                return CurrentRowIndex;
            }
            set
            {
                CurrentRowIndex = value;
            }
        }
        Object IDataGridEx.DataSource
        {
            get
            {
                return base.DataSource;
            }
            set
            {
                base.DataSource = value;
            }
        }
        Color IDataGridEx.BackgroundColor
        {
            get
            {
                return base.BackgroundColor;
            }
            set
            {
                base.BackgroundColor = value;
            }
        }
        bool IDataGridEx.RowHeadersVisible
        {
            get
            {
                return base.RowHeadersVisible;
            }
            set
            {
                base.RowHeadersVisible = value;
            }
        }

        event EventHandler IDataGridEx.CurrentCellChanged
        {
            add
            {
                CurrentCellChanged += value;
            }
            remove
            {
                CurrentCellChanged -= value;
            }
        }

        /// <summary>
        /// Forwards to DataGrid.Select(int), which marks the row as selected.
        /// </summary>
        void IDataGridEx.Select(int row)
        {
            base.Select(row);
        }
        #endregion

        #region Explicit Implementation (DataGridEx.IBase)

        /// <summary>
        /// These IControl members forward to Control, so views can drive the grid through the
        /// interface alone.
        /// </summary>
        System.IAsyncResult IControl.BeginInvoke(Delegate method)
        {
            return base.BeginInvoke(method);
        }
        void IControl.BringToFront()
        {
            base.BringToFront();
        }
        bool IControl.Focus()
        {
            return base.Focus();
        }
        void IControl.Hide()
        {
            base.Hide();
        }
        void IControl.SendToBack()
        {
            base.SendToBack();
        }
        void IControl.Show()
        {
            base.Show();
        }
       
        bool IControl.Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        Int32 IControl.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }
        Int32 IControl.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        Point IControl.Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }
        Size IControl.Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }
        Int32 IControl.TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }
        Boolean IControl.TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                base.TabStop = value;
            }
        }
        Boolean IControl.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        
        event EventHandler IControl.Click
        {
            add
            {
                Click += value;
            }
            remove
            {
                Click -= value;
            }
        }
        event EventHandler IControl.DoubleClick
        {
            add
            {
                base.DoubleClick += value;
            }
            remove
            {
                base.DoubleClick -= value;
            }
        }
        event EventHandler IControl.GotFocus
        {
            add
            {
                base.GotFocus += value;
            }
            remove
            {
                base.GotFocus -= value;
            }
        }
        event EventHandler IControl.LostFocus
        {
            add
            {
                base.LostFocus += value;
            }
            remove
            {
                base.LostFocus -= value;
            }
        }
        event KeyPressEventHandler IControl.KeyPress
        {
            add
            {
                base.KeyPress += value;
            }
            remove
            {
                base.KeyPress  -= value;
            }
        }
        event KeyEventHandler IControl.KeyUp
        {
            add
            {
                base.KeyUp += value;
            }
            remove
            {
                base.KeyUp  -= value;
            }
        }
        event MouseEventHandler IControl.MouseMove
        {
            add
            {
                base.MouseMove += value;
            }
            remove
            {
                base.MouseMove -= value;
            }
        }
        event MouseEventHandler IControl.MouseUp
        {
            add
            {
                base.MouseUp += value;
            }
            remove
            {
                base.MouseUp -= value;
            }
        }
        #endregion
        #region Explicit Implementation (DataGridEx.IBase)
        Object IBase.Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }
        #endregion
    }
}
