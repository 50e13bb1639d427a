using System;
using System.Collections.Generic;
using System.IO;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Model;

/// <summary>
/// The sync screen's handlers: the list of the data files to send and the lookups to fetch, and
/// the session with the sync server, which runs only on a licensed device.
/// </summary>
sealed partial class NetSyncControl
{
    private bool licensed;

    private INetSyncView View()
    {
        return App as INetSyncView;
    }

    public override bool OnStart()
    {
        INetSyncView v = View();
        v.Init(AppInfo.RGBSelect);
        licensed = ServerFileSyncHandler.IsDcUplinkLicensed();
        if (!licensed)
            v.SetLicMessage(Lang.Get("NoUplinkLicense"));
        v.SetVALBERIOBtnNames(string.Empty, Lang.Get("Send"), Lang.Get("Exit"));
        v.Btn2Text = Lang.Get("Send");
        v.SetPanel((int)dcType);
        agent.OnStatus = msg => OnView(() => View().AddReport(msg));
        agent.OnStep = msg => OnView(() => View().AppendReport(msg));
        agent.OnProgress = percent => OnView(() => View().ReportProgress(percent));
        agent.Finished = () => OnView(SessionFinished);
        v.LoadTasks(true);
        return true;
    }

    public override void OnKeyPressPreview(char c)
    {
    }

    public override void OnKeyUpPreview(int k)
    {
    }

    /// <summary>
    /// Send starts a session with the checked items; while one runs, the same button stops it.
    /// </summary>
    void View_Btn2Click()
    {
        if (agent.IsRunning)
        {
            agent.Stop();
            return;
        }
        if (!licensed)
        {
            View().SetLicMessage(Lang.Get("NoUplinkLicense"));
            return;
        }
        List<object> tasks = new List<object>();
        foreach (ICFListItem item in View().GetItems())
        {
            if (item.Checked)
                tasks.Add(item.Tag);
        }
        if (tasks.Count == 0)
        {
            View().AddReport(Lang.Get("NoFileSelected"));
            return;
        }
        View().Btn2Text = Lang.Get("Stop");
        agent.Start(tasks);
    }

    void View_Btn3Click()
    {
        if (agent.IsRunning)
            agent.Stop();
        Dashboard.ExitApp();
    }

    bool View_IsRunning()
    {
        return agent.IsRunning;
    }

    /// <summary>
    /// Fills the view's list: the data files of the data folder (when dataFiles) and the suite's
    /// lookup files (when lookups); reload reads both again. True when anything is listed.
    /// </summary>
    bool View_Load(bool dataFiles, bool lookups, bool reload)
    {
        if (reload || dcDataFileDevice == null)
        {
            dcDataFileDevice = new List<DCDataFileDevice>();
            string dataPath = Dashboard.GetDataPath();
            if (Directory.Exists(dataPath))
            {
                foreach (string file in Directory.GetFiles(dataPath))
                {
                    DCDataFileDevice dataFile = new DCDataFileDevice(file);
                    if (dataFile.Valid())
                        dcDataFileDevice.Add(dataFile);
                }
            }
        }
        if (reload || lookupFilesEx == null)
        {
            lookupFilesEx = new List<LookupFileEx>();
            List<string> names = new List<string>();
            foreach (AppInfo app in Dashboard.LoadDCXML().Apps)
            {
                foreach (LookupFileEx lookup in app.LookupFiles)
                {
                    if (string.IsNullOrEmpty(lookup.RealFileName) || names.Contains(lookup.RealFileName))
                        continue;
                    names.Add(lookup.RealFileName);
                    lookupFilesEx.Add(lookup);
                }
            }
        }
        View().ClearReportItems();
        bool found = false;
        if (dataFiles)
        {
            foreach (DCDataFileDevice dataFile in dcDataFileDevice)
            {
                View().AddFileToListBox(dataFile.FriendlyName + " (" + dataFile.AssociatedApp + ")", dataFile);
                found = true;
            }
        }
        if (lookups)
        {
            foreach (LookupFileEx lookup in lookupFilesEx)
            {
                View().AddFileToListBox(Path.GetFileName(lookup.RealFileName), lookup);
                found = true;
            }
        }
        return found;
    }

    /// <summary>
    /// A report line the user picked: shown whole.
    /// </summary>
    void View_Report(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
            Dashboard.ShowMessage(msg);
    }

    private void SessionFinished()
    {
        View().Btn2Text = Lang.Get("Send");
        View().ReportProgress(0);
        View().LoadTasks(true);
    }

    // The session reports from its own thread; the view is changed on its UI thread.
    private void OnView(Action a)
    {
        System.Windows.Forms.Control v = View() as System.Windows.Forms.Control;
        if (v == null || v.IsDisposed || !v.IsHandleCreated)
            return;
        if (v.InvokeRequired)
            v.BeginInvoke(a);
        else
            a();
    }
}
