using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using VALBERIO.Database2;

namespace VALBERIO.Dashboard
{
	//=================================================================================================
	public class VALBERIOButton : UserControl
	{
		private IContainer components;

		private static uint			uos_DeadKeyQueue			= 0xFFFFFFFF;
		private readonly uint		m_DeadKeyQueue;

		private Color				m_NormBackColor				= Color.Black;
		private Color				m_PaintBackColor			= Color.FromArgb(120, 120, 120);

		private bool				m_CountMode					= false;
		private Graphics			m_Graphics					= null;
		private int					m_BoundsWidth;

		private System.Windows.Forms.Label ButtonLabel_Control;

		string						m_CurrentCountData			= null;
		string						m_TotalCountData			= null;

		//-------------------------------------------------------------------------------
		public VALBERIOButton()
		{
			InitializeComponent();
			ButtonLabel_Control.Font = DPI.GetFont(12.0f, FontStyle.Bold);
			CountTitle = "COUNT";
			AutoRefreshCount = true;
		}

		//-------------------------------------------------------------------------------
		bool m_AutoRefreshCount = false;
		public bool AutoRefreshCount { get { return m_AutoRefreshCount; } set { m_AutoRefreshCount = value; } }

		//-------------------------------------------------------------------------------
		string m_CountTitle = null;
		public string CountTitle { get { return m_CountTitle; } set { m_CountTitle = value; } }

		//-------------------------------------------------------------------------------
		public bool CountMode
		{
			get { return m_CountMode; }
			set
			{
				if (value && !m_CountMode)
				{
					m_CountMode = true;
					// Count mode grows the button 5 pixels upward, from y 259 and height 46 to y
					// 254 and height 51, so its bottom edge stays at 305; x stays as it is.
					this.Location = new Point(this.Left, 254);
					this.Size = new Size(80, 51);
					ButtonLabel_Control.Visible = false;
					// The Graphics object is created once and reused for every later count draw;
					// Dispose, or else the finalizer, releases it.
					if (m_Graphics == null)
						m_Graphics = this.CreateGraphics();
				}
				else if (!value && m_CountMode)
				{
					// Leaving count mode moves the button back down to y 259 with the designer size
					// and shows the label again.
					this.Location = new Point(this.Left, 259);
					this.Size = new Size(80, 46);
					ButtonLabel_Control.Visible = true;
					m_CountMode = false;
				}
			}
		}
		//-------------------------------------------------------------------------------
		public override string Text
		{
			set { ButtonLabel_Control.Text = value; }
			get { return ButtonLabel_Control.Text; }
		}
		//-------------------------------------------------------------------------------
		~VALBERIOButton()
		{
			if (m_Graphics != null)
				m_Graphics.Dispose();
		}

		//-------------------------------------------------------------------------------
		public void BtnDown()
		{
			// While count mode is on the label is hidden and DrawCount paints the face, so the
			// pressed look is not applied.
			if (m_CountMode) return;
			ButtonLabel_Control.BackColor = m_PaintBackColor;
			this.BackColor = m_PaintBackColor;
			this.BorderStyle = BorderStyle.Fixed3D;
		}

		//-------------------------------------------------------------------------------
		public void BtnUp()
		{
			// Count mode also skips the released look, so colours set here cannot paint over the
			// drawn count.
			if (m_CountMode) return;
			ButtonLabel_Control.BackColor = m_NormBackColor;
			this.BackColor = m_NormBackColor;
			this.BorderStyle = BorderStyle.None;
		}

		//-------------------------------------------------------------------------------
		public void SetBtnColors(Color backColor, Color foreColor, Color selectColor)
		{
			m_NormBackColor = backColor;
			m_PaintBackColor = selectColor;
			ButtonLabel_Control.BackColor = backColor;
			ButtonLabel_Control.ForeColor = foreColor;
			this.BackColor = backColor;
		}

		//-------------------------------------------------------------------------------
		public void SetCountData(int total)
		{
			// When AutoRefreshCount is false the new values are dropped and nothing is redrawn.
			if (!AutoRefreshCount)
				return;

			// An empty current value makes DrawCount use the two-line layout with a larger total.
			m_CurrentCountData =  string.Empty;
			m_TotalCountData = total.ToString();
			Invalidate();
		}
		
		//-------------------------------------------------------------------------------
		public void SetCountData(string current, int total)
		{
			if (!AutoRefreshCount)
				return;

			m_CurrentCountData = current;
			m_TotalCountData = total.ToString();
			Invalidate();
		}

		//---------------------------------------------------------------------------
		public void DrawCount()
		{
			if (m_Graphics == null)
				return;

			using (StringFormat format = new StringFormat())
			using (SolidBrush foreBrush = new SolidBrush(Color.Black))
			using (Font smallFont = DPI.GetFontNoRef(10.0f, FontStyle.Bold))
			{
				format.Alignment = StringAlignment.Center;

				// A null current value is not equal to string.Empty, so it also takes the
				// three-line branch.
				if (m_CurrentCountData != string.Empty)
				{
					m_Graphics.FillRectangle(foreBrush, 2, 2,  Width - 4, Height - 4);
					foreBrush.Color = Color.White;
					m_Graphics.DrawString(CountTitle, smallFont, foreBrush, Width / 2, 3, format);
					m_Graphics.DrawString(m_CurrentCountData, smallFont, foreBrush, Width / 2, 17, format);
					m_Graphics.DrawString(m_TotalCountData, smallFont, foreBrush, Width / 2, 31, format);
					// The line under the total is centred on the text: with Width 80 and a
					// measured width of 20 it runs from x 30 to x 50 at y 32.
					m_BoundsWidth = (int)m_Graphics.MeasureString(m_TotalCountData, smallFont).Width;
					m_Graphics.FillRectangle(foreBrush, Width / 2, 32, m_BoundsWidth / 2, 1);
					m_Graphics.FillRectangle(foreBrush, Width / 2 - m_BoundsWidth / 2, 32, m_BoundsWidth / 2, 1);
				}
				else
				{
					using (Font s_font = DPI.GetFontNoRef(12.0f, FontStyle.Bold))
					{
						m_Graphics.FillRectangle(foreBrush, 2, 2, Width - 4, Height - 4);
						foreBrush.Color = Color.White;
						m_Graphics.DrawString(CountTitle, smallFont, foreBrush, Width / 2, 3, format);
						m_Graphics.DrawString(m_TotalCountData, s_font, foreBrush, Width / 2, 22, format);
					}
				}
			}
		}
		//---------------------------------------------------------------------------
		protected override void OnResize( EventArgs e )
		{
			base.OnResize(e);

			Size s = Size;
			ButtonLabel_Control.Width = s.Width;
			// This keeps the label vertically centred; a height of 46 with a 20-pixel label gives
			// y 13.
			ButtonLabel_Control.Location = new Point(0, s.Height / 2 - ButtonLabel_Control.Height / 2);
		}
		//---------------------------------------------------------------------------
		protected override void OnPaint( PaintEventArgs e )
		{
			// The base OnPaint is not called, so only count mode adds drawing of its own.
			if (m_CountMode)
				DrawCount();
		}

		//---------------------------------------------------------------------------
		private void OnMouseUp( object sender, MouseEventArgs e )
		{
			// These forward the label's mouse events to the button's own handlers, so subscribers
			// see them as button events.
			OnMouseUp(e);
		}
	
		//---------------------------------------------------------------------------
		private void OnMouseDown( object sender, MouseEventArgs e )
		{
			OnMouseDown(e);
		}

		//=================================================================
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
				components.Dispose();
			if (disposing && (m_Graphics != null))
				m_Graphics.Dispose();
			base.Dispose(disposing);
		}

		#region Designer

		private void InitializeComponent()
		{
				
				this.ButtonLabel_Control = new System.Windows.Forms.Label();
				this.SuspendLayout();
				// 
				// ButtonLabel_Control
				// 
				this.ButtonLabel_Control.BackColor = System.Drawing.Color.Transparent;
				this.ButtonLabel_Control.ForeColor = System.Drawing.Color.White;
				this.ButtonLabel_Control.Location = new System.Drawing.Point(0, 13);
				this.ButtonLabel_Control.Name = "ButtonLabel_Control";
				this.ButtonLabel_Control.Size = new System.Drawing.Size(80, 20);
				this.ButtonLabel_Control.Text = "BUTTON";
				this.ButtonLabel_Control.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				this.ButtonLabel_Control.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
				this.ButtonLabel_Control.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
				// 
				// VALBERIOButton
				// 
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
				this.BackColor = System.Drawing.Color.Black;
				this.Controls.Add(this.ButtonLabel_Control);
				this.ForeColor = System.Drawing.Color.White;
				this.Name = "VALBERIOButton";
				this.Size = new System.Drawing.Size(80, 46);
				this.ResumeLayout(false);
		}

		#endregion

	}//EoF VALBERIOButton
}//EoF VALBERIO
