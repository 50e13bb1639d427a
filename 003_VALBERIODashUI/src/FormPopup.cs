/*
 * Shows a small modal message box with one or two buttons and an optional text box, centred on the
 * primary screen. Clicking the first button or pressing Enter gives OK, and the second button or
 * Escape gives Cancel; either way the trimmed text box contents go into Tag before the form
 * closes. The two static Popup methods run the dialog with ShowDialog and map its result to 0 for
 * OK, 1 for Cancel and -1 otherwise. One of them returns the code and fills a ref string; the
 * other passes a PopupResult to a callback.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public class FormPopup : Form
    {
        private IContainer components = null;
        private Label lblMsg;
        private TextBox tbInput;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.tbInput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.BackColor = System.Drawing.Color.White;
            this.lblMsg.ForeColor = System.Drawing.Color.Black;
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(184, 110);
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tbInput
            // 
            this.tbInput.Location = new System.Drawing.Point(46, 88);
            this.tbInput.Name = "tbInput";
            this.tbInput.Size = new System.Drawing.Size(116, 23);
            this.tbInput.TabIndex = 3;
            this.tbInput.Visible = false;
            this.tbInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbInput_KeyPress);
            // 
            // VALBERIODash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(208, 190);
            this.ControlBox = false;
            this.Controls.Add(this.tbInput);
            this.Controls.Add(this.lblMsg);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VALBERIODash";
            this.Text = "VALBERIODash";
            this.TopMost = true;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleKeyPress);
            this.ResumeLayout(false);

        }

        #region Public

        /// <summary>
        /// Only the first two entries of btns are used. The first labels the OK button and is empty
        /// when btns is null or empty; the second, when present, adds a Cancel button. With two
        /// buttons each is 80 by 49 at x 18 and x 110; with one, it is 116 by 49 at x 46.
        /// </summary>
        public FormPopup(string message, bool getUserInput, params string[] btns)
        {
			InitializeComponent();
			lblMsg.Font = CEDraw.GetFont(12, FontStyle.Regular);

			if (null == message)
			{
				message = String.Empty;
			}

			string text1 = String.Empty;
			string text2 = null;
			if (null != btns && 0 < btns.Length)
			{
				text1 = btns[0];
				if (1 < btns.Length)
				{
					text2 = btns[1];
				}
			}

			// Default Dialog Values
			DialogResult = DialogResult.None;           // Return Value
			// Setup the Postion of FormPopup for Primary Display and setup palcement text within
			Location = new Point(Screen.PrimaryScreen.Bounds.Width / 2 - Width / 2, Screen.PrimaryScreen.Bounds.Height / 2 - Height / 2);
			lblMsg.Location = new Point(3, 3);
			// The label fills the form minus a 3-pixel margin on each side and 2 more pixels, and
			// the leading newline moves the message down one line.
			lblMsg.Size = new Size(Width - (2 * 3) - 2, Height - (2 * 3) - 2);
			lblMsg.Text = "\n" + message;

			// Construct Btn1
			VALBERIOButton btn1 = new VALBERIOButton();
			btn1.BackColor = Color.Black;
			btn1.Text = text1;
			btn1.ForeColor = Color.White;
			btn1.Click += btn1_Click;
			btn1.KeyPress += btn_KeyPress;
			btn1.SetBtnColors(Color.Black, Color.White, Color.DarkGray);

			// Construct Dialog (based on whether Btn2 is present) getting the right sizes/location
			if (null != text2)
			{
				VALBERIOButton btn2 = new VALBERIOButton();
				btn2.BackColor = btn1.BackColor;
				btn2.Text = text2;
				btn2.ForeColor = btn1.ForeColor;
				btn2.Click += btn2_Click;
				btn2.KeyPress += btn_KeyPress;
				btn2.SetBtnColors(Color.Black, Color.White, Color.DarkGray);
				btn2.Location = new Point(110, 141);
				btn2.Size = new Size(80, 49);

				this.Controls.Add(btn2);
				btn2.BringToFront();

				btn1.Location = new Point(18, 141);
				btn1.Size = btn2.Size;
			}
			else
			{
				btn1.Location = new Point(46, 141);
				btn1.Size = new Size(116, 49);
			}

			this.Controls.Add(btn1);
			btn1.BringToFront();

			// Handle TextBox For User Input
			if (getUserInput)
			{
				tbInput.Visible = true;
				tbInput.BringToFront();
				tbInput.Focus();
			}
			else
			{
				tbInput.Visible = false;
			}
		}

		private void HandleKeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyPress(e);
		}

		private void tbInput_KeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyPress(e);
		}

		private void btn_KeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyPress(e);
		}

		private void btn1_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			PopupCommon();
		}

		private void btn2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			PopupCommon();
		}

		private void HandleKeyPress(KeyPressEventArgs e)
		{
			// Any other key leaves DialogResult at None, so typed characters reach the text box.
			// For Enter or Escape the key is marked handled and the dialog closes.
			if (e.KeyChar == '\r')
			{
				DialogResult = DialogResult.OK;
			}
			else if (e.KeyChar == (char)27)
			{
				DialogResult = DialogResult.Cancel;
			}

			if (DialogResult != DialogResult.None)
			{
				e.Handled = true;
				PopupCommon();
			}
		}

		private void PopupCommon()
		{
			// The text box is read even when hidden, so Tag holds a string, possibly empty,
			// whenever a button, Enter or Escape closed the form; closing the form any other way
			// leaves Tag null.
			Tag = this.tbInput.Text.Trim();
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
		}
        #endregion

        static public Int32 Popup(String message, bool getUserInput, String btn1Text, String btn2Text, ref String userInput)
        {
            DialogResult rc = DialogResult.None;

            // A null btn2Text leaves a single OK button, and userInput is overwritten only when
            // Tag was set.
            using (FormPopup f = new FormPopup(message, getUserInput, btn1Text, btn2Text))
            {
                rc = f.ShowDialog();
                if (null != f.Tag)
                {
                    userInput = (string)f.Tag;
                }
            }

            switch (rc)
            {
                case DialogResult.OK:
                    return (0);
                case DialogResult.Cancel:
                    return (1);
            }
            return (-1);
        }

		/// <summary>
		/// Runs synchronously: res is called after the dialog has closed and been disposed, and a
		/// null res discards the result.
		/// </summary>
		public static void Popup(String message, bool getUserInput, Action<PopupResult> res, params String[] btns)
		{
            PopupResult p=new PopupResult();
            
            DialogResult rc = DialogResult.None;

            using (var f = new FormPopup(message, getUserInput, btns))
            {
                rc = f.ShowDialog();
                if (null != f.Tag)
                {
                    p.UserInput = (string)f.Tag;
                }
            }

            switch (rc)
            {
                case DialogResult.OK:
                   p.SelectedIndex=0;
                   break;
                case DialogResult.Cancel:
                   p.SelectedIndex=1;
                    break;
                default:
                    p.SelectedIndex=-1;
                    break;
             }

            if(res!=null)
            {
                res(p);
            }
		}
	}
}
