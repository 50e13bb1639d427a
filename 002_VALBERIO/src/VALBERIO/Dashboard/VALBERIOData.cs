using System;
using System.IO;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Backup and restore of the data folder on the storage card. The card is the folder named by
    /// the setting VALBERIO_SDCARD (environment variable), else the device's "\Storage Card"; it is
    /// mounted when that folder exists. The backup is a copy of the data folder, under its own name,
    /// at the card's root.
    /// </summary>
    public static class VALBERIOData
    {
        public static string SdCardPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("VALBERIO_SDCARD");
                return string.IsNullOrEmpty(path) ? @"\Storage Card" : path;
            }
        }

        public static bool SdMounted
        {
            get { return Directory.Exists(SdCardPath); }
        }

        private static string BackupPath
        {
            get
            {
                string dataPath = Dashboard.GetDataPath().TrimEnd(Path.DirectorySeparatorChar, '\\');
                return Path.Combine(SdCardPath, Path.GetFileName(dataPath));
            }
        }

        /// <summary>
        /// SD backup: the data folder is copied to the card, over an older backup.
        /// </summary>
        public static void CopyToSDCard()
        {
            Copy(Dashboard.GetDataPath(), BackupPath);
        }

        /// <summary>
        /// SD restore: the backup on the card is copied back into the data folder.
        /// </summary>
        public static void CopyVALBERIODataFolder()
        {
            Copy(BackupPath, Dashboard.GetDataPath());
        }

        public static void ShowSdErrMsg()
        {
            ShowMessage("Warning" + Lang.Get("SdNotMounted"));
        }

        private static void Copy(string from, string to)
        {
            try
            {
                CopyFolder(new DirectoryInfo(from), to);
            }
            catch (Exception ex)
            {
                ShowMessage("Warning" + ex.Message);
            }
        }

        /// <summary>
        /// The admin tools run on a background thread: the message box opens on the main window's.
        /// </summary>
        private static void ShowMessage(string message)
        {
            IMainView main = Dashboard._mainView;
            if (main != null && main.InvokeRequired)
            {
                main.BeginInvoke(new Action(delegate() { Dashboard.ShowMessage(message); }));
                return;
            }
            Dashboard.ShowMessage(message);
        }

        private static void CopyFolder(DirectoryInfo from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (FileInfo file in from.GetFiles())
            {
                file.CopyTo(Path.Combine(to, file.Name), true);
            }
            foreach (DirectoryInfo dir in from.GetDirectories())
            {
                CopyFolder(dir, Path.Combine(to, dir.Name));
            }
        }
    }
}
