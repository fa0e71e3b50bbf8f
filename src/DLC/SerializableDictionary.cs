/*
 * A Dictionary that XmlSerializer can write and read, which a plain Dictionary cannot. Each entry
 * becomes an <item> element holding a <key> and a <value>, and each key and value is written by an
 * XmlSerializer of its own type, so values such as PictureSet or Picture keep their own XML
 * markup. Content_v2.xml holds every catalogue storage of Content in this form.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DLC
{
	[XmlRoot ("dictionary")]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		private const string ItemTag = "item";
		private const string KeyTag = "key";
		private const string ValueTag = "value";

		public XmlSchema GetSchema ()
		{
			return null;
		}

		public void ReadXml (XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer (typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer (typeof(TValue));

			bool wasEmpty = reader.IsEmptyElement;
			reader.Read ();

			if (wasEmpty) {
				return;
			}

			while (reader.MoveToContent () != XmlNodeType.EndElement) {
				reader.ReadStartElement (ItemTag);

				reader.ReadStartElement (KeyTag);
				TKey key = (TKey)keySerializer.Deserialize (reader);
				reader.ReadEndElement ();

				reader.ReadStartElement (ValueTag);
				TValue value = (TValue)valueSerializer.Deserialize (reader);
				reader.ReadEndElement ();

				this [key] = value;

				reader.ReadEndElement ();
			}

			reader.ReadEndElement ();
		}

		public void WriteXml (XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer (typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer (typeof(TValue));

			foreach (KeyValuePair<TKey, TValue> entry in this) {
				writer.WriteStartElement (ItemTag);

				writer.WriteStartElement (KeyTag);
				keySerializer.Serialize (writer, entry.Key);
				writer.WriteEndElement ();

				writer.WriteStartElement (ValueTag);
				valueSerializer.Serialize (writer, entry.Value);
				writer.WriteEndElement ();

				writer.WriteEndElement ();
			}
		}
	}
}
