/*
 * Keeps an ordered list of same-sized pages for one container and switches which page shows.
 * GetPanel creates and appends a page when position is 1, and each page's Tag holds its list
 * index. If the timer exists, MoveToPage starts it and PanelShifter_Tick slides pages vertically
 * one neighbour at a time; otherwise it sends the other pages to the back. EnablePages(true)
 * returns everything to page 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	/// <summary>
	/// PanelEx pages + Index of active page.
	/// </summary>
	public class PanelManager
	{
		#region Constant & Fields
		/// <summary>
		/// Every page gets this X and width; pages only ever move vertically.
		/// </summary>
		readonly int _left;
		readonly int _width;

		/// <summary>
		/// The pair being slid: _curPage leaves and _nextPage arrives, and both advance one page at
		/// a time on multi-page moves.
		/// </summary>
		IPanelEx _curPage;
		IPanelEx _nextPage;
		int      _pageIndex;

		List<IPanelEx> _panelPages = new List<IPanelEx>();
		Timer          _panelShifter;
		/// <summary>
		/// Pages still to travel: positive slides upward to later pages, negative downward; a tick
		/// with zero throws.
		/// </summary>
		int _pageShifting;
		bool _movePanels = true;
		#endregion

		public PanelManager(int left, int width)
		{
			_left  = left;
			_width = width;
		}

		#region Auto Pages	
		public List<IPanelEx> PanelPages { get { return _panelPages; } }
		public int PageCount	{ get { return _panelPages.Count; } }
		public IPanelEx GetPanel(IControl parent, double position)
		{
			IPanelEx panel;
			// Any value other than 1 reuses the last page, so at least one page must already
			// exist.
			if(position == 1)	// new page
			{
				panel = new PanelEx();
				panel.BackColor = Color.WhiteSmoke;
				panel.Size = new Size(_width, 172);
				panel.Tag = _panelPages.Count;
				// The first page sits at y 20, and later pages are parked at y 259 until slid in.
				if(_panelPages.Count > 0 && _movePanels)
					 panel.Location = new Point(_left, 259);
				else panel.Location = new Point(_left, 20);
				panel.MouseMove += Panel_MouseMove;

				_panelPages.Add(panel);
				// The timer is created once, when a second page appears; its presence later tells
				// MoveToPage to animate.
				if(_panelPages.Count > 1 && _movePanels && _panelShifter == null)
				{
					_panelShifter = new Timer();
					_panelShifter.Interval = 1;
					_panelShifter.Tick += PanelShifter_Tick;
				}
				CntlHelp.Add(parent, panel);
			}
			else	// return existing page
				panel = _panelPages[_panelPages.Count -1];
			return panel;
		}

		public void MoveToPage(int nextPageIndex)
		{
			if(_pageIndex == nextPageIndex)
				return;
			if(_panelShifter != null)	// _movePanels == true
			{
				Delay.SuperYes = 1;
				// Example: from page 0 to 2 this is 2, so ticks slide page 0 out and 1 in, then 1
				// out and 2 in; _pageIndex changes only when the last step ends.
				_pageShifting = nextPageIndex - _pageIndex;
				_curPage = _panelPages[_pageIndex];
				if(_pageIndex < nextPageIndex)
					 _nextPage = _panelPages[_pageIndex + 1];
				else _nextPage = _panelPages[_pageIndex - 1];
				_panelShifter.Enabled = true;
			}
			else	// _movePanels == false: without animation: move pages to back of container.
			{
				for(int i = 0; i < _panelPages.Count; i++)
					if(i != nextPageIndex)
						_panelPages[i].SendToBack();
				_pageIndex = nextPageIndex;
			}
		}

		private void PanelShifter_Tick(object obj, EventArgs e)
		{
			if(_pageShifting > 0)	// move pages upward
			{
				// Pages slide 50 per tick until the arriving page is below y 70, then snap by the
				// remainder. Example: 259, 209, 159, 109, 59; then yAdjust 39 puts it at 20 and
				// the leaving page at -219.
				if(_nextPage.Location.Y < 70)
				{
					int yAdjust = _nextPage.Location.Y - 20;
					_curPage.Location  = new Point(_curPage.Location.X,  _curPage.Location.Y  - yAdjust);
					_nextPage.Location = new Point(_nextPage.Location.X, _nextPage.Location.Y - yAdjust);
					if(_pageShifting != 1)
					{
						_curPage = _nextPage;
						// A middle page has arrived: it becomes the leaving page and the next one
						// by Tag arrives.
						_nextPage = _panelPages[(int)_nextPage.Tag +1];
						_pageShifting--;
					}
					else		// _pageShifting == 1
					{
						_panelShifter.Enabled = false;
						// Last step done: stop the timer and take the index from the arriving
						// page's Tag.
						_pageIndex = (int)_nextPage.Tag;
						Delay.SuperYes = 0;
					}
				}
				else
				{
					_curPage.Location  = new Point(_curPage.Location.X,  _curPage.Location.Y  - 50);
					_nextPage.Location = new Point(_nextPage.Location.X, _nextPage.Location.Y - 50);
				}
			}
			else if(_pageShifting < 0)
			{
				// Mirror case: -219, -169, -119, -69, -19; then yAdjust 39 sets it to 20 and the
				// leaving page back at 259.
				if(_nextPage.Location.Y > -30)
				{
					int yAdjust = 20 - _nextPage.Location.Y;
					_curPage.Location  = new Point(_curPage.Location.X,  _curPage.Location.Y  + yAdjust);
					_nextPage.Location = new Point(_nextPage.Location.X, _nextPage.Location.Y + yAdjust);
					if(_pageShifting != -1)
					{
						_curPage = _nextPage;
						_nextPage = _panelPages[(int)_nextPage.Tag -1];
						_pageShifting++;
					}
					else		// _pageShifting == -1
					{
						_panelShifter.Enabled = false;
						_pageIndex = (int)_nextPage.Tag;
						Delay.SuperYes = 0;
					}
				}
				else
				{
					_curPage.Location  = new Point(_curPage.Location.X,  _curPage.Location.Y  + 50);
					_nextPage.Location = new Point(_nextPage.Location.X, _nextPage.Location.Y + 50);
				}
			}
			else throw new Exception(global::VALBERIO.Dashboard.Dashboard.LocalizeID(MsgKey.Panel_NullPageIndex));
		}

		/// <summary>
		/// If _movePanels == true move pages downward to the container,
		/// else move pages to back of container.
		/// </summary>
		private void ResetPages()
		{
			// With fewer than two pages the index and layout are left as they are.
			if(_panelPages.Count < 2)
				return;

			_pageIndex = 0;
			if(_movePanels)
			{
				for(int i = 1; i < _panelPages.Count; i++)
					_panelPages[i].Location = new Point(_left, 259);
				_panelPages[0].Location = new Point(_left, 20);
			}
			else
			{
				for(int i = 1; i < _panelPages.Count; i++)
					_panelPages[i].SendToBack();
			}
		}
		/// <summary>
		/// Re-enabling also resets the layout and the page index to page 0.
		/// </summary>
		public void EnablePages(bool enable)
		{
			for(int i = 0; i < _panelPages.Count; i++)
				_panelPages[i].Enabled = enable;

			if(enable)
				ResetPages();
		}

		private void Panel_MouseMove(object o, MouseEventArgs e)
		{
			if(Delay.Btn == 0)
				return;	// may be popup mouse moving
			Delay.Btn = 0;
		}
		#endregion
	}
}
