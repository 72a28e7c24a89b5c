/*
 * A NameValueCollection that XML serialization can read and write as a sequence of NameValue
 * elements, each holding a Name element and a Value element.
 */
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace JalneTia
{
	public class SerializableNameValueCollection : NameValueCollection, IXmlSerializable
	{
		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			var isEmpty = reader.IsEmptyElement;
			// Consumes the wrapper start element; an empty wrapper means there are no entries.
			reader.Read();
			if (isEmpty)
				return;

			// Expects exactly the layout WriteXml produces, with no whitespace nodes. The reads
			// step from NameValue to Name, the name text, the Name end and the Value start;
			// reading the content then moves past Value, and the final Read steps past the
			// NameValue end.
			while (reader.Name == "NameValue")
			{
				reader.Read();
				reader.Read();
				var name = reader.Value;
				reader.Read();
				reader.Read();
				var value = reader.ReadElementContentAsString();
				reader.Read();
				Add(name, value);
			}

			reader.Read();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			foreach (var key in Keys)
			{
				writer.WriteStartElement("NameValue");
				writer.WriteElementString("Name", (string)key);
				// For a key with several values, the indexer returns them comma-joined in a single
				// Value element.
				writer.WriteElementString("Value", (string)this[(string)key]);
				writer.WriteEndElement();
			}
		}
	}
}
