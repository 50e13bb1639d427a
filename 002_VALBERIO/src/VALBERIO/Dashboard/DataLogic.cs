using System;
using System.Collections.Generic;
using System.IO;
using VALBERIO.DashUI;
using VALBERIO.Database2;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// The data-file chooser of an app: lists the app's data files of the data folder, lets the
    /// user append to or clear one, delete one or name a new one, then opens the app on it
    /// through Dashboard.DocLoaded.
    /// </summary>
    public class DataLogic : AppControlAbs
    {
        private const string DATA_EXT = ".db";

        private FileSelectState mState;
        private string mFile;

        public DataLogic(AppInfo info) : base(info, false) { }

        /// <summary>
        /// The app's default data-file name, "AppName.AppName.db"; a named data file of the app is
        /// "name.AppName.db", the form the sync takes (PredefinedFriendlyName.AssociatedApp.Extension).
        /// </summary>
        public static string make(string appName)
        {
            return appName + FileEnd(appName);
        }

        /// <summary>
        /// The end of every data-file name of the app: ".AppName.db".
        /// </summary>
        private static string FileEnd(string appName)
        {
            return "." + appName + DATA_EXT;
        }

        private IDataFileSelect View()
        {
            return App as IDataFileSelect;
        }

        /// <summary>
        /// The app's data files in the data folder, by name.
        /// </summary>
        public List<string> GetFiles()
        {
            List<string> files = new List<string>();
            string path = Dashboard.GetDataPath();
            if (Directory.Exists(path))
            {
                string ext = FileEnd(AppInfo.AppName);
                // The pattern can also match on short 8.3 names, so each full name is checked
                // again against the ending below.
                foreach (string f in Directory.GetFiles(path, "*" + ext))
                {
                    string name = Path.GetFileName(f);
                    if (name.EndsWith(ext))
                        files.Add(name);
                }
            }
            // Sorting ignores case, so the list order does not depend on how the file system
            // returns names.
            files.Sort(StringComparer.OrdinalIgnoreCase);
            return files;
        }

        public override bool OnStart()
        {
            IDataFileSelect v = View();
            v.Init(AppInfo.FriendlyName, AppInfo.RGBMain, AppInfo.RGBSelect);
            v.CreateListBox(GetFiles(), AppInfo.RGBSelect);
            v.VALBERIOBtn1Up = delegate { Button(1); };
            v.VALBERIOBtn2Up = delegate { Button(2); };
            v.VALBERIOBtn3Up = delegate { Button(3); };
            // With no data files there is nothing to select, so the user starts by naming a new
            // one.
            SetState(v.GetItems().Count > 0 ? FileSelectState.SelectName : FileSelectState.EnterName);
            Scanner.Start(Scanned);
            return true;
        }

        private void Scanned(string barcode)
        {
            // Scans are taken only while a name is being entered. They fill the name box and are
            // refused in every other state.
            if (mState == FileSelectState.EnterName)
            {
                View().SetBarcode(barcode);
                Scanner.GoodScanAction();
            }
            else
                Scanner.BadScanAction();
            // Reset after every scan, whether it was taken or refused.
            Scanner.ResetScanned();
        }

        private void SetState(FileSelectState state)
        {
            mState = state;
            // mFile is null until a file is chosen or named, and the prompts then show empty text.
            string file = mFile ?? string.Empty;
            switch (state)
            {
                case FileSelectState.SelectName:
                    View().SetState(state, "Select a data file", "New", "Delete", "Open");
                    break;
                case FileSelectState.AppendOrClear:
                    View().SetState(state, file + ": append or clear?", "Back", "Clear", "Append");
                    break;
                case FileSelectState.EnterName:
                    View().SetState(state, "Enter a new file name", "Back", string.Empty, "OK");
                    break;
                case FileSelectState.ConfirmClear:
                    View().SetState(state, "Clear all records of " + file + "?", "No", string.Empty, "Yes");
                    break;
                case FileSelectState.ConfirmDelete:
                    View().SetState(state, "Delete " + file + "?", "No", string.Empty, "Yes");
                    break;
                case FileSelectState.FailedOpen:
                    View().SetState(state, file + " could not be opened", "Back", string.Empty, string.Empty);
                    break;
            }
        }

        private string SelectedFile()
        {
            int i = View().GetSelectedIndex();
            System.Collections.ArrayList items = View().GetItems();
            // Null when nothing is selected or the index is outside the list.
            return (i >= 0 && i < items.Count) ? (string)items[i] : null;
        }

        /// <summary>
        /// The buttons of each state (1 left, 2 middle, 3 right).
        /// </summary>
        private void Button(int num)
        {
            switch (mState)
            {
                case FileSelectState.SelectName:
                    // New needs no selection. Delete and Open set mFile to the selection, and
                    // without one the press is ignored and mFile becomes null.
                    if (num == 1)
                        SetState(FileSelectState.EnterName);
                    else if ((mFile = SelectedFile()) != null)
                        SetState(num == 2 ? FileSelectState.ConfirmDelete : FileSelectState.AppendOrClear);
                    break;
                case FileSelectState.AppendOrClear:
                    if (num == 1) SetState(FileSelectState.SelectName);
                    else if (num == 2) SetState(FileSelectState.ConfirmClear);
                    else Open(mFile, true);
                    break;
                case FileSelectState.ConfirmClear:
                    if (num == 1) SetState(FileSelectState.AppendOrClear);
                    else if (num == 3) Open(mFile, false);
                    break;
                case FileSelectState.ConfirmDelete:
                    if (num == 1)
                        SetState(FileSelectState.SelectName);
                    else if (num == 3)
                    {
                        // After the delete the list is reloaded. If it is now empty, the chooser
                        // goes back to naming a new file.
                        IOHelp.FileDelete(Path.Combine(Dashboard.GetDataPath(), mFile));
                        View().SetFiles(GetFiles());
                        SetState(View().GetItems().Count > 0 ? FileSelectState.SelectName : FileSelectState.EnterName);
                    }
                    break;
                case FileSelectState.EnterName:
                    if (num == 1)
                    {
                        // Back with no files has no list to return to, so it leaves the app.
                        if (View().GetItems().Count > 0)
                            SetState(FileSelectState.SelectName);
                        else
                            Dashboard.ExitApp();
                    }
                    else if (num == 3)
                        NewFile((View().EnteredText ?? string.Empty).Trim());
                    break;
                case FileSelectState.FailedOpen:
                    if (num == 1)
                    {
                        // The list is reloaded before going back, and it falls to naming a new
                        // file when none are left.
                        View().SetFiles(GetFiles());
                        SetState(View().GetItems().Count > 0 ? FileSelectState.SelectName : FileSelectState.EnterName);
                    }
                    break;
            }
        }

        private void NewFile(string name)
        {
            // An empty or illegal name shows the message and keeps the user in EnterName.
            if (name.Length == 0 || DbSafe.GetIllegalFileChar(name) != 0)
            {
                Dashboard.ShowMessage("Enter a file name without \\ / : * ? \" < > |");
                return;
            }
            // For example, "Shelf" in the app "Inventory" becomes "Shelf.Inventory.db".
            mFile = name + FileEnd(AppInfo.AppName);
            // An existing file is not overwritten at once. The user chooses to append to or clear
            // it first.
            if (File.Exists(Path.Combine(Dashboard.GetDataPath(), mFile)))
                SetState(FileSelectState.AppendOrClear);
            else
                Open(mFile, false);
        }

        private void Open(string file, bool append)
        {
            // On a failed open mFile is kept, so the failure message names the file.
            if (!Dashboard.DocLoaded(Path.Combine(Dashboard.GetDataPath(), file), append))
                SetState(FileSelectState.FailedOpen);
        }

        public override void OnKeyPressPreview(char c)
        {
            // Enter presses the right-hand button, and Esc leaves the app.
            if (c == '\r')
                View().PressBtn(3);
            else if (c == (char)27)
                Dashboard.ExitApp();
        }

        public override void OnKeyUpPreview(int k) { }

        public override void DBOpen(string dataSource, AppInfo app, bool append) { }

        protected override IAppView GetNewViewInstance()
        {
            return CntlHelp.CreateView(typeof(IDataFileSelect)) as IAppView;
        }

        protected override void OnViewCreated() { }
    }
}
