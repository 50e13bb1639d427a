using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	/// <summary>
	/// An app's tile on the main menu: its main colour with a band of the second one, the config's
	/// mark and design, and the friendly name. A release on the tile raises AppClicked with the app's
	/// index.
	/// </summary>
	public class CntrlAppButton : Control, IAppTile, IControl, IBase
	{
		private Color rgbMain;
		private Color rgbSecond;
		private int appIndex;

		/// <summary>
		/// Paints the config's mark for the app on the tile; set by the menu.
		/// </summary>
		public Action<Graphics, Size> PaintBackground { get; set; }

		public event Action<int> AppClicked;

		public bool IsFocused
		{
			get { return this.Focused; }
		}

		public void Init(string friendlyName, Color rgbSecond, Color rgbMain, string appName, int appIndex)
		{
			this.Text = friendlyName;
			this.rgbSecond = rgbSecond;
			this.rgbMain = rgbMain;
			this.appIndex = appIndex;
			this.BackColor = rgbMain;
			this.Size = new Size(100, 60);
		}

		protected virtual Color GetFontColor()
		{
			return GHelper.GetFontColor(this.rgbMain);
		}

		/// <summary>
		/// A tile's own drawing over its background; a plain tile has none.
		/// </summary>
		protected virtual void PaintDesign(Graphics g)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Brush second = new SolidBrush(this.rgbSecond))
				e.Graphics.FillRectangle(second, 0, this.Height - 6, this.Width, 6);
			if (this.PaintBackground != null)
				this.PaintBackground(e.Graphics, this.Size);
			this.PaintDesign(e.Graphics);
			using (Brush text = new SolidBrush(this.GetFontColor()))
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				e.Graphics.DrawString(this.Text, CEDraw.GetFont(10, FontStyle.Bold), text,
					new RectangleF(0, 0, this.Width, this.Height), format);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Action<int> clicked = this.AppClicked;
			if (clicked != null && this.ClientRectangle.Contains(e.Location))
				clicked(this.appIndex);
		}
	}
}
