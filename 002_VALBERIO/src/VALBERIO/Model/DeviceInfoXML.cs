using System;
using System.IO;

namespace VALBERIO.Model
{
    /// <summary>
    /// The device-info file beside the exe: serial number, dashboard version and language. It is
    /// written only when a value changed or the file did not exist.
    /// </summary>
    public class DeviceInfoXML
    {
        public const string FileName = "DeviceInfo.xml";

        private string serialNum;
        private string dcVersion;
        private string lang;
        private string path;
        private bool modified;

        public string SerialNum
        {
            get { return serialNum; }
            set { if (serialNum != value) { serialNum = value; modified = true; } }
        }

        public string DCVersion
        {
            get { return dcVersion; }
            set { if (dcVersion != value) { dcVersion = value; modified = true; } }
        }

        public string Lang
        {
            get { return lang; }
            set { if (lang != value) { lang = value; modified = true; } }
        }

        /// <summary>
        /// A new, empty device info when the folder holds none or it cannot be read.
        /// </summary>
        public static DeviceInfoXML LoadFromPath(string exePath)
        {
            string file = Path.Combine(exePath, FileName);
            DeviceInfoXML info = null;
            try
            {
                if (File.Exists(file))
                    using (FileStream fs = File.OpenRead(file))
                        info = SerializeHelp.Deserialize<DeviceInfoXML>(fs);
            }
            catch (Exception) { }
            if (info == null)
            {
                info = new DeviceInfoXML();
                info.modified = true;
            }
            else
                info.modified = false;
            info.path = file;
            return info;
        }

        public void SaveIfModified()
        {
            if (!modified)
                return;
            File.WriteAllBytes(path, SerializeHelp.Serialize(this));
            modified = false;
        }

        /// <summary>
        /// The device-info file's name: a file that sync neither uploads nor deletes.
        /// </summary>
        public static string GetFilenameForNonSaveDeletePurpose()
        {
            return FileName;
        }
    }
}
