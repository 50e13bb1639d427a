using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace VALBERIO.Common
{
	public class OwnerDrawnListBox : Control
	{
		/// <summary>
		/// Subclasses must set a positive height before the control is resized or clicked, because
		/// pixel positions are divided by it to find rows.
		/// </summary>
		private int _ItemHeight = -1;
		private int _SelectedIndex = -1;
		private Bitmap _OffScreen;
		private VScrollBar _VScrollBar;
		private ArrayList _Items;
		private System.EventHandler SelectedIndexChanged_event = null;

		public OwnerDrawnListBox()
		{
			_VScrollBar = new VScrollBar();
			_VScrollBar.Parent = this;
			_VScrollBar.Visible = false;
			_VScrollBar.SmallChange = 1;
			_VScrollBar.ValueChanged += new EventHandler(ScrollValueChanged);

			_Items = new ArrayList();
		}

		protected virtual int ItemHeight
		{
			get {return _ItemHeight;}
			set {_ItemHeight = value;}
		}

		public int SelectedIndex
		{
			get	{return _SelectedIndex;}
			set
			{
				// Handlers run only on a real change. The setter calls them directly, so an
				// override of OnSelectedIndexChanged is not reached from here.
				if (_SelectedIndex == value)
					return;
				
				_SelectedIndex = value;
				if (SelectedIndexChanged_event != null) 
					SelectedIndexChanged_event(this,EventArgs.Empty);
			}
		}

		protected Bitmap OffScreen { get { return _OffScreen; } }
		protected VScrollBar VScrollBar { get { return _VScrollBar; } }
		public ArrayList Items { get { return _Items; } }

		public event EventHandler SelectedIndexChanged 
		{
			add { SelectedIndexChanged_event += value; }
			remove { SelectedIndexChanged_event -= value; }
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged_event != null) 
				SelectedIndexChanged_event(this,e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Adds the row under the pointer to the first visible item. With Value 3, Y 45 and
			// height 20 this selects 5; a row below the last item selects none.
			int index = _VScrollBar.Value + (e.Y / ItemHeight);
			SelectedIndex = index < _Items.Count ? index : -1;
			Refresh();
			base.OnMouseDown(e);
		}

		protected void ScrollValueChanged(object o, System.EventArgs e)
		{
			Refresh();
		}

		public void EnsureVisible(int index)
		{
			if (index < _VScrollBar.Value)
			{
				_VScrollBar.Value = index;
				Refresh();
				return;
			}

			// Scrolls just far enough that index becomes the last visible row. Value 0, DrawCount
			// 5 and index 7 give Value 3.
			if (index >= _VScrollBar.Value + DrawCount)
			{
				_VScrollBar.Value = index - DrawCount + 1;
				Refresh();
				return;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			// Takes focus so that later key presses reach OnKeyDown.
			Focus();
			base.OnClick(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Down:
					// Maximum is Count - 1, so Down stops on the last item.
					if (SelectedIndex < _VScrollBar.Maximum) 
					{
						EnsureVisible(SelectedIndex = SelectedIndex + 1);
						Refresh();
					}
					break;

				case Keys.Up:
					if (SelectedIndex > _VScrollBar.Minimum) 
					{
						EnsureVisible(SelectedIndex = SelectedIndex - 1);
						Refresh();
					}
					break;

				case Keys.PageDown:
					SelectedIndex = Math.Min(_VScrollBar.Maximum, SelectedIndex + DrawCount);
					EnsureVisible(SelectedIndex);
					Refresh();
					break;
					
				case Keys.PageUp:
					SelectedIndex = Math.Max(_VScrollBar.Minimum, SelectedIndex - DrawCount);
					EnsureVisible(SelectedIndex);
					Refresh();
					break;

				case Keys.Home:
					SelectedIndex = 0;
					EnsureVisible(SelectedIndex);
					Refresh();
					break;

				case Keys.End:
					SelectedIndex = _Items.Count - 1;
					EnsureVisible(SelectedIndex);
					Refresh();
					break;
			}
			base.OnKeyDown(e);
		}

		protected int DrawCount
		{
			get 
			{
				// Counts the rows actually shown at the current position, which can be fewer than
				// a page near the end. With Maximum 9, LargeChange 4 and Value 8 it returns 2.
				if (_VScrollBar.Value + _VScrollBar.LargeChange > _VScrollBar.Maximum) 
					return _VScrollBar.Maximum - _VScrollBar.Value + 1;
				else
					return _VScrollBar.LargeChange;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Rounds down to whole rows, so a height of 105 with a row height of 20 gives 100,
			// which is 5 rows.
			int bmpHeight = (ClientSize.Height / ItemHeight) * ItemHeight;

			// Set up our scroll position
			_VScrollBar.Bounds = new Rectangle(ClientSize.Width - 20, 0, 20, ClientSize.Height);
			if (_OffScreen != null)
				_OffScreen.Dispose();
			if (_Items.Count > (bmpHeight / ItemHeight))
			{
				// Enable scroll bar and bitmap to display
				_VScrollBar.Visible = true;
				_VScrollBar.LargeChange = bmpHeight / ItemHeight;
				// Leaves the 20-pixel scroll bar plus one pixel uncovered. Both branches take two
				// pixels off the height.
				_OffScreen = new Bitmap(ClientSize.Width - 20 - 1, ClientSize.Height - 2);
			}
			else
			{
				// Disable scroll bar and bitmap takes up entire width
				_VScrollBar.Visible = false;
				_VScrollBar.LargeChange = _Items.Count;
				_OffScreen = new Bitmap(ClientSize.Width - 1, ClientSize.Height - 2);
			}

			// Value holds the index of the first visible item, so its range is the item indices.
			// An empty list gives -1, which takes Minimum and Value down with it: Minimum is set
			// back to 0 first, so the first item is row 0 again once there are items.
			_VScrollBar.Minimum = 0;
			_VScrollBar.Maximum = _Items.Count - 1;
			base.OnResize(e);
		}
	}
}
