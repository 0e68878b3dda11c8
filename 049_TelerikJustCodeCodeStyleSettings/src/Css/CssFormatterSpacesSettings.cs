/*
 * Declares the CSS formatter's spacing options as data-contract fields of spacing counts. Each
 * field is serialized under its own name and tagged with UI metadata. That metadata places the
 * field on the CSS code styles page, under the spacing group and one of four subgroups, with the
 * same numeric range and step. Defaults favour one space after a separator and none before it,
 * while the brace and selector-parenthesis options start at one on both sides.
 */
using System.Runtime.Serialization;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.Css
{
    [DataContract(Namespace = "")]
    public class CssFormatterSpacesSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Public so other code can name the top-level group, while the four subgroup names below
        /// stay private to this class.
        /// </summary>
        public const string SpacingGroupName = "Spacing";
        private const string BlocksGroupName = "Blocks";
        private const string CommasSpacingGroupName = "Commas";
        private const string DeclarationsSpacingGroupName = "Declarations";
        private const string ParenthesisInSelectorsSpacingGroupName = "Parentheses in selectors";

        /// <summary>
        /// These three constants feed MinValue, MaxValue and ChangeStep of every option in this
        /// class, so changing one here moves the bounds of all ten fields together; for example, a
        /// count of 101 falls outside the declared 0 to 100 range.
        /// </summary>
        private const int MinSpacesAllowed = 0;
        private const int MaxSpacesAllowed = 100;
        private const int SpacesChangeStep = 1;

        /// <summary>
        /// With EmitDefaultValue set to false, the serializer leaves the member out whenever it
        /// holds its type's default value. The integer literal becomes an IntSettingsOption through
        /// implicit conversion.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, BlocksGroupName, "Before open brace", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeOpenBrace = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, BlocksGroupName, "After open brace", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterOpenBrace = 1;

        /// <summary>
        /// Comma spacing defaults to zero before and one after, and the colon and semicolon pairs
        /// below repeat that zero-then-one pattern.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, CommasSpacingGroupName, "Before comma", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeCommas = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, CommasSpacingGroupName, "After comma", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterCommas = 1;

        /// <summary>
        /// The colon and semicolon options share the declarations subgroup, so they are listed
        /// together under that heading.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, DeclarationsSpacingGroupName, "Before colon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeColons = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, DeclarationsSpacingGroupName, "After colon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterColons = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, DeclarationsSpacingGroupName, "Before semicolon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeSemicolons = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, DeclarationsSpacingGroupName, "After semicolon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterSemicolons = 1;

        /// <summary>
        /// Unlike the separator pairs, both parenthesis options default to one, matching the two
        /// brace options at the top.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, ParenthesisInSelectorsSpacingGroupName, "Before parenthesis in selectors", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeParenthesisInSelectors = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("CssCodeStyles", SpacingGroupName, ParenthesisInSelectorsSpacingGroupName, "After parenthesis in selectors", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterParenthesisInSelectors = 1;
    }
}
