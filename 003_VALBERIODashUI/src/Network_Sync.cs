using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The network sync screen: a checkable list of the files to sync, the session's report below it
    /// with a progress bar, and the three buttons (button 2 sends or stops, button 3 exits). A
    /// report line that is tapped goes to Report.
    /// </summary>
    public class Network_Sync : AppViewBase, INetSyncView
    {
        private Label lblTitle;
        private Label lblLic;
        private CheckedFileList lstFiles;
        private ListBox lstReport;
        private ProgressBar progress;
        private VALBERIOButton valberioBtn1;
        private VALBERIOButton valberioBtn2;
        private VALBERIOButton valberioBtn3;

        public Network_Sync()
        {
            InitializeComponent();
        }

        public Action Btn2Click { get; set; }

        public string Btn2Text
        {
            get { return valberioBtn2.Text; }
            set { valberioBtn2.Text = value; }
        }

        public Action Btn3Click { get; set; }

        public Func<bool> IsRunning { get; set; }

        public Func<bool, bool, bool, bool> Load { get; set; }

        public Action<string> Report { get; set; }

        public void Init(Color select)
        {
            lstFiles.SelectColor = select;
            valberioBtn1.SetBtnColors(Color.Black, Color.White, select);
            valberioBtn2.SetBtnColors(Color.Black, Color.White, select);
            valberioBtn3.SetBtnColors(Color.Black, Color.White, select);
        }

        public void SetVALBERIOBtnNames(string n1, string n2, string n3)
        {
            valberioBtn1.Text = n1;
            valberioBtn2.Text = n2;
            valberioBtn3.Text = n3;
            // A button with no name has nothing to do.
            valberioBtn1.Visible = !string.IsNullOrEmpty(n1);
        }

        public void SetLicMessage(string s)
        {
            lblLic.Text = s;
            // Hidden for a null or empty message.
            lblLic.Visible = !string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// 0 is the uplink (device to PC), 1 the downlink.
        /// </summary>
        public void SetPanel(int type)
        {
            // Any type other than 0 is shown as the downlink.
            lblTitle.Text = type == 0 ? "DC Uplink" : "DC Downlink";
        }

        /// <summary>
        /// Lists the data files and the lookups again (all of them when reload); nothing changes
        /// while a session runs. True when there is anything to sync.
        /// </summary>
        public bool LoadTasks(bool reload)
        {
            // False when no Load is set or while IsRunning reports a session; otherwise Load is
            // called as (true, true, reload).
            if (Load == null || (IsRunning != null && IsRunning()))
                return false;
            return Load(true, true, reload);
        }

        public void ClearReportItems()
        {
            // This empties the file list, not the report. With no rows Relayout only hides the
            // scroll bar.
            lstFiles.Items.Clear();
            lstFiles.SelectedIndex = -1;
            lstFiles.Relayout();
        }

        public void AddFileToListBox(string name, object task)
        {
            lstFiles.Items.Add(new FileItem(name, task));
            lstFiles.Relayout();
        }

        public List<ICFListItem> GetItems()
        {
            List<ICFListItem> items = new List<ICFListItem>();
            foreach (ICFListItem item in lstFiles.Items)
                items.Add(item);
            return items;
        }

        public void AddReport(string msg)
        {
            lstReport.Items.Add(msg);
            // Scrolls so that the newest line is at the top of the view.
            lstReport.TopIndex = Math.Max(0, lstReport.Items.Count - 1);
        }

        public void AddReport(string msg, object obj)
        {
            // obj is joined after a space through its ToString.
            AddReport(obj == null ? msg : msg + " " + obj);
        }

        /// <summary>
        /// Adds the text to the last report line.
        /// </summary>
        public void AppendReport(string message)
        {
            int last = lstReport.Items.Count - 1;
            if (last < 0)
                AddReport(message);
            else
                lstReport.Items[last] = lstReport.Items[last] + " " + message;
        }

        public void ReportProgress(int percent)
        {
            // Clamped because ProgressBar throws for a value outside Minimum..Maximum, which is
            // 0..100 by default.
            progress.Value = Math.Max(0, Math.Min(100, percent));
        }

        private void ReportLine_Click(object sender, EventArgs e)
        {
            // Only a tap that leaves a line selected reaches Report.
            if (Report != null && lstReport.SelectedItem != null)
                Report(lstReport.SelectedItem.ToString());
        }

        private void Btn2_Released(object sender, EventArgs e)
        {
            if (Btn2Click != null)
                Btn2Click();
        }

        private void Btn3_Released(object sender, EventArgs e)
        {
            if (Btn3Click != null)
                Btn3Click();
        }

        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblLic = new Label();
            lstFiles = new CheckedFileList(this);
            lstReport = new ListBox();
            progress = new ProgressBar();
            valberioBtn1 = new VALBERIOButton();
            valberioBtn2 = new VALBERIOButton();
            valberioBtn3 = new VALBERIOButton();
            SuspendLayout();

            lblTitle.ForeColor = Color.White;
            lblTitle.Font = CEDraw.GetFont(10, FontStyle.Bold);
            lblTitle.Location = new Point(3, 2);
            lblTitle.Size = new Size(234, 20);

            lblLic.ForeColor = Color.Red;
            lblLic.Location = new Point(3, 22);
            lblLic.Size = new Size(234, 28);
            lblLic.Visible = false;

            lstFiles.BackColor = Color.White;
            lstFiles.Location = new Point(0, 50);
            lstFiles.Size = new Size(240, 110);

            lstReport.BackColor = Color.White;
            lstReport.ForeColor = Color.Black;
            lstReport.Location = new Point(0, 162);
            lstReport.Size = new Size(240, 82);
            lstReport.Click += ReportLine_Click;

            progress.Location = new Point(0, 246);
            progress.Size = new Size(240, 10);

            valberioBtn1.Location = new Point(0, 259);
            valberioBtn2.Location = new Point(80, 259);
            valberioBtn3.Location = new Point(160, 259);
            valberioBtn2.Released += Btn2_Released;
            valberioBtn3.Released += Btn3_Released;

            BackColor = Color.Black;
            Size = new Size(240, 305);
            Controls.Add(lblTitle);
            Controls.Add(lblLic);
            Controls.Add(lstFiles);
            Controls.Add(lstReport);
            Controls.Add(progress);
            Controls.Add(valberioBtn1);
            Controls.Add(valberioBtn2);
            Controls.Add(valberioBtn3);
            ResumeLayout(false);
        }

        /// <summary>
        /// A file of the list: its text, whether it is to be synced, and the task behind it.
        /// </summary>
        private class FileItem : ICFListItem
        {
            public FileItem(string text, object tag)
            {
                Text = text;
                Tag = tag;
                // New files start checked, so everything is synced unless it is unchecked.
                Checked = true;
            }

            public bool Checked { get; set; }
            public object Tag { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// The file list: one row per file with its check box; a tap on a row checks or unchecks it
        /// unless a session runs.
        /// </summary>
        private class CheckedFileList : OwnerDrawnListBox
        {
            private readonly Network_Sync owner;
            public Color SelectColor = Color.Gray;

            public CheckedFileList(Network_Sync owner)
            {
                this.owner = owner;
                ItemHeight = 18;
            }

            // The base sets the scroll range from the count; an empty list only hides the bar.
            public void Relayout()
            {
                if (Items.Count > 0)
                    OnResize(EventArgs.Empty);
                else
                    VScrollBar.Visible = false;
                Invalidate();
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                // The base runs first; the toggle uses SelectedIndex as it stands afterwards.
                base.OnMouseDown(e);
                // No checking or unchecking while a session runs.
                if (owner.IsRunning != null && owner.IsRunning())
                    return;
                if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                {
                    FileItem item = (FileItem)Items[SelectedIndex];
                    item.Checked = !item.Checked;
                    Invalidate();
                }
            }

            /// <summary>
            /// Left empty: OnPaint covers the whole area with the off-screen image.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e)
            {
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // Nothing is drawn until the off-screen image exists.
                if (OffScreen == null)
                    return;
                using (Graphics g = Graphics.FromImage(OffScreen))
                using (Brush text = new SolidBrush(ForeColor))
                using (Brush select = new SolidBrush(SelectColor))
                {
                    g.Clear(BackColor);
                    int first = VScrollBar.Visible ? VScrollBar.Value : 0;
                    // Rows start at the scroll value and stop below the image. With ItemHeight 18
                    // and a height of 110, rows 0..6 fit, the last at y 108.
                    for (int i = first; i < Items.Count && (i - first) * ItemHeight < OffScreen.Height; i++)
                    {
                        FileItem item = (FileItem)Items[i];
                        int y = (i - first) * ItemHeight;
                        if (i == SelectedIndex)
                            g.FillRectangle(select, 0, y, OffScreen.Width, ItemHeight);
                        // An 11x11 box 3 px in; a checked item gets a tick made of two lines.
                        g.DrawRectangle(Pens.Black, 3, y + 3, 11, 11);
                        if (item.Checked)
                        {
                            g.DrawLine(Pens.Black, 5, y + 8, 8, y + 12);
                            g.DrawLine(Pens.Black, 8, y + 12, 13, y + 5);
                        }
                        // The text starts at x 18, right of the box.
                        g.DrawString(item.Text, Font, text, 18, y + 2);
                    }
                }
                e.Graphics.DrawImage(OffScreen, 0, 0);
            }
        }
    }
}
