using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The data-file chooser: a title, the list of files (or the box for a new name) and the three
    /// VALBERIO buttons, whose captions follow the state.
    /// </summary>
    public class CntrlDataFileSelect : AppViewBase, IDataFileSelect, IJourneysFileSelect
    {
        private LabelEx lblTitle;
        private ListBox lstFiles;
        private TextBox txtName;
        private VALBERIOButton[] btns;
        private Color selectColor = Color.Gray;

        public CntrlDataFileSelect()
        {
            InitializeComponent();
        }

        public Action VALBERIOBtn1Up { get; set; }

        public Action VALBERIOBtn2Up { get; set; }

        public Action VALBERIOBtn3Up { get; set; }

        public string EnteredText
        {
            get { return txtName.Text; }
            set { txtName.Text = value; }
        }

        public void Init(string friendlyName, Color RGBMain, Color select)
        {
            lblTitle.Text = friendlyName;
            lblTitle.BackColor = RGBMain;
            selectColor = select;
            foreach (VALBERIOButton b in btns)
                b.SetBtnColors(RGBMain, Color.White, select);
        }

        /// <summary>
        /// The colour is stored before the list is filled, so the rows are drawn with it from the
        /// first paint.
        /// </summary>
        public void CreateListBox(List<string> files, Color select)
        {
            selectColor = select;
            SetFiles(files);
        }

        /// <summary>
        /// Replaces every entry. The first file is selected whenever there is one, so SelectedIndex
        /// is -1 only for an empty list.
        /// </summary>
        public void SetFiles(List<string> files)
        {
            lstFiles.Items.Clear();
            foreach (string f in files)
                lstFiles.Items.Add(f);
            if (lstFiles.Items.Count > 0)
                lstFiles.SelectedIndex = 0;
        }

        public ArrayList GetItems()
        {
            return new ArrayList(lstFiles.Items);
        }

        public int GetSelectedIndex()
        {
            return lstFiles.SelectedIndex;
        }

        /// <summary>
        /// Moves the selection one row. At either end, or in an empty list, the selection stays put
        /// and does not wrap.
        /// </summary>
        public void MoveListBoxIndex(bool down)
        {
            int i = lstFiles.SelectedIndex + (down ? 1 : -1);
            if (i >= 0 && i < lstFiles.Items.Count)
                lstFiles.SelectedIndex = i;
        }

        public void PressBtn(int num)
        {
            // A number other than 1 to 3, or a button with no action set, does nothing.
            Action a = num == 1 ? VALBERIOBtn1Up : num == 2 ? VALBERIOBtn2Up : num == 3 ? VALBERIOBtn3Up : null;
            if (a != null)
                a();
        }

        public void SetState(FileSelectState state, string titleTxt, string btnTxt1, string btnTxt2, string btnTxt3)
        {
            lblTitle.Text = titleTxt;
            btns[0].Text = btnTxt1;
            btns[1].Text = btnTxt2;
            btns[2].Text = btnTxt3;
            // In EnterName only the cleared text box shows and takes the focus; in any other state
            // the list does.
            bool enter = state == FileSelectState.EnterName;
            txtName.Visible = enter;
            lstFiles.Visible = !enter;
            if (enter)
            {
                txtName.Text = string.Empty;
                txtName.Focus();
            }
            else
                lstFiles.Focus();
        }

        public void SetBarcode(string txt)
        {
            txtName.Text = txt;
            // The caret goes after the last character so that typing continues at the end. txt
            // must not be null.
            txtName.SelectionStart = txt.Length;
        }

        private void lstFiles_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An empty list box asks to draw index -1, which has no item.
            if (e.Index < 0) return;
            bool selected = (e.State & System.Windows.Forms.DrawItemState.Selected) != 0;
            // The selected row takes selectColor, set by Init or CreateListBox.
            using (SolidBrush back = new SolidBrush(selected ? selectColor : lstFiles.BackColor))
                e.Graphics.FillRectangle(back, e.Bounds);
            TextRenderer.DrawText(e.Graphics, lstFiles.Items[e.Index].ToString(), e.Font, e.Bounds,
                selected ? Color.White : Color.Black, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// The three buttons sit side by side, 80 px each. num is copied inside the loop so that
        /// each delegate keeps its own 1, 2 or 3.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new LabelEx();
            lstFiles = new ListBox();
            txtName = new TextBox();
            btns = new VALBERIOButton[] { new VALBERIOButton(), new VALBERIOButton(), new VALBERIOButton() };
            SuspendLayout();
            lblTitle.BackColor = Color.Black;
            lblTitle.ForeColor = Color.White;
            lblTitle.Font = CEDraw.GetFont(12, FontStyle.Bold);
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(240, 40);
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            lstFiles.Font = CEDraw.GetFont(12, FontStyle.Regular);
            lstFiles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            lstFiles.ItemHeight = 22;
            lstFiles.Location = new Point(12, 48);
            lstFiles.Size = new Size(216, 200);
            lstFiles.DrawItem += lstFiles_DrawItem;
            txtName.Font = CEDraw.GetFont(14, FontStyle.Regular);
            txtName.Location = new Point(12, 60);
            txtName.Size = new Size(216, 29);
            txtName.Visible = false;
            for (int i = 0; i < btns.Length; i++)
            {
                int num = i + 1;
                btns[i].Location = new Point(80 * i, 259);
                btns[i].Size = new Size(80, 46);
                btns[i].TabStop = false;
                btns[i].Released += delegate { PressBtn(num); };
                Controls.Add(btns[i]);
            }
            Controls.Add(lblTitle);
            Controls.Add(lstFiles);
            Controls.Add(txtName);
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.WhiteSmoke;
            Size = new Size(240, 305);
            ResumeLayout(false);
        }
    }
}
