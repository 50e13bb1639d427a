/*
 * Contract for the dashboard screen: it lays out the given tiles in pages of a maximum size, with
 * settings and logo images and a background colour, and exposes a settings button action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IDashView : IAppView
    {
        Action SettingsBtnPressed { get; set; }

        string SettingsName { get; set; }

        void SetSettingsImage(object img);

        void SetupDashboardUI(List<IAppTile> btns, int maxAppsPerPage, string settingsImagePath,
            string logoImagePath, Color backColor);
    }
}
