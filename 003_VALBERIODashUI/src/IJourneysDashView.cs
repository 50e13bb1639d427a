/*
 * Dashboard contract with the same members as IDashView: it lays out app tiles in pages with
 * settings and logo images, and exposes a settings button action.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IJourneysDashView : IAppView
    {
        Action SettingsBtnPressed { get; set; }

        string SettingsName { get; set; }

        void SetSettingsImage(object img);

        void SetupDashboardUI(List<IAppTile> btns, int maxAppsPerPage, string settingsImagePath,
            string logoImagePath, Color backColor);
    }
}
