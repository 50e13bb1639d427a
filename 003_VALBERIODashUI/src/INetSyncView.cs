/*
 * Contract for a network sync screen with a list of files and their tasks, a report area, a
 * progress value and soft buttons. The caller supplies the Load, IsRunning and Report delegates
 * and the button click actions. The view exposes its listed items and reloads tasks on request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface INetSyncView : IAppView
    {
        Action Btn2Click { get; set; }
        string Btn2Text { get; set; }

        Action Btn3Click { get; set; }

        Func<bool> IsRunning { get; set; }

        Func<bool, bool, bool, bool> Load { get; set; }

        Action<string> Report { get; set; }

        void AddFileToListBox(string name, object task);
        void AddReport(string msg);
        void AddReport(string msg, object obj);
        void AppendReport(string message);
        void ClearReportItems();

        List<ICFListItem> GetItems();

        void Init(System.Drawing.Color select);

        bool LoadTasks(bool reload);

        void ReportProgress(int percent);

        void SetVALBERIOBtnNames(string n1, string n2, string n3);

        void SetLicMessage(string s);

        void SetPanel(int type);
    }


}
