/*
 * Supplies an abstract user-control base for application views. Its virtual hooks cover building
 * controls from an AppInfo, enabling pages, moving to an object and setting a numeric state, and
 * all of them do nothing by default. A page count hook reports zero by default. Derived views
 * override only the hooks they need. Every IControl and IBase member is implemented explicitly by
 * forwarding to the inherited UserControl member, so code that holds the view only through an
 * interface still drives the real control.
 */
namespace VALBERIO.DashUI
{
    using VALBERIO.Common;
    using VALBERIO.Model;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public abstract class AppViewBase : UserControl, IAppView, IControl, 
        IBase
    {
        protected AppViewBase()
        {
        }

        public virtual void CreateNewControls(AppInfo info)
        {
        }

        public virtual void EnablePages(bool enable)
        {
        }

        public virtual void MoveTo(object o)
        {
        }

        /// <summary>
        /// Zero is the default for views that do not override this, matching the empty page hooks
        /// above.
        /// </summary>
        public virtual int PageCount()
        {
            return 0;
        }

        public virtual void SetState(int state)
        {
        }

        /// <summary>
        /// Reads Control.Focused, which is true only when this control itself holds input focus,
        /// not when one of its child controls does.
        /// </summary>
        public bool IsFocused
        {
            get { return Focused; }
        }

        #region IControl Members

        /// <summary>
        /// Forwards to Control.BeginInvoke, which queues the delegate on the thread that owns the
        /// control's handle and returns without waiting for it to run.
        /// </summary>
        IAsyncResult IControl.BeginInvoke(Delegate method)
        {
            return base.BeginInvoke(method);
        }
        void IControl.BringToFront()
        {
            base.BringToFront();
        }
        bool IControl.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }
        int IControl.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        int IControl.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }
        Point IControl.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        event EventHandler IControl.Click
        {
            add { base.Click += value; }
            remove { base.Click -= value; }
        }

        event EventHandler IControl.DoubleClick
        {
            add { base.DoubleClick += value; }
            remove { base.DoubleClick -= value; }
        }

        event EventHandler IControl.GotFocus
        {
            add { base.GotFocus += value; }
            remove { base.GotFocus -= value; }
        }

        event EventHandler IControl.LostFocus
        {
            add { base.LostFocus += value; }
            remove { base.LostFocus -= value; }
        }

        event KeyPressEventHandler IControl.KeyPress
        {
            add { base.KeyPress += value; }
            remove { base.KeyPress -= value; }
        }

        event KeyEventHandler IControl.KeyUp
        {
            add { base.KeyUp += value; }
            remove { base.KeyUp -= value; }
        }

        event MouseEventHandler IControl.MouseMove
        {
            add { base.MouseMove += value; }
            remove { base.MouseMove -= value; }
        }
        event MouseEventHandler IControl.MouseUp
        {
            add { base.MouseUp += value; }
            remove { base.MouseUp -= value; }
        }

        /// <summary>
        /// Returns whether the control actually took focus, as Control.Focus reports.
        /// </summary>
        bool IControl.Focus()
        {
            return base.Focus();
        }

        /// <summary>
        /// Hide and Show change Visible, so they act on the same state as the IControl.Visible
        /// property.
        /// </summary>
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
        Size IControl.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        int IControl.TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = value; }
        }
        bool IControl.TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }
        bool IControl.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        #endregion

        #region IBase

        /// <summary>
        /// Shares the control's own Tag, so a value set through IBase is also seen through
        /// Control.Tag.
        /// </summary>
        object IBase.Tag
        {
            get { return base.Tag; }
            set { base.Tag = value; }
        }

        #endregion

    }
}
