/*
 * Holds the five Razor new-line options. All of them sit in one UI group on the "RazorCodeStyles"
 * page, and each is written by data contract only when it differs from its type's default value.
 * Their starting values come from plain bools converted to learnable options.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Razor
{
    [DataContract(Namespace = "")]
    public class RazorFormatterNewLineSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// All five option attributes pass this constant as their group, so renaming it moves every
        /// one of them to another group at once.
        /// </summary>
        public const string NewLinesGroupName = "New Lines";

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("RazorCodeStyles", NewLinesGroupName, "Place each code line on a new line")]
        public LearnableBoolCodeStyleOption CodeLineNewline = true;

        /// <summary>
        /// This is the only option here that starts as false; the other four start as true.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("RazorCodeStyles", NewLinesGroupName, "Expand code blocks placed on a single line")]
        public LearnableBoolCodeStyleOption ExpandSingleLineBlockNewline = false;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("RazorCodeStyles", NewLinesGroupName, "Place the brace of a @functions block on a new line")]
        public LearnableBoolCodeStyleOption FunctionsBlockNewline = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("RazorCodeStyles", NewLinesGroupName, "Place the brace of a @helper on a new line")]
        public LearnableBoolCodeStyleOption HelperNewline = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("RazorCodeStyles", NewLinesGroupName, "Place the brace of a @section block on a new line")]
        public LearnableBoolCodeStyleOption SectionBlockNewline = true;
    }
}
