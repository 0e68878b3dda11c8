/*
 * Holds the CSS formatter's blank-line limits after rules and after declarations as four integer
 * options. Each option carries UI metadata that places it in the Blank Lines group with a 0 to 100
 * range and a step of 1.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.Css
{
    [DataContract(Namespace = "")]
    public class CssFormatterBlankLineSettings : IStandardDiffMergeStrategy
    {
        public const string BlankLinesGroupName = "Blank Lines";
        /// <summary>
        /// These bounds and the step reach only the UI metadata, as doubles; nothing in this class
        /// clamps the stored values.
        /// </summary>
        private const int MinBlankLinesAllowed = 0;
        private const int MaxBlankLinesAllowed = 100;
        private const int BlankLinesChangeStep = 1;

        /// <summary>
        /// The int literal becomes an IntSettingsOption by implicit conversion, so the default
        /// range after a rule is 0 to 1 lines.
        /// </summary>
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", BlankLinesGroupName, "Minimum lines after rule", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed,
            ChangeStep = (double)BlankLinesChangeStep)]
        [DataMember(EmitDefaultValue = false)]
        public IntSettingsOption MinNewLinesAfterRule = 0;

        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", BlankLinesGroupName, "Maximum lines after rule", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed, ChangeStep = (double)BlankLinesChangeStep)]
        [DataMember(EmitDefaultValue = false)]
        public IntSettingsOption MaxNewLinesAfterRule = 1;

        /// <summary>
        /// EmitDefaultValue false leaves a member out of the serialized form when it holds the
        /// default value for its type.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", BlankLinesGroupName, "Minimum lines after declaration", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed,
            ChangeStep = (double)BlankLinesChangeStep)]
        public IntSettingsOption MinNewLinesAfterDeclaration = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", BlankLinesGroupName, "Maximum lines after declaration", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed,
            ChangeStep = (double)BlankLinesChangeStep)]
        public IntSettingsOption MaxNewLinesAfterDeclaration = 1;
    }
}
