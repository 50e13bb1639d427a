using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The header screen of an app: the header text, edited by typed keys or replaced by a scan,
    /// with Home and OK buttons (Escape and Enter do the same).
    /// </summary>
    public class CntrlHeaderScreen : AppViewBase, IHeaderScreen
    {
        private LabelEx lblTitle;
        private TextBox lblHeader;
        private VALBERIOButton btnHome;
        private VALBERIOButton btnOk;

        public CntrlHeaderScreen()
        {
            InitializeComponent();
        }

        public string Header
        {
            get { return lblHeader.Text; }
            // Null is stored as empty so that HandleKey can always read Length.
            set { lblHeader.Text = value ?? string.Empty; }
        }

        public Action HomePressed { get; set; }

        public Action OkPressed { get; set; }

        /// <summary>
        /// Enter means OK and Escape (27) means Home. Backspace drops the last character and does
        /// nothing on an empty header. Other control keys are ignored; printable keys are appended.
        /// </summary>
        public void HandleKey(char key)
        {
            string text = Header;
            if (key == '\r')
                Raise(OkPressed);
            else if (key == (char)27)
                Raise(HomePressed);
            else if (key == '\b')
            {
                if (text.Length > 0)
                    Header = text.Substring(0, text.Length - 1);
            }
            else if (!char.IsControl(key))
                Header = text + key;
        }

        public void SetBarcode(string b)
        {
            Header = b;
        }

        public bool Start()
        {
            Show();
            lblHeader.Focus();
            return true;
        }

        /// <summary>
        /// The focus always passes on to the header box, so that key presses reach it.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            lblHeader.Focus();
        }

        private static void Raise(Action a)
        {
            if (a != null)
                a();
        }

        private void InitializeComponent()
        {
            lblTitle = new LabelEx();
            lblHeader = new TextBox();
            btnHome = new VALBERIOButton();
            btnOk = new VALBERIOButton();
            SuspendLayout();
            lblTitle.BackColor = Color.Black;
            lblTitle.ForeColor = Color.White;
            lblTitle.Font = CEDraw.GetFont(12, FontStyle.Bold);
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(240, 20);
            lblTitle.Text = "Header";
            lblTitle.TextAlign = ContentAlignment.TopCenter;
            // Read-only: the keys reach the header through HandleKey, once each.
            lblHeader.ReadOnly = true;
            lblHeader.Multiline = true;
            lblHeader.BackColor = Color.White;
            lblHeader.Font = CEDraw.GetFont(14, FontStyle.Regular);
            lblHeader.Location = new Point(12, 40);
            lblHeader.Size = new Size(216, 84);
            btnHome.Location = new Point(0, 259);
            btnHome.Size = new Size(80, 46);
            btnHome.Text = "Home";
            btnHome.TabStop = false;
            btnHome.Released += delegate { Raise(HomePressed); };
            btnOk.Location = new Point(160, 259);
            btnOk.Size = new Size(80, 46);
            btnOk.Text = "OK";
            btnOk.TabStop = false;
            btnOk.Released += delegate { Raise(OkPressed); };
            Controls.Add(lblTitle);
            Controls.Add(lblHeader);
            Controls.Add(btnHome);
            Controls.Add(btnOk);
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.WhiteSmoke;
            Size = new Size(240, 305);
            ResumeLayout(false);
        }
    }
}
