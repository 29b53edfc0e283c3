/*
 * Reads or writes one object of type T as XML through XmlSerializer, holding the file open only
 * for that call.
 */
using System.IO;
using System.Xml.Serialization;

namespace DicomViewer.Common
{
    public static class CommonXmlSerializer
    {
        public static T DeserializeFromFile<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void SerializeToFile<T>(string path, T value)
        {
            // File.Create truncates any existing file, so the old content is replaced.
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
