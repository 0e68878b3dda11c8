using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeNavigation.Options
{
    public class ToDoItemPatternOption : ISettingsOption<List<ToDoItemPattern>>, IXmlSerializable
    {
        public List<ToDoItemPattern> Value { get; set; }

        public bool IsModified { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            this.Value = new List<ToDoItemPattern>();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            this.Value.Add(ReadItemPatternElement(reader));
            while (reader.ReadToFollowing("ToDoItemPattern"))
            {
                this.Value.Add(ReadItemPatternElement(reader));
            }
        }

        private ToDoItemPattern ReadItemPatternElement(XmlReader reader)
        {
            var toDoItemPattern = new ToDoItemPattern();

            // ReadToDescendant places the reader on ID. Each ReadElementContentAs call consumes
            // one element and moves past its end tag, so the next call lands on the following
            // sibling. A reordered or missing child makes the typed reads fail or fill the wrong
            // field.
            reader.ReadToDescendant("ID");
            toDoItemPattern.ID = new System.Guid(reader.ReadElementContentAsString());
            toDoItemPattern.RegexPattern = reader.ReadElementContentAsString();
            toDoItemPattern.IsCaseSensitive = reader.ReadElementContentAsBoolean();
            toDoItemPattern.Name = reader.ReadElementContentAsString();
            toDoItemPattern.SearchInComments = reader.ReadElementContentAsBoolean();
            toDoItemPattern.SearchInStrings = reader.ReadElementContentAsBoolean();
            toDoItemPattern.SearchInThrownExceptions = reader.ReadElementContentAsBoolean();
            return toDoItemPattern;
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (ToDoItemPattern item in this.Value)
            {
                WriteItemPatternElement(writer, item);
            }
        }

        private void WriteItemPatternElement(XmlWriter writer, ToDoItemPattern toDoItemPattern)
        {
            writer.WriteStartElement("ToDoItemPattern");
            writer.WriteElementString("ID", toDoItemPattern.ID.ToString());
            writer.WriteElementString("RegexPattern", toDoItemPattern.RegexPattern);
            // Booleans are lowercased because bool.ToString yields "True" and "False", while
            // ReadElementContentAsBoolean accepts only the XML Schema forms "true", "false", "1"
            // and "0".
            writer.WriteElementString("IsCaseSensitive", toDoItemPattern.IsCaseSensitive.ToString().ToLowerInvariant());
            writer.WriteElementString("Name", toDoItemPattern.Name);
            writer.WriteElementString("SearchInComments", toDoItemPattern.SearchInComments.ToString().ToLowerInvariant());
            writer.WriteElementString("SearchInStrings", toDoItemPattern.SearchInStrings.ToString().ToLowerInvariant());
            writer.WriteElementString("SearchInThrownExceptions", toDoItemPattern.SearchInThrownExceptions.ToString().ToLowerInvariant());
            writer.WriteEndElement();
        }

        public static implicit operator List<ToDoItemPattern>(ToDoItemPatternOption value)
        {
            return value.Value;
        }

        public static implicit operator ToDoItemPatternOption(List<ToDoItemPattern> value)
        {
            return new ToDoItemPatternOption { Value = value };
        }

        #region IEquatable<ISettingsOption<List<ToDoItemPattern>>> Members

        public bool Equals(ISettingsOption<List<ToDoItemPattern>> other)
        {
            if (object.ReferenceEquals(other, null)) return false;
            if (object.ReferenceEquals(this, other)) return true;

            // Equal only when the other option has the same runtime type and holds the same
            // patterns in the same order, compared with each pattern's own equality.
            return GetType() == other.GetType()
                && (this.Value == null ? other.Value == null : other.Value != null && this.Value.SequenceEqual(other.Value));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (Value != null ? Value.Count : 0);
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ToDoItemPatternOption;
            if (other == null)
                return false;
            return Equals((ISettingsOption<List<ToDoItemPattern>>)other);
        }

        #endregion
    }
}
