using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	/// <summary>
	/// The main menu: the logo, the app tiles two a row, a page at a time, and the Settings button.
	/// Up and down arrows show when there are more pages.
	/// </summary>
	public class CntrlDashboard2 : AppViewBase, IDashView
	{
		private readonly PictureBox logo = new PictureBox();
		private readonly Button settings = new Button();
		private readonly Button pageUp = new Button();
		private readonly Button pageDown = new Button();
		private List<IAppTile> tiles = new List<IAppTile>();
		private int perPage = 6;
		private int page;

		public CntrlDashboard2()
		{
			this.Size = new Size(240, 305);
			this.logo.Bounds = new Rectangle(0, 0, 240, 40);
			this.logo.SizeMode = PictureBoxSizeMode.CenterImage;
			this.settings.Bounds = new Rectangle(4, 272, 150, 30);
			this.settings.ImageAlign = ContentAlignment.MiddleLeft;
			this.settings.Click += delegate { if (this.SettingsBtnPressed != null) this.SettingsBtnPressed(); };
			this.pageUp.Bounds = new Rectangle(160, 272, 36, 30);
			this.pageUp.Text = "\u25B2";
			this.pageUp.Click += delegate { this.ShowPage(this.page - 1); };
			this.pageDown.Bounds = new Rectangle(200, 272, 36, 30);
			this.pageDown.Text = "\u25BC";
			this.pageDown.Click += delegate { this.ShowPage(this.page + 1); };
			this.Controls.Add(this.logo);
			this.Controls.Add(this.settings);
			this.Controls.Add(this.pageUp);
			this.Controls.Add(this.pageDown);
		}

		public Action SettingsBtnPressed { get; set; }

		public string SettingsName
		{
			get { return this.settings.Text; }
			set { this.settings.Text = value; }
		}

		public void SetSettingsImage(object img)
		{
			this.settings.Image = img as Image;
		}

		public void SetupDashboardUI(List<IAppTile> btns, int maxAppsPerPage, string settingsImagePath,
			string logoImagePath, Color backColor)
		{
			this.BackColor = backColor;
			this.settings.ForeColor = this.pageUp.ForeColor = this.pageDown.ForeColor = GHelper.GetFontColor(backColor);
			if (File.Exists(settingsImagePath))
				this.SetSettingsImage(new Bitmap(settingsImagePath));
			if (File.Exists(logoImagePath))
				this.logo.Image = new Bitmap(logoImagePath);
			this.tiles = btns;
			this.perPage = Math.Max(1, maxAppsPerPage);
			for (int i = 0; i < btns.Count; i++)
			{
				// two a row under the logo
				int slot = i % this.perPage;
				btns[i].Location = new Point(14 + (slot % 2) * 112, 44 + (slot / 2) * 76);
				this.Controls.Add((Control)btns[i]);
			}
			this.ShowPage(0);
		}

		/// <summary>
		/// The number of pages of tiles.
		/// </summary>
		public override int PageCount()
		{
			return Math.Max(1, (this.tiles.Count + this.perPage - 1) / this.perPage);
		}

		private void ShowPage(int p)
		{
			this.page = Math.Max(0, Math.Min(p, this.PageCount() - 1));
			for (int i = 0; i < this.tiles.Count; i++)
				this.tiles[i].Visible = i / this.perPage == this.page;
			this.pageUp.Visible = this.page > 0;
			this.pageDown.Visible = this.page < this.PageCount() - 1;
		}
	}
}
