/*
 * Represents a network data file whose name has three dot-separated parts: friendly name,
 * associated app, then a fixed extension. The FileName setter splits such a name into the
 * predefined friendly name and associated app. Names in any other shape are ignored, which leaves
 * FileName unset and Valid false. As a server task it writes only its file name to outgoing XML
 * and takes nothing from incoming values.
 */
using System;
using System.IO;
using System.Xml;
using VALBERIO.Xml;

namespace VALBERIO.Dashboard
{
    public class DCDataFileDevice : Network.ServerTaskAbs
    {
        protected const string FILE_NAME = "FileName";
        private string fileName;
        private string fullPathAndFilename;
        private bool hasPredefinedFileName;
        private string assocApp;
        private string friendlyName = string.Empty;
        private string predefFriendly = string.Empty;

        protected DCDataFileDevice(XmlNode node, string pcStoragePath) : base(node)
        {
            // This is plain string concatenation, so pcStoragePath needs its trailing directory
            // separator for the result to be a path.
            fullPathAndFilename = pcStoragePath + FileName;
        }

        public DCDataFileDevice(string fullPathAndFileName)
            : base(null)
        {
            this.fullPathAndFilename = fullPathAndFileName;
            // Only the last path segment goes through the FileName setter, so dots in folder names
            // do not affect the split.
            this.FileName = Path.GetFileName(fullPathAndFileName);
        }

        public string FileName
        {
            get { return fileName; }
            protected set
            {
                if (string.IsNullOrEmpty(value)) return;
                var split = value.Split('.');

                // Make sure it is: PredefinedFriendlyName . AssociatedApp . Extension
                if (split.Length == 3 && split[2] == AHelp.XML_NET_FILENAME) // len 3 the hallmark
                {
                    predefFriendly = split[0];
                    assocApp = split[1];
                    fileName = value;
                }
            }
        }

        public string FriendlyName
        {
            get { return string.IsNullOrEmpty(friendlyName) ? predefFriendly : friendlyName; }
            set 
            {
                var split = value.Split('.');

                // This app data device should use the predefined name
                if (split.Length == 2 && split[0] == AHelp.XML_NET_FRIENDLY_NAME_TOKEN)
                {
                    friendlyName = value.Replace(AHelp.XML_NET_FRIENDLY_NAME_TOKEN, predefFriendly);
                    return;
                }

                // Any other non-empty value sets the predefined-name mark. An empty value clears
                // it and makes the getter fall back to the predefined friendly name.
                hasPredefinedFileName = !string.IsNullOrEmpty(value);
                friendlyName = value; 
            }
        }

        public string FullPathAndFileName
        {
            get { return fullPathAndFilename; }
        }

        public string DefaultFriendlyName
        {
            get{ return predefFriendly; }
        }

        public bool HasPredefinedFileName
        {
            get { return hasPredefinedFileName; }
        }

        public string AssociatedApp
        {
            get{ return assocApp; }
        }

        public bool Valid()
        {
            return !string.IsNullOrEmpty(FileName);
        }

        protected override void SetIncomingTaskValue(string name, string val)
        {
            // No Implementation
        }

        protected override Network.SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node)
        {
            // Writes FileName under a FileName element and reports this task as a network data
            // file task.
            XmlDocHelp.AddNewNode(doc, FILE_NAME, node, FileName);
            return Network.SvrTaskType.NetDataFile;
        }
    }
}
