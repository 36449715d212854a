/*
 * A dictionary that XmlSerializer can read and write through IXmlSerializable. Each entry is
 * written as an item element holding key and value elements, and each key and value is serialized
 * with an XmlSerializer for its own type. ReadXml reads back that layout from inside the enclosing
 * wrapper element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            // Returning null here is the usual result for IXmlSerializable.GetSchema.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof (TKey));
            var valueSerializer = new XmlSerializer(typeof (TValue));

            // This must be read before Read moves past the element. A self-closing wrapper such as
            // <dictionary/> has no end element to consume.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // The loop runs until the wrapper's end element. MoveToContent skips the whitespace
            // between items so the node-type test sees the next element.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey) keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue) valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws if the input repeats a key.
                Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // This consumes the wrapper's end element so the reader is left after the dictionary,
            // as XmlSerializer expects.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The wrapper element is written by the caller. Each key and value gets its own root
        /// element inside key or value; for example, a string key becomes
        /// &lt;key&gt;&lt;string&gt;a&lt;/string&gt;&lt;/key&gt;.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof (TKey));
            var valueSerializer = new XmlSerializer(typeof (TValue));

            foreach (TKey key in Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
