using VALBERIO.Common;
using VALBERIO.Common.Drawing;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Properties;
using VALBERIO.Drawing;
using VALBERIO.DashUI;
using VALBERIO.DashUI.ViewModel;
using VALBERIO.Model;

sealed partial class SettingsControl : AppControlAbs
{
    public SettingsControl() : base(null, false) { }

    protected override IAppView GetNewViewInstance()
    {
        IAppView v = CntlHelp.CreateView(typeof(IDashView)) as IAppView;
        return v;
    }

    protected override void OnViewCreated()
    {
        this.View().SettingsName = Lang.Get(LocalizedText.Get(-650017467));

        this.View().SettingsBtnPressed = () => {
        };

        GenTiles();
    }

    public override void DBOpen(string path, AppInfo params_p, bool recordAccess)
    {
    }
}
