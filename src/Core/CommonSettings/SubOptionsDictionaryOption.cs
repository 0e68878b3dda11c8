/*
 * Keeps a keyed dictionary of sub options as one settings option, and lets subclasses decide how
 * each sub option is built from text and turned back into text. The UI diff walks the modified
 * option's entries and reports the ones that differ. The explicit diff and merge members pass both
 * dictionaries to SettingsDifferMerger and wrap the result in a fresh instance that CreateEmpty
 * supplies. ReadXml and WriteXml store each entry as an Item element with a Key attribute, an
 * optional Language attribute and the sub option's text as content. Equality compares entry by
 * entry, while the hash uses only the count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Core;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// An option holding one sub option per code marker group, keyed by the group's display setting key.
    /// Stored as one element per sub option, with its key and language; diffed and merged entry by entry, so a
    /// settings file that lacks some groups keeps their default values.
    /// </summary>
    [XmlRoot(Namespace = "")]
    public abstract class SubOptionsDictionaryOption<T> : ISettingsOption<CustomDiffMergeDictionary<string, T>>, ISubOptionsCollection, ICustomDiffMergeStrategy, IXmlSerializable
        where T : class, ISubOption
    {
        private const string ItemElementName = "Item";
        private const string KeyAttributeName = "Key";
        private const string LanguageAttributeName = "Language";

        protected SubOptionsDictionaryOption()
        {
            this.Value = new CustomDiffMergeDictionary<string, T>();
        }

        public CustomDiffMergeDictionary<string, T> Value { get; set; }

        public bool IsModified { get; set; }

        protected abstract string GetStringForValue(T subOption);

        protected abstract T CreateSubOption(string language, string value);

        protected abstract SubOptionsDictionaryOption<T> CreateEmpty();

        /// <summary>
        /// Yields one item for each key in modified whose sub option is missing here or not equal
        /// to ours, with original left null when it is missing; keys present only in this option
        /// are not reported.
        /// </summary>
        public IEnumerable<OptionUIInfo> DiffWith(ISubOptionsCollection modified)
        {
            var modifiedOption = modified as SubOptionsDictionaryOption<T>;
            if (modifiedOption == null || modifiedOption.Value == null)
            {
                yield break;
            }

            foreach (var entry in modifiedOption.Value)
            {
                T original = null;
                if (this.Value == null || !this.Value.TryGetValue(entry.Key, out original) || !object.Equals(original, entry.Value))
                {
                    yield return new OptionUIInfo(entry.Value, original, entry.Value.UIPageKey);
                }
            }
        }

        /// <summary>
        /// Returns null when SettingsDifferMerger reports no difference, otherwise a new instance
        /// of the same subclass holding only the diff; an original of another type is diffed as
        /// null.
        /// </summary>
        object ICustomDiffMergeStrategy.DiffWith(object original)
        {
            var originalOption = original as SubOptionsDictionaryOption<T>;
            var diff = SettingsDifferMerger.Diff(originalOption != null ? originalOption.Value : null, this.Value);
            if (diff == null)
            {
                return null;
            }

            var result = this.CreateEmpty();
            result.Value = (CustomDiffMergeDictionary<string, T>)diff;
            return result;
        }

        /// <summary>
        /// An other of another type is merged as null, and the result is a new instance from
        /// CreateEmpty rather than this one.
        /// </summary>
        object ICustomDiffMergeStrategy.MergeWith(object other)
        {
            var otherOption = other as SubOptionsDictionaryOption<T>;
            var result = this.CreateEmpty();
            result.Value = (CustomDiffMergeDictionary<string, T>)SettingsDifferMerger.Merge(this.Value, otherOption != null ? otherOption.Value : null);
            return result;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Replacing the dictionary first discards entries from any earlier value, so only what
            // the XML holds remains.
            this.Value = new CustomDiffMergeDictionary<string, T>();

            // IsEmptyElement must be read before ReadStartElement moves past the element, because
            // an empty element such as <X/> has no end tag for ReadEndElement to consume.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmpty)
            {
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    var key = reader.GetAttribute(KeyAttributeName);
                    var language = reader.GetAttribute(LanguageAttributeName);
                    // The content is read even when Key is missing, which moves the reader past
                    // that element; the item is then dropped. For a repeated key, the last element
                    // read wins.
                    var subOption = this.CreateSubOption(language, reader.ReadElementContentAsString());
                    if (key != null)
                    {
                        this.Value[key] = subOption;
                    }
                }

                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Ordinal key order makes the output independent of dictionary order; for example "B"
            // is written before "a".
            foreach (var entry in this.Value.OrderBy(x => x.Key, System.StringComparer.Ordinal))
            {
                writer.WriteStartElement(ItemElementName);
                writer.WriteAttributeString(KeyAttributeName, entry.Key);
                // Language is left out when null, and GetAttribute in ReadXml then returns null
                // for it.
                if (entry.Value.Language != null)
                {
                    writer.WriteAttributeString(LanguageAttributeName, entry.Value.Language);
                }

                writer.WriteString(this.GetStringForValue(entry.Value));
                writer.WriteEndElement();
            }
        }

        public bool Equals(ISettingsOption<CustomDiffMergeDictionary<string, T>> other)
        {
            // The runtime types must match exactly, so two different subclasses never compare
            // equal, even with the same entries.
            if (ReferenceEquals(other, null) || other.GetType() != this.GetType())
            {
                return false;
            }

            if (this.Value == null || other.Value == null)
            {
                return this.Value == other.Value;
            }

            T otherValue;
            // With equal counts, finding every key of this option in other with an equal value
            // means the two dictionaries match.
            return this.Value.Count == other.Value.Count
                && this.Value.All(entry => other.Value.TryGetValue(entry.Key, out otherValue) && object.Equals(entry.Value, otherValue));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ISettingsOption<CustomDiffMergeDictionary<string, T>>);
        }

        /// <summary>
        /// The count alone keeps the hash consistent with Equals, since equal options have equal
        /// counts, but options of the same size collide.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Value == null ? 0 : this.Value.Count;
        }
    }
}
