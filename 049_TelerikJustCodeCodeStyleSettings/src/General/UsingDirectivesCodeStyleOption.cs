/*
 * Base for settings options that hold a list of using-directive strings, written as UsingDirective
 * child elements. ReadXml accepts that form, an empty element, or an older form whose text holds
 * one directive per line. Subclasses supply equality, and the nested comparer gives them a sort
 * order with null values first.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Linq;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public abstract class UsingDirectivesCodeStyleOption : ISettingsOption<List<StringSettingsOption>>, IXmlSerializable
    {
        #region ISettingsOption<List<StringSettingsOption>> Members

        public List<StringSettingsOption> Value { get; set; }

        public bool IsModified { get; set; }

        public abstract bool Equals(ISettingsOption<List<StringSettingsOption>> other);

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadOuterXml consumes the whole element and moves the reader past it, and the parsed
            // copy is then inspected on its own.
            var element = XElement.Parse(reader.ReadOuterXml());
            if (!element.IsEmpty)
            {
                if (element.HasElements)
                {
                    this.Value = new List<StringSettingsOption>();
                    // Descendants walks every nested element, not just direct children, and the
                    // text of each one becomes one entry.
                    foreach (var item in element.Descendants())
                    {
                        this.Value.Add((StringSettingsOption)item.Value);
                    }
                }
                else
                {
                    // Both \r\n and \n line breaks are accepted and blank lines are dropped. An
                    // element like <X></X> is not IsEmpty but has empty text, so it also ends here
                    // with an empty list.
                    this.Value = GetValueFromOldSettingsFile(element.Value);
                    return;
                }
            }
            else
            {
                this.Value = new List<StringSettingsOption>();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var usingDirective in this.Value)
            {
                writer.WriteElementString("UsingDirective", usingDirective.Value);
            }
        }

        #endregion

        private List<StringSettingsOption> GetValueFromOldSettingsFile(string oldXmlContent)
        {
            var values = new List<StringSettingsOption>();

            string[] valueStrings = oldXmlContent.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var valueString in valueStrings)
            {
                values.Add((StringSettingsOption)valueString);
            }

            return values;
        }

        protected class UsingDirectivesComparer : System.Collections.Generic.Comparer<StringSettingsOption>
        {
            public override int Compare(StringSettingsOption x, StringSettingsOption y)
            {
                // Entries whose Value is null sort before all others and tie with each other. The
                // rest use string CompareTo, which is culture-sensitive.
                if (x.Value == null && y.Value != null)
                {
                    return -1;
                }

                if (x.Value != null && y.Value == null)
                {
                    return 1;
                }
                else if (x.Value == null && y.Value == null)
                {
                    return 0;
                }

                return x.Value.CompareTo(y.Value);
            }
        }
    }
}
