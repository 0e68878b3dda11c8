/*
 * A string set option for the settings file: each string becomes one Item element, written in
 * ordinal order so that the same set always gives the same XML, while equality and hashing ignore
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telerik.JustCode.Settings.Collections
{
    /// <summary>
    /// A set of strings stored in the settings file one element per string.
    /// </summary>
    [XmlRoot(Namespace = "")]
    public class StringSet : HashSet<string>, IXmlSerializable
    {
        private const string ItemElementName = "Item";

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            this.Clear();

            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmpty)
            {
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    // HashSet.Add ignores duplicates, so a file listing a string twice yields it
                    // once.
                    this.Add(reader.ReadElementContentAsString());
                }

                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var item in this.OrderBy(x => x, System.StringComparer.Ordinal))
            {
                writer.WriteElementString(ItemElementName, item);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as StringSet;
            return other != null && this.SetEquals(other);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (var item in this)
            {
                // XOR of the item hashes does not depend on order, matching SetEquals: {"a","b"}
                // and {"b","a"} hash the same.
                hash ^= item == null ? 0 : item.GetHashCode();
            }

            return hash;
        }
    }
}
