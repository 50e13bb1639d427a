/*
 * Provides a text entry field that resets to a default value, switches between enabled and
 * disabled, and locks or unlocks while keeping a paired marker image in step. Key handling marks
 * Enter and the Up and Down arrows as handled, and lets a caller callback decide for other
 * presses. The class meets its interfaces with TextBox members plus explicit members that forward
 * to the base control.
 */
using System;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The class meets MaxLength, Multiline and SelectionLength through public TextBox members, and
    /// ReadOnly, SelectionStart and SelectAll through explicit forwarding members.
    /// </summary>
    public interface ITextBoxPlus : IControl, ICaptureField, IFocusField
    {
        string DefaultValue { get; set; }
        int MaxLength { get; set; }
        bool Multiline { get; set; }
        IPictureBoxPlus PbxIndex { get; set; }
        bool ReadOnly { get; set; }
        int SelectionLength { get; set; }
        int SelectionStart { get; set; }
        /// <summary>
        /// Called by OnKeyPress with this box and the typed character; its return value becomes the
        /// event's Handled flag.
        /// </summary>
        Func<ITextBoxPlus, char, bool> KeyPressAct { get; set; }
        void Enable(bool enable);
        bool LockField(bool lockField);
        void SelectAll();
    }

    public class TextBoxPlus : TextBox, ITextBoxPlus
    {
        /// <summary>
        /// DefaultValue starts as an empty string, so calling Reset before any default is assigned
        /// clears the text.
        /// </summary>
        public TextBoxPlus()
        {
            DefaultValue = String.Empty;
        }

        #region ITextBoxPlus methods

        /// <summary>
        /// Optional marker image; Enable and LockField check it for null before calling Lock.
        /// </summary>
        public IPictureBoxPlus PbxIndex { get; set; }

        public bool IsFocused { get { return base.Focused; } }

        public int FocusIndex { get; set; }

        public string DefaultValue { get; set; }

        public Func<ITextBoxPlus, char, bool> KeyPressAct { get; set; }

        public void FieldFocus()
        {
            Focus();
        }

        /// <summary>
        /// True exactly when the box is writable, which both Enable and LockField switch.
        /// </summary>
        public bool Unlocked()
        {
            return !ReadOnly;
        }

        /// <summary>
        /// Only a writable box takes DefaultValue and returns true; a read-only box, for example
        /// after LockField(true), keeps its text and returns false.
        /// </summary>
        public bool Reset()
        {
            if(!ReadOnly)
            { 
                Text = DefaultValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disabling makes the box read-only and dark grey, while enabling makes it writable and
        /// white. Both paths unlock the marker image, so a field locked earlier no longer shows the
        /// lock.
        /// </summary>
        public void Enable(bool enable)
        {
            if(!enable)
            {
                base.Enabled = enable;
                base.ReadOnly = true;
            }
            else
            {
                base.Enabled = enable;
                base.ReadOnly = false;
            }

            BackColor = enable ? System.Drawing.Color.White : System.Drawing.Color.DarkGray;
            if(PbxIndex != null)
            {
                PbxIndex.Lock(false);
            }
        }

        /// <summary>
        /// Returns false and changes nothing when there is no marker image. Otherwise locking sets
        /// orange and read-only, unlocking sets white and writable, and the method returns true.
        /// </summary>
        public bool LockField(bool lockField)
        {
            // Added check for if the textbox is not Enabled
            // PbxIndex (dimple) was visible on textboxes that were disabled, make frame with no content
            if (!Enabled || PbxIndex == null)
            {
                return false;
            }

            if (lockField)
            {
                PbxIndex.Lock(true);
                BackColor = System.Drawing.Color.Orange;
            }
            else
            {
                PbxIndex.Lock(false);
                BackColor = System.Drawing.Color.White;
            }
            // ReadOnly follows the lock flag, so a locked box then reports not unlocked and Reset
            // leaves its text alone.
            ReadOnly = lockField;
            

            return true;

        }

        #endregion

        #region "Keyboard Handling"

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)0x0d) // Enter
                e.Handled = true; // cr/lf messes up the VALBERIO.dll keyevent handling, try to prevent

            // When KeyPressAct is set it overwrites the Handled value set above with its own
            // result, so the callback also decides for Enter.
            if (KeyPressAct != null)
                e.Handled = KeyPressAct(this, e.KeyChar);


            // The base runs in every case after Handled is settled, so KeyPress subscribers see
            // the final flag.
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                e.Handled = true; // Up/Down arrow keys are not end of field, handled by VALBERIO.dll

            base.OnKeyUp(e); // Finally call the base for processing
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                e.Handled = true; // Up/Down arrow keys are not end of field, handled by VALBERIO.dll

            base.OnKeyDown(e); // Finally call the base for processing
        }

        #endregion

        #region Interface members

        bool ITextBoxPlus.ReadOnly { get { return base.ReadOnly;  } set { base.ReadOnly = value; }}

        int ITextBoxPlus.SelectionStart { get { return base.SelectionStart; } set { base.SelectionStart = value; } }

        void ITextBoxPlus.SelectAll() {  base.SelectAll(); }

        /// <summary>
        /// Each IControl member forwards to the TextBox member of the same name, so code holding
        /// the interface acts on the real control.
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
        /// Event accessors add and remove handlers on the base events, so subscribing through
        /// IControl is the same as subscribing to the TextBox.
        /// </summary>
        event EventHandler IControl.Click { add { base.Click += value; } remove {base.Click -= value;} }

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
        /// Reads and writes the control's own Tag, so IBase and the TextBox share one value.
        /// </summary>
        object IBase.Tag { get { return base.Tag; } set { base.Tag = value; } }

        #endregion
    }
}
