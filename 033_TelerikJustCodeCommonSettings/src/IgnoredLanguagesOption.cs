/*
 * Wraps a list of ignored language names as a settings option with its own XML form: one
 * IgnoredLanguage element holding the name text for each entry. Equality and hashing go through
 * the list in order and compare the names ordinally. Implicit conversions let a plain
 * List<IgnoredLanguage> be used wherever the option is expected, and let a string be used as an
 * IgnoredLanguage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CommonSettings
{
    [XmlRoot(Namespace = "")]
    public class IgnoredLanguagesOption : ISettingsOption<List<IgnoredLanguage>>, IXmlSerializable
    {
        public List<IgnoredLanguage> Value { get; set; }

        public bool IsModified { get; set; }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            this.Value = new List<IgnoredLanguage>();

            // ReadOuterXml consumes the whole current element, including its end tag, so the
            // reader ends up past it. Any existing Value is replaced, and child elements with
            // other names are ignored.
            var el = XElement.Parse(reader.ReadOuterXml());
            foreach (var ingoreLang in el.Elements("IgnoredLanguage"))
            {
                var language = new IgnoredLanguage();
                language.Name = ingoreLang.Value;
                this.Value.Add(language);
            }
        }

        /// <summary>
        /// Writes only the child elements; the serializer that calls this method writes the
        /// surrounding element.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            foreach (var item in this.Value)
            {
                writer.WriteElementString("IgnoredLanguage", item.Name);
            }
        }

        public bool Equals(ISettingsOption<List<IgnoredLanguage>> other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The comparison depends on order: [A, B] and [B, A] are not equal. Two null lists
            // count as equal, and a null list never equals a non-null one.
            return this.GetType() == other.GetType() && (this.Value == null ? other.Value == null : other.Value != null && this.Value.SequenceEqual(other.Value));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = 17;
                if (Value != null)
                {
                    foreach (var item in Value)
                    {
                        // The hash follows order just as SequenceEqual does. For one item with
                        // hash h the result is 17*23 + h = 391 + h, and a null item adds 0.
                        result = (result * 23) + ((item != null) ? item.GetHashCode() : 0);
                    }
                }
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as IgnoredLanguagesOption;

            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public static implicit operator List<IgnoredLanguage>(IgnoredLanguagesOption value)
        {
            return value.Value;
        }

        /// <summary>
        /// Wraps the given list by reference, without copying it, and leaves IsModified false.
        /// </summary>
        public static implicit operator IgnoredLanguagesOption(List<IgnoredLanguage> value)
        {
            return new IgnoredLanguagesOption() { Value = value };
        }
    }

    public class IgnoredLanguage
    {
        public string Name { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = 17;
                // With a null Name the hash is 17*23 = 391.
                result = (result * 23) + ((Name != null) ? Name.GetHashCode() : 0);

                return result;
            }
        }

        public bool Equals(IgnoredLanguage value)
        {
            if (null == value)
            {
                return false;
            }

            if (object.ReferenceEquals(this, value))
            {
                return true;
            }

            // The comparison is ordinal, so "CSharp" and "csharp" are different languages, and two
            // null names are equal.
            return string.CompareOrdinal(this.Name, value.Name) == 0;
        }

        public override bool Equals(object obj)
        {
            var value = obj as IgnoredLanguage;
            if (value == null)
            {
                return false;
            }
            else
            {
                return this.Equals(value);
            }
        }

        public static implicit operator string(IgnoredLanguage value)
        {
            return value.Name;
        }

        public static implicit operator IgnoredLanguage(string value)
        {
            return new IgnoredLanguage() { Name = value };
        }
    }
}
