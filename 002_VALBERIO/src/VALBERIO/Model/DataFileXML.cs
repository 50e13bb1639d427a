using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace VALBERIO.Model
{
    /// <summary>
    /// The data-file list beside the exe: the row count recorded for each data file.
    /// </summary>
    public class DataFileXML
    {
        public const string FileName = "DataFiles.xml";

        public class DataFile
        {
            [XmlAttribute] public string Name;
            [XmlAttribute] public int Rows;
        }

        public List<DataFile> Files = new List<DataFile>();
        private string path;

        public static DataFileXML LoadFromPath(string exePath)
        {
            string file = Path.Combine(exePath, FileName);
            DataFileXML data = null;
            try
            {
                if (File.Exists(file))
                    using (FileStream fs = File.OpenRead(file))
                        data = SerializeHelp.Deserialize<DataFileXML>(fs);
            }
            catch (Exception) { }
            if (data == null)
                data = new DataFileXML();
            data.path = file;
            return data;
        }

        public void SetRowCount(string fullFileName, int rows)
        {
            DataFile entry = Files.Find(f => string.Equals(f.Name, fullFileName, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                entry = new DataFile();
                entry.Name = fullFileName;
                Files.Add(entry);
            }
            entry.Rows = rows;
        }

        public void Save()
        {
            File.WriteAllBytes(path, SerializeHelp.Serialize(this));
        }
    }
}
