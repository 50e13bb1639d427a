using System.Xml;

namespace VALBERIO.Xml
{
    /// <summary>
    /// Names of the network sync: the extension of a data file the device sends (a data file is
    /// named FriendlyName.AppName.Extension) and the token that stands for the predefined friendly
    /// name in a friendly name of the form Token.Suffix.
    /// </summary>
    public static class AHelp
    {
        public const string XML_NET_FILENAME = "db";
        public const string XML_NET_FRIENDLY_NAME_TOKEN = "FriendlyName";
    }

    public static class XmlDocHelp
    {
        /// <summary>
        /// Appends an element with the given text to parent and returns it.
        /// </summary>
        public static XmlNode AddNewNode(XmlDocument doc, string name, XmlNode parent, string value)
        {
            XmlNode node = doc.CreateElement(name);
            node.InnerText = value;
            parent.AppendChild(node);
            return node;
        }
    }
}
