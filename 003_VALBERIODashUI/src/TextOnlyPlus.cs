/*
 * Provides a focusable text display built on LabelPlusAbs, which supplies its field behaviour. The
 * class itself adds only explicit IControl and IBase members that forward each call, property and
 * event to the base control.
 */
using System;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Declares no members; it combines IControl with IFocusField so that one reference reaches
    /// both.
    /// </summary>
    public interface ITextOnlyPlus : IControl, IFocusField
    {
    }

    public class TextOnlyPlus : LabelPlusAbs, ITextOnlyPlus
    {
        /// <summary>
        /// Does nothing beyond the implicit LabelPlusAbs constructor call.
        /// </summary>
        public TextOnlyPlus()
        {
        }

        #region Interface members

        /// <summary>
        /// Each member forwards to the base member of the same name, so calls made through IControl
        /// act on the underlying control.
        /// </summary>
        IAsyncResult IControl.BeginInvoke(Delegate b) { return base.BeginInvoke(b); }

        void IControl.BringToFront() { base.BringToFront(); }

        bool IControl.Focus() { return base.Focus(); }

        void IControl.Hide() { base.Hide(); }

        void IControl.SendToBack() { base.SendToBack(); }

        void IControl.Show() { base.Show(); }

        bool IControl.Enabled { get { return base.Enabled; } set { base.Enabled = value; } }

        int IControl.Height { get { return base.Height; } set { base.Height = value; } }

        int IControl.Width { get { return base.Width; } set { base.Width = value; } }

        System.Drawing.Point IControl.Location { get { return base.Location; } set { base.Location = value; } }

        System.Drawing.Size IControl.Size { get { return base.Size; } set { base.Size = value; } }

        int IControl.TabIndex { get { return base.TabIndex; } set { base.TabIndex = value; } }

        bool IControl.TabStop { get { return base.TabStop; } set { base.TabStop = value; } }

        bool IControl.Visible { get { return base.Visible; } set { base.Visible = value; } }

        /// <summary>
        /// Handlers added or removed through IControl go onto the base events, so both routes share
        /// one subscriber list.
        /// </summary>
        event EventHandler IControl.Click { add { base.Click += value; } remove { base.Click -= value; } }

        event EventHandler IControl.DoubleClick { add { base.DoubleClick += value; } remove { base.DoubleClick -= value; } }

        event EventHandler IControl.GotFocus { add { base.GotFocus += value; } remove { base.GotFocus -= value; } }

        event EventHandler IControl.LostFocus { add { base.LostFocus += value; } remove { base.LostFocus -= value; } }

        event KeyPressEventHandler IControl.KeyPress { add { base.KeyPress += value; } remove { base.KeyPress -= value; } }

        event KeyEventHandler IControl.KeyUp { add { base.KeyUp += value; } remove { base.KeyUp -= value; } }

        event MouseEventHandler IControl.MouseMove { add { base.MouseMove += value; } remove { base.MouseMove -= value; } }

        event MouseEventHandler IControl.MouseUp { add { base.MouseUp += value; } remove { base.MouseUp -= value; } }
        #endregion

        #region IBase members

        /// <summary>
        /// Passes straight through to the base Tag, so IBase and the control read the same value.
        /// </summary>
        object IBase.Tag { get { return base.Tag; } set { base.Tag = value; } }

        #endregion
    }

}
