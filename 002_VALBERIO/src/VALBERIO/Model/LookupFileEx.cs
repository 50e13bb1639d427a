using System;
using System.IO;
using System.Xml;

namespace VALBERIO.Model
{
    /// <summary>
    /// The kind of source a lookup file was made from.
    /// </summary>
    public enum LookupType : byte
    {
        Unknown = 0,
        Excel = 1
    }

    /// <summary>
    /// Lookup options of a searched file.
    /// </summary>
    [Flags]
    public enum LookupFlags : byte
    {
        None = 0
    }

    /// <summary>
    /// A lookup file of an app: the source file it was made from (OrigFileName, Delimiter, Type)
    /// and the SQLite file beside the exe that is searched (RealFileName). The table holds the
    /// rows of the source and is named after it.
    /// </summary>
    public class LookupFileEx : IDbSearchFile
    {
        private string m_origFileName = string.Empty;
        private string m_realFileName = string.Empty;
        private string m_delimiter = string.Empty;
        private LookupType m_type;
        private LookupFlags m_flags;

        public string OrigFileName
        {
            get { return m_origFileName; }
            set { m_origFileName = value; }
        }

        public string RealFileName
        {
            get { return m_realFileName; }
            set { m_realFileName = value; }
        }

        public string Delimiter
        {
            get { return m_delimiter; }
            set { m_delimiter = value; }
        }

        public LookupType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public LookupFlags Flags
        {
            get { return m_flags; }
        }

        /// <summary>
        /// Reads the lookup node of the suite file: one child element per property; unknown
        /// children are ignored.
        /// </summary>
        public void Init(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "OrigFileName":
                        OrigFileName = child.InnerText.Trim();
                        break;
                    case "RealFileName":
                        RealFileName = child.InnerText.Trim();
                        break;
                    case "Delimiter":
                        // Not trimmed: a tab or a space can be the delimiter.
                        Delimiter = child.InnerText;
                        break;
                    case "Type":
                        Type = (LookupType)AppInfo.StrToByteElseZero(child.InnerText.Trim());
                        break;
                }
            }
        }

        public string GetTableName()
        {
            return Path.GetFileNameWithoutExtension(OrigFileName);
        }
    }
}
