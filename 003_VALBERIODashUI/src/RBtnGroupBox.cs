/*
 * A UserControl that hosts radio buttons and exposes their choice as one value.
 * SetRadioButtons(List) must come first: it adds the buttons as children and stores them, and the
 * other members read that array. The string overload then labels them from label/value pairs, may
 * pre-check the first, and hooks one focus handler on each button and the group. Text reports the
 * checked button's CaptureValue or empty, and NeedData is true while none is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Model;
using System.Drawing;

namespace VALBERIO.DashUI
{
	public class RBtnGroupBox : UserControl, IRBtnGroupBox
	{
		/// <summary>
		/// Null until SetRadioButtons(List) runs; NeedData, Text and the label overload all iterate
		/// it.
		/// </summary>
		private IRadioButtonPlus[] _rBtns;
		private System.ComponentModel.IContainer components;

		public RBtnGroupBox()
		{
			InitializeComponent();
		}

		#region IRBtnGroupBox Properties, Methods
		public IRadioButtonPlus[] RBtns { get { return _rBtns; } }

		private int _focIndex;
		public int FocusIndex { get { return _focIndex; } set { _focIndex = value; } }

		private int _minLen;
		/// <summary>
		/// Only Reset reads this; the label overload checks the FieldInfo's own MinLength.
		/// </summary>
		public int MinLength { set { _minLen = value; } get { return _minLen; } }

		public bool IsFocused { get { return Focused; } }
		/// <summary>
		/// Write-only; an index outside the array throws.
		/// </summary>
		public int SelectedIndex { set { RBtns[value].Checked = true; } }

		public void FieldFocus()
		{
			Focus();
		}
		public void SetRadioButtons(List<IRadioButtonPlus> rBtns)
		{
			foreach(IRadioButtonPlus btn in rBtns)
				CntlHelp.Add(this, btn);
			// ToArray copies, so later changes to the list do not reach this array.
			_rBtns = rBtns.ToArray();
		}
		public void SetRadioButtons(string[] rbtnValues, FieldInfo f, EventHandler e)
		{
			// rbtnValues holds pairs, label at j and capture value at j+1, so j steps by 2.
			// Example: {"Yes","Y","No","N"} gives button 0 Yes/Y and button 1 No/N; it needs twice
			// as many entries as buttons.
			for(int i = 0, j = 0; i < RBtns.Length; i++)
			{
				// For a Hidden field no capture value is assigned here, so buttons keep whatever
				// CaptureValue they had.
				if(f.CaptureOrder != CaptureOrder.Hidden)
				{
					if(i == 0 && f.MinLength == 0)
						Text = rbtnValues[j + 1];
					RBtns[i].CaptureValue = rbtnValues[j + 1];
				}
				RBtns[i].Text = rbtnValues[j];			j += 2;
				// With a zero MinLength the first button starts checked.
				if(i == 0 && f.MinLength == 0)
					RBtns[i].Checked = true;
				// The same handler goes on every button and on the group; a second call adds it
				// again.
				RBtns[i].GotFocus += e;
			}
			GotFocus += e;
		}
		public bool NeedData()
		{
			// The foreach casts each element to RadioButtonPlus, so each stored button must be
			// that concrete type; Text does the same.
			foreach(RadioButtonPlus rbtn in _rBtns)
				if(rbtn.Checked)
					return false;
			return true;
		}
		public bool Unlocked()
		{
			return true;
		}
		/// <summary>
		/// Changes nothing and only reports whether MinLength is positive: 0 or -1 gives false, 3
		/// gives true.
		/// </summary>
		public bool Reset()
		{
			if(MinLength <= 0)
				return false;
			return true;
		}
		#endregion IRBtnGroupBox Properties, Methods
		#region UserControl Members
    
		/// <summary>
		/// return string.Empty if no button is checked, else CaptureValue of the checked button.
		/// </summary>
		public override string Text
		{
			get
			{
				foreach(RadioButtonPlus rbtn in _rBtns)
					if(rbtn.Checked)
						return rbtn.CaptureValue;
				return string.Empty;
			}
			set
			{
				// Each button whose CaptureValue equals value is checked; with no match the
				// selection stays as it was.
				foreach(RadioButtonPlus rbtn in _rBtns)
					if(rbtn.CaptureValue == value)
						rbtn.Checked = true;
			}
		}

		/// <summary>
		/// The components container from InitializeComponent is disposed before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion UserControl Members
		#region Windows Form Designer generated code
		/// <summary>
		/// AutoScaleMode None keeps child buttons at their given pixel sizes and positions.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.None;
		}
		#endregion
		#region IControl Members
    /// <summary>
    /// In these explicit members this.Height, this.Hide() and the like resolve to the inherited
    /// Control members, because an explicit interface member is reachable only through the
    /// interface, so the forwarding does not call itself.
    /// </summary>
    int IControl.Height
    {
        get
        {
            return base.Height;
        }
        set
        {
            this.Height = value;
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
            this.Width = value;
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
            this.Location = value;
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
            this.Size = value;
        }
    }

    event EventHandler IControl.Click
    {
        add
        {
            this.Click += value;
        }
        remove
        {
            this.Click -= value;
        }
    }

    event EventHandler IControl.DoubleClick
    {
        add
        {
            this.DoubleClick += value;
        }
        remove
        {
            this.DoubleClick -= value;
        }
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

    event EventHandler IControl.GotFocus
    {
        add
        {
            this.GotFocus += value;
        }
        remove
        {
            this.GotFocus -= value;
        }
    }

    event EventHandler IControl.LostFocus
    {
        add
        {
            this.LostFocus += value;
        }
        remove
        {
            this.LostFocus -= value;
        }
    }

    event KeyPressEventHandler IControl.KeyPress
    {
        add
        {
            this.KeyPress += value;
        }
        remove
        {
            this.KeyPress -= value;
        }
    }

    event KeyEventHandler IControl.KeyUp
    {
        add
        {
            this.KeyUp += value;
        }
        remove
        {
            this.KeyUp -= value;
        }
    }

    event MouseEventHandler IControl.MouseMove
    {
        add
        {
            this.MouseMove += value;
        }
        remove
        {
            this.MouseMove -= value;
        }
    }

    event MouseEventHandler IControl.MouseUp
    {
        add
        {
            this.MouseUp += value;
        }
        remove
        {
            this.MouseUp -= value;
        }
    }

    IAsyncResult IControl.BeginInvoke(Delegate b)
    {
    return this.BeginInvoke(b);
    }

    void IControl.BringToFront()
    {
        base.BringToFront();
    }

    bool IControl.Focus()
    {
        return base.Focus();
    }

    void IControl.Hide()
    {
        this.Hide();
    }

    void IControl.SendToBack()
    {
        base.SendToBack();
    }

    void IControl.Show()
    {
        this.Show();
    }

    int IControl.TabIndex
    {
        get
        {
            return base.TabIndex;
        }
        set
        {
            this.TabIndex = value;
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
            this.TabStop = value;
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
            this.Visible = value;
        }
    }

    /// <summary>
    /// Maps to Control.Tag.
    /// </summary>
    object IBase.Tag
    {
        get
        {
            return base.Tag;
        }
        set
        {
            this.Tag = value;
        }
    }

    #endregion
	}
}
