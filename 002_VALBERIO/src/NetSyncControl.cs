/*
 * App control for syncing files with a server. The constructor reads the server address and port
 * from the suite info returned by Dashboard.LoadDCXML and creates one ServerFileSyncHandler for
 * the control's lifetime. The view's button, running-state, load and report callbacks are wired
 * when the view is created, and the handler is disposed on cleanup.
 */
using System.Collections.Generic;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Properties;
using VALBERIO.Common;
using System.Windows.Forms;
using VALBERIO.DashUI;
using VALBERIO.Model;

sealed partial class NetSyncControl : AppControlAbs
{
    private enum DCType
    {
        DCUp, DCDown,
    }

    private DCType dcType;
    ServerFileSyncHandler agent;

    private List<DCDataFileDevice> dcDataFileDevice;
    private List<LookupFileEx> lookupFilesEx;

    public NetSyncControl(AppInfo appInfo)
        : base(appInfo, true)
    {
        SuiteInfo suiteInfo = Dashboard.LoadDCXML().SuiteInfo;
        agent = new ServerFileSyncHandler(suiteInfo.ServerIP, suiteInfo.ServerPort);
    }

    public override void DBOpen(string dataSource, AppInfo app, bool append)
    {
    }

    protected override IAppView GetNewViewInstance()
    {
        return CntlHelp.CreateView(typeof(INetSyncView)) as INetSyncView;
    }

    protected override void OnViewCreated()
    {
        View().Btn2Click = View_Btn2Click;
        View().Btn3Click = View_Btn3Click;
        View().IsRunning = View_IsRunning;
        View().Load = View_Load;
        View().Report = View_Report;
    }

    protected override void OnCleanup()
    {
        // If disposing the handler throws, the exception is swallowed and the field cleared, so
        // cleanup never fails because of the handler.
        try
        {
            if (agent != null)
                agent.Dispose();
        }
        catch
        {
            agent = null;
        }
    }
}
