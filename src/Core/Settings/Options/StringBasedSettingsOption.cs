/*
 * Base of the typed options: subclasses only map a value to and from text. This class uses that
 * mapping for IXmlSerializable reading and writing and for ToString, and it compares options by
 * their runtime type and value.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telerik.JustCode.Settings.Options
{
    /// <summary>
    /// An option whose value is stored in the settings file as the text of its element.
    /// </summary>
    [XmlRoot(Namespace = "")]
    public abstract class StringBasedSettingsOption<T> : ISettingsOption<T>, IXmlSerializable, IDeepCloneable
    {
        protected StringBasedSettingsOption()
        {
        }

        protected StringBasedSettingsOption(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }

        public T Current
        {
            get { return this.Value; }
        }

        public bool IsModified { get; set; }

        protected abstract string GetStringForValue(T value);

        protected abstract T GetValueForString(string stringRep);

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// ReadElementContentAsString consumes the whole element, from start tag to end tag, so the
        /// reader ends past it; the subclass then parses the text.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            this.Value = this.GetValueForString(reader.ReadElementContentAsString());
        }

        /// <summary>
        /// Writes only the text; the serializer writes the enclosing element around this call.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(this.GetStringForValue(this.Value));
        }

        public virtual object DeepClone()
        {
            return this.MemberwiseClone();
        }

        public bool Equals(ISettingsOption<T> other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // The same value held by different option classes is unequal: an IntSettingsOption
            // never equals an instance of another ISettingsOption<int> class.
            return this.GetType() == other.GetType() && EqualityComparer<T>.Default.Equals(this.Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ISettingsOption<T>);
        }

        public override int GetHashCode()
        {
            return this.Value == null ? 0 : this.Value.GetHashCode();
        }

        public override string ToString()
        {
            return this.GetStringForValue(this.Value);
        }
    }
}
