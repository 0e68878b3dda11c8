/*
 * Lets a dictionary pass through XmlSerializer as a series of "item" elements, each holding a
 * "key" element and a "value" element that wrap that part's own XmlSerializer output. ReadXml
 * consumes the wrapper element the reader is on and fills the dictionary entry by entry. WriteXml
 * writes only the items, because the serializer writes the wrapper element itself.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// A dictionary that the XML serializer reads and writes: one "item" element per entry, holding the
    /// serialized "key" and "value".
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // IsEmptyElement must be read before ReadStartElement moves past the wrapper. An empty
            // wrapper such as <x/> has no end element, so the method returns at once instead of
            // reading one.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            reader.MoveToContent();
            // The loop runs while the next content node is an element. After the last item,
            // MoveToContent lands on the wrapper's end element, and the loop stops.
            while (reader.NodeType == XmlNodeType.Element)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // The indexer is used rather than Add, so a repeated key keeps its last value
                // instead of throwing.
                this[key] = value;
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (var pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
