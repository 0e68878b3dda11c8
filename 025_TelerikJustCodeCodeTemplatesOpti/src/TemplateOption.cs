/*
 * Wraps a TemplateDefinitionList<T> as a settings option. XML reading and writing go through
 * TemplateDefinitionListSerializer. Diff and merge are passed to the list's own
 * ICustomDiffMergeStrategy implementation, and the result is wrapped in a new option. Equality
 * compares the lists regardless of order, and the hash uses only the count, so equal options hash
 * alike.
 */
namespace Telerik.JustCode.CodeTemplates.Options
{
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using Telerik.JustCode.Settings;
    using Telerik.JustCode.Settings.Options;

    /// <summary>
    /// Template option that supports comparing, equality and xml serialization
    /// </summary>
    /// <typeparam name="T">Definition type</typeparam>
    public class TemplateOption<T> : ISettingsOption<TemplateDefinitionList<T>>, IXmlSerializable, ICustomDiffMergeStrategy where T : TemplateDefinitionBase, new()
    {
        public TemplateDefinitionList<T> Value { get; set; }

        public bool IsModified { get; set; }

        /// <summary>
        /// Returns null when original is not a TemplateOption&lt;T&gt; or when the list diff is
        /// null; otherwise returns the diff list in a new option.
        /// </summary>
        public object DiffWith(object original)
        {
            var templateOptionOriginal = original as TemplateOption<T>;

            if (templateOptionOriginal == null)
            {
                return null;
            }

            var diffTemplateList = ((ICustomDiffMergeStrategy)this.Value).DiffWith(templateOptionOriginal.Value);

            var templateDiff = new TemplateOption<T>();
            templateDiff.Value = (TemplateDefinitionList<T>)diffTemplateList;

            return templateDiff.Value != null ? templateDiff : null;
        }

        /// <summary>
        /// When other is not a TemplateOption&lt;T&gt;, the result wraps this option's own list
        /// instance rather than a merged one.
        /// </summary>
        public object MergeWith(object other)
        {
            var templateOptionsOther = other as TemplateOption<T>;
            var templateDiff = new TemplateOption<T>();

            if (templateOptionsOther != null)
            {
                var templateList = (TemplateDefinitionList<T>)((ICustomDiffMergeStrategy)this.Value).MergeWith(templateOptionsOther.Value);
                templateDiff.Value = templateList;
            }
            else
            {
                templateDiff.Value = this.Value;
            }

            return templateDiff;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The reader is on this option's element, and the serializer consumes it through its end
        /// tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            this.Value = TemplateDefinitionListSerializer.ReadXml<T>(reader);
        }

        /// <summary>
        /// XmlSerializer writes the enclosing start and end tags around this call, so the version
        /// attributes land on that element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            TemplateDefinitionListSerializer.WriteXml<T>(writer, this.Value);
        }

        public bool Equals(ISettingsOption<TemplateDefinitionList<T>> other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Lists are equal when their counts match and Except finds nothing extra. Except works
            // on distinct items, so [A, A, B] and [A, B, B] count as equal. A null list equals
            // only another null list, and GetType keeps different runtime types apart.
            return this.GetType() == other.GetType() && (this.Value == null || other.Value == null ? ReferenceEquals(this.Value, other.Value) : this.Value.Count == other.Value.Count && !this.Value.Except(other.Value).Any());
        }

        public override int GetHashCode()
        {
            var hashCode = 17;
            // Example: three definitions give 17 * 23 + 3 = 394.
            hashCode = (hashCode * 23) + (this.Value != null ? this.Value.Count : 0);

            return hashCode;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TemplateOption<T>;
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public static implicit operator TemplateOption<T>(TemplateDefinitionList<T> value)
        {
            return new TemplateOption<T>()
                       {
                           Value = value
                       };
        }
    }
}
