/*
 * A RadioButton carrying a CaptureValue string beside its visible Text; RBtnGroupBox reports that
 * value as the group's value when this button is checked. All IControl, IBase and IRadioButtonPlus
 * members are explicit implementations forwarding to the inherited RadioButton and Control
 * members, so interface callers drive the real control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	public class RadioButtonPlus : RadioButton, IRadioButtonPlus
	{
		/// <summary>
		/// Separate from Text, so the label shown and the value captured can differ; null until
		/// assigned.
		/// </summary>
		private string _captureValue;
		public string CaptureValue { get { return _captureValue; } set { _captureValue = value; } }
		/// <summary>
		/// Mirrors Control.Focused: true only while this button holds input focus.
		/// </summary>
		public bool IsFocused { get { return this.Focused; } }

    #region IControl Members
    /// <summary>
    /// Reachable only via IControl; Control.BeginInvoke queues the delegate on the thread owning
    /// the handle.
    /// </summary>
    IAsyncResult IControl.BeginInvoke(Delegate b)
    {
      return base.BeginInvoke(b);
    }

    void IControl.BringToFront()
    {
      base.BringToFront();
    }

    /// <summary>
    /// Each property forwarder reads or writes the inherited value directly, adding no checks or
    /// events of its own.
    /// </summary>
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

    bool IControl.Focus()
    {
      return base.Focus();
    }

    void IControl.Hide()
    {
      base.Hide();
    }

    int IControl.Height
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

    int IControl.Width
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

    void IControl.SendToBack()
    {
      base.SendToBack();
    }

    void IControl.Show()
    {
      base.Show();
    }

    int IControl.TabIndex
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

    bool IControl.TabStop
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

    bool IControl.Visible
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

    /// <summary>
    /// Handlers added through IControl land on the control's own event, so they fire as normal
    /// WinForms events and are removed with the same delegate.
    /// </summary>
    event EventHandler IControl.Click
    {
      add
      {
        base.Click += value;
      }
      remove
      {
        base.Click -= value;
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
        base.KeyPress -= value;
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
        base.KeyUp -= value;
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
    #region IBase Members
    /// <summary>
    /// The same object as Control.Tag.
    /// </summary>
    object IBase.Tag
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

    #region IRadioButtonPlus Members
    /// <summary>
    /// Setting Checked through the interface is the same as setting RadioButton.Checked directly.
    /// </summary>
    bool IRadioButtonPlus.Checked
    {
      get
      {
        return base.Checked;
      }
      set
      {
        base.Checked = value;
      }
    }
    #endregion
  }
}
