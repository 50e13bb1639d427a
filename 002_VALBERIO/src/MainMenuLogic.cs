using System;
using System.Collections.Generic;
using System.Drawing;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Model;

/// <summary>
/// The main menu: a tile for each app, in the order Dashboard.AppClicked indexes them, and the
/// Settings button.
/// </summary>
sealed partial class MainMenuLogic
{
    const int MaxAppsPerPage = 6;

    IDashView View()
    {
        return App as IDashView;
    }

    void GenTiles()
    {
        DashboardConfig config = Dashboard.dashboard_config;
        List<AppInfo> apps = config.GetAppInfo();
        // When the config lists no apps, the apps are read from the exe folder. A load message is
        // shown, but whatever list came back is still used.
        if (apps == null || apps.Count == 0)
        {
            string msg;
            apps = Dashboard.LoadFromPathSorted(Dashboard.GetExePath(), out msg).Apps;
            if (msg != null)
                Dashboard.ShowMessage(msg);
        }
        List<IAppTile> tiles = new List<IAppTile>();
        for (int i = 0; i < apps.Count; i++)
        {
            AppInfo info = apps[i];
            IAppTile tile;
            // The sync app gets the uplink tile, which shows whether this device holds the uplink
            // licence.
            if (info.Driver == typeof(NetSyncControl).Name)
            {
                IDCUplinkTile uplink = CntlHelp.CreateView(typeof(IDCUplinkTile)) as IDCUplinkTile;
                uplink.Licensed = ServerFileSyncHandler.IsDcUplinkLicensed();
                tile = uplink;
            }
            else
                tile = CntlHelp.CreateView(typeof(IAppTile)) as IAppTile;
            // i is the tile's position in apps, and it is the index the click handlers receive.
            tile.Init(info.FriendlyName, info.RGBSecond, info.RGBMain, info.AppName, i);
            // A QuickBooks app's tile is painted by the QuickBooks app config.
            DashboardConfig tileConfig = info.Driver == typeof(VALBERIO.QuickBooks.QBControl).FullName ? new VALBERIO.QuickBooks.QBAppConfig() : config;
            ((CntrlAppButton)tile).PaintBackground = (g, size) => tileConfig.PaintAppTileBackground(g, size, info);
            if (Dashboard.IsJourneys())
                tile.AppClicked += Dashboard.AppClickedJourneys;
            else
                tile.AppClicked += Dashboard.AppClicked;
            tiles.Add(tile);
        }
        // The exe path is joined to the file names with no separator, so it has to end with one.
        string exePath = Dashboard.GetExePath();
        View().SetupDashboardUI(tiles, MaxAppsPerPage, exePath + "Settings.png", exePath + "Logo.png", Color.Black);
    }

    public override bool OnStart()
    {
        return true;
    }

    public override void OnKeyUpPreview(int k)
    {
    }

    public override void OnKeyPressPreview(char c)
    {
    }
}
