/*
 * A PictureBox that shows one of two shared icons for a locked or unlocked state and raises
 * MouseUpAct after each release. Its IControl and IBase members are explicit implementations
 * forwarding to the inherited Control members, so code holding the interface drives the same
 * properties, methods and events as the control itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	public class PictureBoxPlus : PictureBox, IPictureBoxPlus
	{
		public bool IsFocused { get { return this.Focused; } }

    /// <summary>
    /// Static, so all instances share the two images, and Lock only swaps which reference is shown.
    /// </summary>
    static Image _unlocked  = IconFiles.Unlocked;
    static Image _locked    = IconFiles.Locked;
    /// <summary>
    /// Stored for callers; nothing in this class reads it.
    /// </summary>
    public  ITextBoxPlus TbxIndex { get; set; }
    /// <summary>
    /// Raised from OnMouseUp with this control as sender and the original MouseEventArgs.
    /// </summary>
    public event EventHandler MouseUpAct;

    public void Lock(bool yes)
    {
      Image = yes ? _locked : _unlocked;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // The base call runs first, so ordinary MouseUp subscribers see the release before
      // MouseUpAct; the null check skips the raise when nobody subscribed.
      base.OnMouseUp(e);
      if(MouseUpAct != null)
         MouseUpAct(this, e);
    }

    #region IControl Members
    /// <summary>
    /// Reachable only through an IControl reference; Control.BeginInvoke queues the delegate on the
    /// thread that owns the handle.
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
    /// Property forwarders read and write the inherited values, so layout done through IControl is
    /// layout done on the control.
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
    /// Event forwarders add and remove handlers on the WinForms event itself, so one delegate list
    /// serves both routes.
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

    #region ISupportInitialize Members
    /// <summary>
    /// BeginInit and EndInit do nothing; they only satisfy ISupportInitialize.
    /// </summary>
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }

    #endregion
  }
}
