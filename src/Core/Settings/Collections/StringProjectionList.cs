/*
 * Base for list options whose items make a round trip through text. Subclasses supply the two
 * conversions, and XML reading, writing, equality and hashing all go through the text form, so two
 * lists whose items print the same compare equal. ReadXml replaces the contents, and WriteXml
 * writes one Item element per item in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Settings.Collections
{
    /// <summary>
    /// A list option whose items are stored in the settings file as text, one element per item.
    /// </summary>
    [XmlRoot(Namespace = "")]
    public abstract class StringProjectionList<T> : List<T>, ISettingsOption, IXmlSerializable
    {
        private const string ItemElementName = "Item";

        protected StringProjectionList()
        {
        }

        protected StringProjectionList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Not written to XML and not part of Equals or GetHashCode.
        /// </summary>
        public bool IsModified { get; set; }

        protected abstract string GetStringForValue(T value);

        protected abstract T GetValueForString(string stringRep);

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Clearing first makes reading into an existing list replace its items rather than
            // append to them.
            this.Clear();

            // An empty element has no end tag, so this is checked before ReadStartElement, and
            // ReadEndElement is only called for a non-empty one.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmpty)
            {
                // MoveToContent skips whitespace and comments, and the loop stops at the closing
                // tag; child element names are not checked, so any child element counts as an
                // item.
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    this.Add(this.GetValueForString(reader.ReadElementContentAsString()));
                }

                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var item in this)
            {
                writer.WriteElementString(ItemElementName, this.GetStringForValue(item));
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as StringProjectionList<T>;
            // The runtime types must match exactly and the order counts, so the lists ["a","b"]
            // and ["b","a"] differ.
            return other != null && other.GetType() == this.GetType()
                && this.Select(this.GetStringForValue).SequenceEqual(other.Select(other.GetStringForValue));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                foreach (var item in this)
                {
                    var text = this.GetStringForValue(item);
                    // Order-dependent like Equals, and wraps on overflow: items "a","b" give
                    // (17*23+h("a"))*23+h("b"), and a null text adds 0.
                    hash = hash * 23 + (text == null ? 0 : text.GetHashCode());
                }

                return hash;
            }
        }
    }
}
