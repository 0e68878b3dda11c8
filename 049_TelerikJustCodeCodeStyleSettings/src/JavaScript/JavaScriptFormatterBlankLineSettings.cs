/*
 * JavaScript blank-line options, made up of three learnable booleans that default to true, true
 * and false. The values live in private fields marked IgnoreDataMember. Serialization and the UI
 * metadata go through the public properties, which carry DataMember and CodeStyleOptionUIMetadata,
 * and each appears under "JavaScriptCodeStyles/Blank Lines".
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
    [DataContract(Namespace = "")]
    public class JavaScriptFormatterBlankLineSettings : IStandardDiffMergeStrategy
    {
        #region Constants

        public const string BlankLinesGroupName = "Blank Lines";

        /// <summary>
        /// Range and step for blank-line counts: 0 to 100 in steps of 1.
        /// </summary>
        private const int MinBlankLinesAllowed = 0;
        private const int MaxBlankLinesAllowed = 100;
        private const int BlankLinesChangeStep = 1;

        #endregion

        /// <summary>
        /// The backing fields hold the defaults. Keeping them out of the data contract means each
        /// value is serialized once, under its property name.
        /// </summary>
        [IgnoreDataMember]
        private LearnableBoolCodeStyleOption openingBraceNoEmptyLine = true;
        [IgnoreDataMember]
        private LearnableBoolCodeStyleOption closingBraceNoEmptyLine = true;
        [IgnoreDataMember]
        private LearnableBoolCodeStyleOption blankLineAfterBreakInsideSwitchStatement = false;

        /// <summary>
        /// With EmitDefaultValue false, a property holding null is left out of the serialized
        /// output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", BlankLinesGroupName, "An opening brace should not be followed by a blank line", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption OpeningBraceNoEmptyLine
        {
            get { return this.openingBraceNoEmptyLine; }
            // The setter replaces the whole option object rather than changing the one already
            // held.
            set { this.openingBraceNoEmptyLine = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", BlankLinesGroupName, "A closing brace should not be preceded by a blank line", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption ClosingBraceNoEmptyLine
        {
            get { return this.closingBraceNoEmptyLine; }
            // Like the other setters, assigning null here drops this option from serialized
            // output.
            set { this.closingBraceNoEmptyLine = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", BlankLinesGroupName, "Place blank line after break in switch statement", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption BlankLineAfterBreakInsideSwitchStatement
        {
            get { return this.blankLineAfterBreakInsideSwitchStatement; }
            // Any new blank-line option should follow the same pattern: a private IgnoreDataMember
            // field holding its default, and a public property carrying both attributes.
            set { this.blankLineAfterBreakInsideSwitchStatement = value; }
        }
    }
}
