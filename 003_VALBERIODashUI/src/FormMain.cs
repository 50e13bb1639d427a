/*
 * Hosts the application's view in a borderless, black 240 by 305 form placed at (0, 15), and
 * passes raw key events to callers through the KeyUpAct and KeyPressAct delegates. SetSplash shows
 * a splash image, and DisposeSplash later removes and disposes every child that is not a
 * UserControl, so a view added with SetView survives only if it is a UserControl. Destroy can be
 * called from any thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public class FormMain : Form, IMainView
    {
        #region Designer Code
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview makes the form see key events before the focused child, so OnKeyUp and
        /// OnKeyPress fire even while a child such as the grid has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(240, 305);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 15);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.Text = "VALBERIO Dash";
            this.ResumeLayout(false);

        }
        #endregion

        #region Public

        public FormMain()
        {
            InitializeComponent();
        }

        #region IMainView Members

        public bool IsFocused
        {
            get { return Focused; }
        }

        public Action<char> KeyPressAct { get; set; }
        public Action<int> KeyUpAct { get; set; }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (KeyUpAct != null)
                KeyUpAct(e.KeyValue);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (KeyPressAct != null)
                KeyPressAct(e.KeyChar);
        }

        public void SetSplash(string filename)
        {
            // A missing file shows nothing; otherwise the picture box is placed at the origin with
            // the form's size.
            if (File.Exists(filename))
            {
                Image img = new Bitmap(filename);
                PictureBox pbSplash = new PictureBox();
                pbSplash.Location = new Point();
                pbSplash.Size = Size;
                pbSplash.Image = img;
                // the picture box does not dispose its image
                pbSplash.Disposed += delegate { img.Dispose(); };
                Controls.Add(pbSplash);
            }
        }

        public void DisposeSplash()
        {
            // Walks backwards because each Remove shifts the later indices down.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Control c = Controls[i];
                if (!(c is UserControl))
                {
                    Controls.Remove(c);
                    c.Dispose();
                }
            }
        }

        public void Destroy()
        {
            // When called from another thread, it re-enters itself on the form's thread through
            // Invoke, which blocks until Close has run.
            if (InvokeRequired)
            {
                Invoke(new Action(Destroy));
                return;
            }
            Close();
        }

        #endregion

        #region Static Methods
        public static IMainView Create()
        {
            return new FormMain();
        }
        #endregion

        public void SetView(IAppView v)
        {
            // v must be a Control; it is added as a child of the form.
            Control c = v as Control;
            Controls.Add(c);
        }
        #endregion

        #region Explicit Implementation (FormMain.IMainView)
        IAsyncResult IMainView.BeginInvoke(Delegate method)
        {
            return base.BeginInvoke(method);
        }
        #endregion
    }
}
