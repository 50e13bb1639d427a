/*
 * Contract for a button that raises pressed and released events, can be driven from code through
 * down and up calls, and can display a count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	public interface IAMLButton : IControl
	{
		bool CountMode { get; set; }

		event EventHandler Pressed;

		event EventHandler Released;

		void BtnDown();

		void BtnUp();

        void DrawCount();

		void SetBtnColors(Color backColor, Color foreColor, Color selectColor);

		void SetCountData(int total);

		void SetCountData(string total);

		void SetCountData(string current, int total);

	}
}
