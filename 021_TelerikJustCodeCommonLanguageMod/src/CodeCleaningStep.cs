/*
 * Describes one cleanup step for one language: the marker it clears, its default position in the
 * run, and the option and sub-option captions that guard it. The persistent StepID is derived from
 * the language and marker ID by GetStepID, and Is uses the same derivation for lookups. Equals,
 * CompareTo and IsSameOptionAs each look at a different set of fields, so equality, sort order and
 * option grouping are separate notions.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Represents a single code cleaning step such us MarkUnused, MarkParameterHiding, etc.
    /// </summary>
    [DataContract]
    public class CodeCleaningStep : IComparable<CodeCleaningStep>
    {
        /// <summary>
        /// Gets the primary key used mainly for settings persistance.
        /// </summary>
        [DataMember]
        public string StepID { get; private set; }

        /// <summary>
        /// Step category unique identifier, used to differetiate between option scopes.
        /// </summary>
        [DataMember]
        public string StepCategoryID { get; private set; }

        /// <summary>
        /// The language the step is for.
        /// </summary>
        [DataMember]
        public string Language { get; private set; }

        /// <summary>
        /// The order of the step within all possible cleaning steps (used for specifying the default order)
        /// </summary>
        [DataMember]
        public int Order { get; private set; }

        /// <summary>
        /// The text of the UI option that guards this step
        /// </summary>
        [DataMember]
        public string CleanOptionText { get; private set; }

        /// <summary>
        /// The text of the UI sub-option for this step (can be null if the option has no suboptions)
        /// </summary>
        [DataMember]
        public string CleanSubOptionText { get; private set; }

        /// <summary>
        /// The ID of the marker this step clears (note that this shuld not doubly used in the entire system or some funny things will happen)
        /// </summary>
        [DataMember]
        public string MarkerID { get; private set; }

        public CodeCleaningStep(string language, int order, string cleanOptionText, string cleanSubOptionText, string markerID, string stepCategoryId)
        {
            // Derived from language and marker alone, so two steps for the same marker in one
            // language share a StepID whatever their order or captions.
            this.StepID = GetStepID(language, markerID);
            this.Language = language;
            this.Order = order;
            this.CleanOptionText = cleanOptionText;
            this.CleanSubOptionText = cleanSubOptionText;
            this.MarkerID = markerID;
            this.StepCategoryID = stepCategoryId;
        }

        /// <summary>
        /// Short form for steps without a sub-option or category. Both become empty strings, not
        /// null.
        /// </summary>
        public CodeCleaningStep(string language, int order, string cleanOptionText, string markerID)
            : this(language, order, cleanOptionText, string.Empty, markerID, string.Empty)
        {  
        }

        public override int GetHashCode()
        {
            // Uses only MarkerID and Language, both of which Equals compares, so equal steps hash
            // alike.
            return this.MarkerID.GetHashCode() ^ (37 * this.Language.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            var s = obj as CodeCleaningStep;

            // StepCategoryID takes no part in equality.
            return (s != null &&
                s.MarkerID == this.MarkerID &&
                s.Order == this.Order &&
                s.Language == this.Language &&
                s.CleanOptionText == this.CleanOptionText &&
                s.CleanSubOptionText == this.CleanSubOptionText);
        }

        public bool IsSameOptionAs(CodeCleaningStep other)
        {
            // Ignores the sub-option, so steps listed under one UI option in the same language
            // match.
            return (this.Language == other.Language && this.CleanOptionText == other.CleanOptionText);

        }

        public int CompareTo(CodeCleaningStep other)
        {
            // Sorts by Order, then ordinally by option text and then sub-option text. Language and
            // MarkerID take no part, so steps that differ only in them compare as 0.
            int res = this.Order.CompareTo(other.Order);
            if (res != 0) return res;

            res = StringComparer.Ordinal.Compare(this.CleanOptionText, other.CleanOptionText);
            if (res != 0) return res;

            res = StringComparer.Ordinal.Compare(this.CleanSubOptionText, other.CleanSubOptionText);
            if (res != 0) return res;

            return 0;
        }

        public override string ToString()
        {
            return this.Language + " " + this.CleanOptionText + " " + this.CleanSubOptionText;
        }

        /// <summary>
        /// Gets the step ID given a language name and marker ID. Also see: <see cref="CodeCleaningStep.StepID"/>.
        /// </summary>
        public static string GetStepID(string language, string markerID)
        {
            // C# maps to "CSharp" plus the marker with no separator, so marker "Unused" gives
            // "CSharpUnused". Unknown languages get an underscore, as in "Lua_Unused". The names
            // compared here match the values in FileLanguageNames.
            if (language == "C#")
                return "CSharp" + markerID;
            if (language == "VB.NET")
                return "VB" + markerID;
            if (language == "JavaScript")
                return "JavaScript" + markerID;
            return language + "_" + markerID;
        }

		/// <summary>
		/// Tells if this is the step given by languageName and markerID (provided for convenience).
		/// </summary>
		public bool Is(string languageName, string markerID)
		{
			return GetStepID(languageName, markerID) == this.StepID;
		}
    }
}
