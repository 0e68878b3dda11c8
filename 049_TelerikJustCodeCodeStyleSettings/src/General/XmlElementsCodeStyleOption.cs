/*
 * Abstract option holding a list of string options that is written to XML as one ElementName child
 * per entry. Reading accepts two layouts: child elements, or plain text that is split into one
 * entry per line. Subclasses decide equality.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public abstract class XmlElementsCodeStyleOption : ISettingsOption<List<StringSettingsOption>>, IXmlSerializable
    {
        #region ISettingsOption<T> Members

        public List<StringSettingsOption> Value { get; set; }

        public bool IsModified { get; set; }

        #endregion

        #region IEquatable<ISettingsOption<T>> Members

        public abstract bool Equals(ISettingsOption<List<StringSettingsOption>> other);

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadOuterXml consumes the whole current element, moving the reader past it, and the
            // element is then parsed as a standalone XElement.
            XElement element = XElement.Parse(reader.ReadOuterXml());

            // IsEmpty is true only for a self-closing tag. A tag written with an open and close
            // pair but no content is not IsEmpty and goes to the plain-text branch.
            if (!element.IsEmpty)
            {
                if (element.HasElements)
                {
                    Value = new List<StringSettingsOption>();

                    // Descendants visits every nested level, not just direct children, and child
                    // names are not checked. Each entry is the element's concatenated text, which
                    // is converted to StringSettingsOption when added.
                    foreach (XElement childElement in element.Descendants())
                    {
                        Value.Add(childElement.Value);
                    }
                }
                else
                {
                    // Text-only content is read as a list with one entry per line.
                    Value = GetValueFromOldSettingsFile(element.Value);
                }
            }
            else
            {
                Value = new List<StringSettingsOption>();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Value must not be null here. foreach over a null list throws NullReferenceException.
            foreach (StringSettingsOption element in Value)
            {
                writer.WriteElementString("ElementName", element.Value);
            }
        }

        #endregion

        #region Private methods

        private List<StringSettingsOption> GetValueFromOldSettingsFile(string oldXmlContent)
        {
            var oldXmlElements = new List<StringSettingsOption>();
            var splitElements = oldXmlContent.SplitInLines();

            foreach (var elem in splitElements)
            {
                oldXmlElements.Add(elem);
            }

            return oldXmlElements;
        }

        #endregion
    }
}
