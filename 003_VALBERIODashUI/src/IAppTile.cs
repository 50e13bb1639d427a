/*
 * Contract for a dashboard tile set up with names, two colours and an app index, raising
 * AppClicked with an int.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;
using System.Drawing.Drawing2D;

namespace VALBERIO.DashUI
{
	public interface IAppTile : IControl
    {

		event Action<int> AppClicked;

		void Init(string friendlyName, Color rgbSecond, Color rgbMain, string appName, int appIndex);

	}

}
