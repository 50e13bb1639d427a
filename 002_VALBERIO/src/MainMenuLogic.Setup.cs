/*
 * Builds the dashboard view for the main menu and wires its Settings button. Pressing it swaps in
 * a SettingsApp control and goes back to the previous control only if that setup fails.
 */
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Properties;
using VALBERIO.DashUI;
using VALBERIO.Model;

/// <summary>
/// The setting-up half of MainMenuLogic: the view it creates and the Settings button's handler.
/// </summary>
sealed partial class MainMenuLogic : AppControlAbs
{
    public MainMenuLogic() : base(null, false) { }

    protected override IAppView GetNewViewInstance()
    {
        return CntlHelp.CreateView(typeof(IDashView)) as IAppView;
    }

    protected override void OnViewCreated()
    {
        this.View().SettingsName = Lang.Get(LocalizedText.Get(-650017467));

        this.View().SettingsBtnPressed = () => {
            // The old control is kept so it can be disposed once SettingsApp is set up, or made
            // active again if SetupAppBasic returns false.
            AppControlAbs old = Dashboard.GetActiveAppControl();
            Dashboard.SetActiveAppControl(new SettingsApp());
            if (Dashboard.SetupAppBasic())
                old.Dispose();
            else
                Dashboard.SetActiveAppControl(old);
        };

        GenTiles();
    }

    public override void DBOpen(string dataSource, AppInfo app, bool append)
    {
    }
}
