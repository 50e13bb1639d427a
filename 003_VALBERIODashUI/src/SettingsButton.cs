/*
 * An owner-drawn button: OnPaint draws an optional icon centred on x 12 and bold text from x 31,
 * both centred vertically. On a mouse release it first asks Delay.Invalid with this button's Index
 * whether to ignore it. An accepted release shows SelectColor as the background, hands a restore
 * of the earlier colour to GHelper, and then calls Pressed. The IControl and IBase members are
 * explicit forwards to the inherited Control members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	/// <summary>
	/// Icon centered at left 12, text at left 31.
	/// </summary>
	public class SettingsButton : Control, ISettingsBtn
	{
		/// <summary>
		/// An icon this wide, centred on x 12, spans x 0 to 24, clear of the text at 31.
		/// </summary>
		public const int ICON_MAX_WIDTH = 24;
		Image _icon;

		/// <summary>
		/// Passed to Delay.Invalid on each release to decide whether the press counts.
		/// </summary>
		public uint Index;

		private bool _closing;
		/// <summary>
		/// Stored only; nothing in this class reads it.
		/// </summary>
		public bool Closing { get { return _closing; } set { _closing = value; } }
		private Color _selectColor;
		/// <summary>
		/// Background shown briefly on an accepted press.
		/// </summary>
		public Color SelectColor { get { return _selectColor; } set { _selectColor = value; } }
		public bool IsFocused { get { return this.Focused; } }

		public void SetImage(object img)
		{
			// The as cast turns anything that is not an Image into null, and OnPaint then draws
			// text only.
			_icon = img as Image;
		}

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Brush, format and font are built for each paint and disposed when the using block ends.
      using(Brush text = new SolidBrush(this.ForeColor))
      using(StringFormat format = new StringFormat())
      using(Font _smallFont = CEDraw.GetFontNoRef(12, FontStyle.Bold))
      {
        // Centre line alignment makes the y argument the text's vertical middle, so Height/2
        // centres it.
        format.LineAlignment = StringAlignment.Center;
        // Integer division: a 16x16 icon on a 40-high button is drawn at (4, 12).
        if(_icon != null)
          e.Graphics.DrawImage(_icon, 12-_icon.Width/2, this.Height/2 - _icon.Height / 2);
        e.Graphics.DrawString(Text, _smallFont, text,
          31, this.Height / 2, format);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // A rejected release returns before any colour change or Pressed call.
      if(Delay.Invalid(Index))
        return;
      // The colour is captured before the change, so the queued action restores it and then
      // repaints with Refresh.
      var oldBackColor = this.BackColor;
      this.BackColor = this.SelectColor;
      GHelper.DoUIActionLater(this, () => { this.BackColor = oldBackColor;
          this.Refresh(); }, 0);
      // Pressed runs right here, after the restore has been handed to GHelper.
      if(Pressed != null)
        Pressed(this);

    }

		/// <summary>
		/// Runs on an accepted press (a release that Delay lets through).
		/// </summary>
		public Action<ISettingsBtn> Pressed { get; set; }

    #region IControl Members
    /// <summary>
    /// Explicit members are reachable only through IControl and forward to the inherited Control
    /// members.
    /// </summary>
    IAsyncResult IControl.BeginInvoke(Delegate b)
    {
      return base.BeginInvoke(b);
    }

    void IControl.BringToFront()
    {
      base.BringToFront();
    }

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
    /// These forwarders subscribe on the real WinForms events, so IControl handlers fire like any
    /// others.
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
	}
}
