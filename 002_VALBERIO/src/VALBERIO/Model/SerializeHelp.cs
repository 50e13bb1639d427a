using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace VALBERIO.Model
{
    /// <summary>
    /// The payload of the task frames: the object as UTF-8 XML (XmlSerializer, which the compact
    /// framework has).
    /// </summary>
    public static class SerializeHelp
    {
        public static byte[] Serialize<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    serializer.Serialize(writer, value);
                }
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(stream);
        }
    }
}
