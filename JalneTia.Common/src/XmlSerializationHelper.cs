using System.Xml.Serialization;

namespace JalneTia
{
    /// <summary>
    /// Turns settings objects into XML text and back, for keeping them in shared preferences.
    /// </summary>
    public static class XmlSerializationHelper
    {
        public static string XmlSerializeToString(object value)
        {
            using var writer = new StringWriter();
            new XmlSerializer(value.GetType()).Serialize(writer, value);
            return writer.ToString();
        }

        public static T XmlDeserializeFromString<T>(string xml)
        {
            using var reader = new StringReader(xml);
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
