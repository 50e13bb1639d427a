using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
	/// <summary>
	/// A dashboard button that can switch into a counter display. Pressed and Released fire on
	/// mouse down and up over the button or its label.
	/// </summary>
	public class VALBERIOButton : UserControl, VALBERIO.Common.IBase, VALBERIO.Common.IControl, IAMLButton
	{
		private IContainer components;

		private Label textLabel;

		private Color btnBackColor = Color.Black;

		private Color btnSelectColor = Color.FromArgb(120, 120, 120);

		private bool bCountMode;

		private Graphics countGraphics;

		private int countTextWidth;

		private string currentCount;

		private string totalCount;

		private EventHandler pressedHandler;

		private EventHandler releasedHandler;

		private bool autoRefreshCount;

		private string countTitle;

		public bool IsFocused
		{
			get
			{
				return Focused;
			}
		}

        public bool AutoRefreshCount
        {
            get
            {
                return autoRefreshCount;
            }
            set { autoRefreshCount = value; }
        }

		public string CountTitle
		{
			get
			{
				return countTitle;
			}
			set
			{
                countTitle = value;
			}
		}

		public event EventHandler Pressed
		{
			// Synchronized locks on the instance, so adding and removing handlers from different
			// threads cannot lose a subscription.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                pressedHandler = (EventHandler)Delegate.Combine(pressedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
                pressedHandler = (EventHandler)Delegate.Remove(pressedHandler, value);
			}
		}

		public event EventHandler Released
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                releasedHandler = (EventHandler)Delegate.Combine(releasedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
                releasedHandler = (EventHandler)Delegate.Remove(releasedHandler, value);
			}
		}

		/// <summary>
		/// Only a real change of mode does anything. Setting the current value again leaves size,
		/// location and the label untouched.
		/// </summary>
		public bool CountMode
		{
			get
			{
				return bCountMode;
			}
			set
			{
				if (value && !bCountMode)
				{
					bCountMode = true;
					// Entering count mode makes the control 5 pixels taller and moves it up 5
					// pixels, so the bottom edge stays at 305 (254 + 51).
					base.Location = new Point(0, 254);
					base.Size = new Size(80, 51);
					textLabel.Visible = false;
					if (countGraphics == null)
					{
						// The counter is drawn on this Graphics instead of the one passed to
						// OnPaint. It is created once, on the first switch into count mode.
						countGraphics = CreateGraphics();
						return;
					}
				}
				else if (!value && bCountMode)
				{
                    // Leaving count mode restores the 46-pixel height with the bottom edge still
                    // at 305 (259 + 46).
                    base.Location = new Point(0, 259);
                    base.Size = new Size(80, 46);
					textLabel.Visible = true;
                    bCountMode = false;
				}
			}
		}

		public override string Text
		{
			get
			{
				return textLabel.Text;
			}
			set
			{
				textLabel.Text = value;
			}
		}

		public VALBERIOButton()
		{
            InitializeComponent();
			textLabel.Font = VALBERIO.Common.CEDraw.GetFont(12f, FontStyle.Bold);
			// The title is drawn above the count in both counter layouts.
			CountTitle = StaticState.bd(-2061150687);
			AutoRefreshCount = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing && countGraphics != null)
			{
				countGraphics.Dispose();
				countGraphics = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			textLabel = new Label();
			SuspendLayout();
			textLabel.BackColor = Color.Transparent;
			textLabel.ForeColor = Color.White;
			textLabel.Location = new Point(0, 13);
			textLabel.Name = StaticState.bd(-2061150634);
			textLabel.Size = new Size(80, 20);
			textLabel.Text = StaticState.bd(-2061150634);
			textLabel.TextAlign = ContentAlignment.TopCenter;
			textLabel.MouseDown += Label_MouseDown;
			textLabel.MouseUp += Label_MouseUp;
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.Black;
			Controls.Add(textLabel);
			ForeColor = Color.White;
			Name = StaticState.bd(-2061150524);
			Size = new Size(80, 46);
			ResumeLayout(false);
		}

		~VALBERIOButton()
		{
			if (countGraphics != null)
			{
				countGraphics.Dispose();
			}
		}

		/// <summary>
		/// Press highlighting is skipped in count mode so the drawn counter is not overpainted.
		/// </summary>
		public void BtnDown()
		{
			if (bCountMode)
			{
				return;
			}
			textLabel.BackColor = btnSelectColor;
			BackColor = btnSelectColor;
			BorderStyle = BorderStyle.Fixed3D;
		}

		public void BtnUp()
		{
			if (bCountMode)
			{
				return;
			}
			textLabel.BackColor = btnBackColor;
			BackColor = btnBackColor;
			BorderStyle = BorderStyle.None;
		}

		/// <summary>
		/// The select colour is only stored here. It takes effect on the next BtnDown, and the fore
		/// colour applies to the label only.
		/// </summary>
		public void SetBtnColors(Color backColor, Color foreColor, Color selectColor)
		{
			btnBackColor = backColor;
			btnSelectColor = selectColor;
			textLabel.BackColor = backColor;
			textLabel.ForeColor = foreColor;
			BackColor = backColor;
		}

		public void SetBtnFont(Font font)
		{
			textLabel.Font = font;
		}

		/// <summary>
		/// While AutoRefreshCount is false, updates are dropped rather than queued. The empty
		/// current count selects the single-total layout.
		/// </summary>
		public void SetCountData(string total)
		{
            if (!AutoRefreshCount)
            {
                return;
            } 
            
			currentCount = string.Empty;
            totalCount = total;
			// Invalidate leads to OnPaint, which draws only in count mode.
			Invalidate();
		}

		public void SetCountData(int total)
		{
			SetCountData(total.ToString());
		}

		public void SetCountData(string current, int total)
		{
			if (!AutoRefreshCount)
			{
				return;
			}
			currentCount = current;
            totalCount = total.ToString();
			Invalidate();
		}

		/// <summary>
		/// Does nothing until count mode has been entered once. Each branch fills the area inset 2
		/// pixels, leaving the edge in the control's back colour.
		/// </summary>
		public void DrawCount()
		{
			if (countGraphics == null)
			{
				return;
			}

			using (StringFormat stringFormat = new StringFormat())
			{
				 using (var brush = new SolidBrush(Color.Black))
				 {
                     using (Font font = VALBERIO.Common.CEDraw.GetFontNoRef(10f, FontStyle.Bold))
                     {
                         stringFormat.Alignment = StringAlignment.Center;
                         // Only an empty string selects the single-total layout. A null current
                         // count, as before any SetCountData call, still takes the three-line
                         // layout.
                         if (currentCount != String.Empty)
                         {
                             countGraphics.FillRectangle(brush, 2, 2, Width - 4, Height - 4);
                             brush.Color = Color.White;
                             countGraphics.DrawString(CountTitle, font, brush, Width / 2, 3f, stringFormat);
                             countGraphics.DrawString(currentCount, font, brush, Width / 2, 17f, stringFormat);
                             countGraphics.DrawString(totalCount, font, brush, Width / 2, 31f, stringFormat);
                             countTextWidth = (int)countGraphics.MeasureString(totalCount, font).Width;
                             // These two fills draw a bar centred under the current count.
                             // Example: Width 80 and a total 30 pixels wide gives segments 40–55
                             // and 25–40 at y = 32.
                             countGraphics.FillRectangle(brush, Width / 2, 32, countTextWidth / 2, 1);
                             countGraphics.FillRectangle(brush, Width / 2 - countTextWidth / 2, 32, countTextWidth / 2, 1);
                         }
                         else
                         {
                             using (Font font2 = VALBERIO.Common.CEDraw.GetFontNoRef(12f, FontStyle.Bold))
                             {
                                 countGraphics.FillRectangle(brush, 2, 2, Width - 4, Height - 4);
                                 brush.Color = Color.White;
                                 countGraphics.DrawString(CountTitle, font, brush, Width / 2, 3f, stringFormat);
                                 countGraphics.DrawString(totalCount, font2, brush, Width / 2, 22f, stringFormat);
                             }
                         }
                     }
				 }
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Size size = base.Size;
			textLabel.Width = size.Width;
			// Centres the label vertically. A height of 46 with a 20-pixel label gives y = 13, the
			// designer value.
			textLabel.Location = new Point(0, size.Height / 2 - textLabel.Height / 2);
		}

		/// <summary>
		/// base.OnPaint is never called, so Paint subscribers are not raised.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (bCountMode)
			{
				DrawCount();
			}
		}

		/// <summary>
		/// Forwards label mouse events so a press on the label still raises Pressed and Released.
		/// The args keep the label's coordinates.
		/// </summary>
		private void Label_MouseUp(object sender, MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		private void Label_MouseDown(object sender, MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (pressedHandler != null)
			{
                // Handlers get null EventArgs and must not read them.
                pressedHandler(this, null);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (releasedHandler != null)
			{
                releasedHandler(this, null);
			}
		}

		/// <summary>
		/// The explicit IControl members forward to the Control members of the same name.
		/// </summary>
		IAsyncResult VALBERIO.Common.IControl.BeginInvoke(Delegate @delegate)
		{
			return BeginInvoke(@delegate);
		}

		void VALBERIO.Common.IControl.BringToFront()
		{
			BringToFront();
		}

		bool VALBERIO.Common.IControl.Focus()
		{
			return Focus();
		}

		void VALBERIO.Common.IControl.Hide()
		{
			Hide();
		}

		void VALBERIO.Common.IControl.SendToBack()
		{
			SendToBack();
		}

		void VALBERIO.Common.IControl.Show()
		{
			Show();
		}

		bool VALBERIO.Common.IControl.Enabled
		{
			get
			{
				return Enabled;
			}
			set
			{
				Enabled = value;
			}
		}

		int VALBERIO.Common.IControl.Height
		{
			get
			{
				return Height;
			}
			set
			{
				Height = value;
			}
		}

		int VALBERIO.Common.IControl.Width
		{
			get
			{
				return Width;
			}
			set
			{
				Width = value;
			}
		}

		Point VALBERIO.Common.IControl.Location
		{
			get
			{
				return Location;
			}
			set
			{
				Location = value;
			}
		}

		Size VALBERIO.Common.IControl.Size
		{
			get
			{
				return Size;
			}
			set
			{
				Size = value;
			}
		}

		int VALBERIO.Common.IControl.TabIndex
		{
			get
			{
				return TabIndex;
			}
			set
			{
				TabIndex = value;
			}
		}

		bool VALBERIO.Common.IControl.TabStop
		{
			get
			{
				return TabStop;
			}
			set
			{
				TabStop = value;
			}
		}

		bool VALBERIO.Common.IControl.Visible
		{
			get
			{
				return Visible;
			}
			set
			{
				Visible = value;
			}
		}

		event EventHandler VALBERIO.Common.IControl.Click
		{
			add
			{
				Click += value;
			}
			remove
			{
				Click -= value;
			}
		}

		event EventHandler VALBERIO.Common.IControl.DoubleClick
		{
			add
			{
				DoubleClick += value;
			}
			remove
			{
				DoubleClick -= value;
			}
		}

		event EventHandler VALBERIO.Common.IControl.GotFocus
		{
			add
			{
				GotFocus += value;
			}
			remove
			{
				GotFocus -= value;
			}
		}

		event EventHandler VALBERIO.Common.IControl.LostFocus
		{
			add
			{
				LostFocus += value;
			}
			remove
			{
				LostFocus -= value;
			}
		}

		event KeyPressEventHandler VALBERIO.Common.IControl.KeyPress
		{
			add
			{
				KeyPress += value;
			}
			remove
			{
				KeyPress -= value;
			}
		}

		event KeyEventHandler VALBERIO.Common.IControl.KeyUp
		{
			add
			{
				KeyUp += value;
			}
			remove
			{
				KeyUp -= value;
			}
		}

		event MouseEventHandler VALBERIO.Common.IControl.MouseMove
		{
			add
			{
				MouseMove += value;
			}
			remove
			{
				MouseMove -= value;
			}
		}

		event MouseEventHandler VALBERIO.Common.IControl.MouseUp
		{
			add
			{
				MouseUp += value;
			}
			remove
			{
				MouseUp -= value;
			}
		}

		object VALBERIO.Common.IBase.Tag
		{
			get
			{
				return Tag;
			}
			set
			{
				Tag = value;
			}
		}
	}
}
