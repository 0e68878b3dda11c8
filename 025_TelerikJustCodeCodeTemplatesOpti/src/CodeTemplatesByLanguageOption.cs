namespace Telerik.JustCode.CodeTemplates.Options
{
    using System.Linq;

    using Telerik.JustCode.Settings;
    using Telerik.JustCode.Settings.Options;

    /// <summary>
    /// Code templates by language and supported scope. This option is used only to support diff/merge functionality.
    /// If multiple settings are selected, the merged list will contain all code template items from all settings. 
    /// This list will contain duplicated items, that differ only by language or support scope, but have the same ID, 
    /// Key and Type. As the runtime value is loaded from CodeTemplates option (and not from this one), the duplicates 
    /// won't cause trouble at runtime, however it will be buggy if the content of this setting is merged into another
    /// one. Because the items will not be merged correctly (they should be divided and merged writh items from the same
    /// language only).
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CodeTemplatesByLanguageOption : ISettingsOption<TemplateOption<TemplateDefinition>>
    {
        public bool IsModified { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Language { get; private set; }

        [System.Runtime.Serialization.DataMember]
        public TemplateOption<TemplateDefinition> Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="option">Current code templates option</param>
        /// <param name="languages">Language</param>
        public CodeTemplatesByLanguageOption(TemplateOption<TemplateDefinition> option, string languages)
        {
            this.Language = languages;
            this.Value = option;
        }

        /// <summary>
        /// Compares two settings, if they are equal.
        /// </summary>
        /// <param name="other">Other code templates by language setting</param>
        /// <returns>True if the settings are equal, false otherwise</returns>
        public bool Equals(ISettingsOption<TemplateOption<TemplateDefinition>> other)
        {
            // TemplateDefinition correctly implements hashcode and Equals methods, and is the contained type of the Value property
            // So here we filter templates by language and compere them correctly using Linq

            if (this.Language.Equals(((CodeTemplatesByLanguageOption)other).Language))
            {
                if (this.Value == null || this.Value.Value == null || other.Value == null || other.Value.Value == null)
                {
                    return (this.Value == null || this.Value.Value == null) && (other.Value == null || other.Value.Value == null);
                }

                var thisLanguageTemplates = this.Value.Value.Where(x => x.Availability != null && x.Availability.Any(y => y.Language == Language)).ToList();
                var otherLanguageTemplates = other.Value.Value.Where(x => x.Availability != null && x.Availability.Any(y => y.Language == Language)).ToList();

                return thisLanguageTemplates.Count == otherLanguageTemplates.Count && !thisLanguageTemplates.Except(otherLanguageTemplates).Any();
            }

            return false;
        }

        /// <summary>
        /// Compares two sobjects, if they are equal.
        /// </summary>
        /// <param name="obj">Other object</param>
        /// <returns>True if the objects are equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            var option = obj as CodeTemplatesByLanguageOption;
            if (option == null)
            {
                return false;
            }

            return this.Equals(option);
        }

        /// <summary>
        /// Returns object's hash code
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 17;

            hashCode *= 23 + this.Language.GetHashCode();
            hashCode *= 23 + (this.Value != null && this.Value.Value != null ? this.Value.Value.Count(x => x.Availability != null && x.Availability.Any(y => y.Language == Language)) : 0);
            return hashCode;
        }
    }
}
