using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using VALBERIO.Database2;

namespace VALBERIO.Dashboard
{
	//=================================================================================================
	public class VALBERIOApp : UserControl, IApp
	{
		private IContainer components;

		private System.Windows.Forms.Label		TitleLabel_Control;
		private VALBERIO.Dashboard.VALBERIOButton			VALBERIOButton1_Control;
		private VALBERIO.Dashboard.VALBERIOButton			VALBERIOButton2_Control;
		private VALBERIO.Dashboard.VALBERIOButton			VALBERIOButton3_Control;

		private IControlLogic	m_cntrlLogic;
	//-----------------------------------------------------------------------------------------
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security",
		"CA2123:OverrideLinkDemandsShouldBeIdenticalToBase",
		Justification="Added to designer created code"
	)]
	public VALBERIOApp()
	{
		InitializeComponent();
		// The font can only be set after InitializeComponent, because the label does not exist
		// before then.
		TitleLabel.Font = DPI.GetFont(12.0f, FontStyle.Bold);
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}

	#region Designer

	private void InitializeComponent()
	{
			
			this.TitleLabel_Control = new System.Windows.Forms.Label();
			this.VALBERIOButton3_Control = new VALBERIO.Dashboard.VALBERIOButton();
			this.VALBERIOButton2_Control = new VALBERIO.Dashboard.VALBERIOButton();
			this.VALBERIOButton1_Control = new VALBERIO.Dashboard.VALBERIOButton();
			this.SuspendLayout();
			// 
			// TitleLabel_Control
			// 
			this.TitleLabel_Control.BackColor = System.Drawing.Color.Black;
			this.TitleLabel_Control.ForeColor = System.Drawing.Color.White;
			this.TitleLabel_Control.Location = new System.Drawing.Point(0, 0);
			this.TitleLabel_Control.Name = "TitleLabel_Control";
			this.TitleLabel_Control.Size = new System.Drawing.Size(240, 20);
			this.TitleLabel_Control.Tag = "dtm";
			this.TitleLabel_Control.Text = "TITLE GOES HERE";
			this.TitleLabel_Control.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// VALBERIOButton3_Control
			// 
			this.VALBERIOButton3_Control.AutoRefreshCount = true;
			this.VALBERIOButton3_Control.BackColor = System.Drawing.Color.Black;
			this.VALBERIOButton3_Control.CountTitle = "COUNT";
			this.VALBERIOButton3_Control.ForeColor = System.Drawing.Color.White;
			this.VALBERIOButton3_Control.Location = new System.Drawing.Point(160, 259);
			this.VALBERIOButton3_Control.Name = "VALBERIOButton3_Control";
			this.VALBERIOButton3_Control.Size = new System.Drawing.Size(80, 46);
			this.VALBERIOButton3_Control.TabIndex = 33;
			this.VALBERIOButton3_Control.TabStop = false;
			this.VALBERIOButton3_Control.Tag = "dbc";
			// 
			// VALBERIOButton2_Control
			// 
			this.VALBERIOButton2_Control.AutoRefreshCount = true;
			this.VALBERIOButton2_Control.BackColor = System.Drawing.Color.Black;
			this.VALBERIOButton2_Control.CountTitle = "COUNT";
			this.VALBERIOButton2_Control.ForeColor = System.Drawing.Color.White;
			this.VALBERIOButton2_Control.Location = new System.Drawing.Point(80, 259);
			this.VALBERIOButton2_Control.Name = "VALBERIOButton2_Control";
			this.VALBERIOButton2_Control.Size = new System.Drawing.Size(80, 46);
			this.VALBERIOButton2_Control.TabIndex = 32;
			this.VALBERIOButton2_Control.TabStop = false;
			this.VALBERIOButton2_Control.Tag = "dbb";
			// 
			// VALBERIOButton1_Control
			// 
			this.VALBERIOButton1_Control.AutoRefreshCount = true;
			this.VALBERIOButton1_Control.BackColor = System.Drawing.Color.Black;
			this.VALBERIOButton1_Control.CountTitle = "COUNT";
			this.VALBERIOButton1_Control.ForeColor = System.Drawing.Color.White;
			this.VALBERIOButton1_Control.Location = new System.Drawing.Point(0, 259);
			this.VALBERIOButton1_Control.Name = "VALBERIOButton1_Control";
			this.VALBERIOButton1_Control.Size = new System.Drawing.Size(80, 46);
			this.VALBERIOButton1_Control.TabIndex = 31;
			this.VALBERIOButton1_Control.TabStop = false;
			this.VALBERIOButton1_Control.Tag = "dba";
			// 
			// VALBERIOApp
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.VALBERIOButton3_Control);
			this.Controls.Add(this.VALBERIOButton2_Control);
			this.Controls.Add(this.VALBERIOButton1_Control);
			this.Controls.Add(this.TitleLabel_Control);
			this.Name = "VALBERIOApp";
			this.Size = new System.Drawing.Size(240, 305);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.ResumeLayout(false);
	}

	#endregion
		
	//-----------------------------------------------------------------------------------------
	public Label				TitleLabel			{ get { return TitleLabel_Control; } }
	public VALBERIOButton			VALBERIOButton1			{ get { return VALBERIOButton1_Control; } }
	public VALBERIOButton			VALBERIOButton2			{ get { return VALBERIOButton2_Control; } }
	public VALBERIOButton			VALBERIOButton3			{ get { return VALBERIOButton3_Control; } }
	public IControlLogic		Logic				{ get { return m_cntrlLogic; } set { m_cntrlLogic = value; } }
	//-------------------------------------------------------------------------------
	public virtual List<AppFieldInfo> GetFieldInfo()
	{
		// A null result means this panel describes no capture fields; derived panels override this
		// to supply them.
		return null;
	}

	//-------------------------------------------------------------------------------
	public virtual bool Start()
	{
		// Lookup and scanner set-up run only after Logic.Start succeeds; otherwise Start returns
		// false and neither is touched.
		if (Logic.Start(true, true))
		{
			Logic.AddLookup();
			return Dashboard.InitScanner(this, Logic.Scanned);
		}
		return false;
	}

	//-----------------------------------------------------------------------------------------
	public virtual void KeyPressPreview(KeyPressEventArgs e)
	{
		// Logic has no null check here, in Start or in the mouse handler, so it must be assigned
		// before the panel is started or gets input.
		Logic.KeyPressPreview(e);
	}

	//-----------------------------------------------------------------------------------------
	public virtual void KeyUpPreview(KeyEventArgs e)
	{
		Logic.KeyUpPreview(e);
	}

	//-----------------------------------------------------------------------------------------
	private void OnMouseMove( object sender, MouseEventArgs e )
	{
		// Mouse moves over the panel itself, not over its buttons, reach the logic only through
		// this handler.
		Logic.CntrlMouseMove();
	}
	}//EoF Class VALBERIOApp
}//EoF NameSpace VALBERIO
