/*
 * Holds the spacing options of the LessCodeStyles page. Each field is a count of spaces at one
 * place, and its initializer is the default count. All fields carry the same numeric metadata,
 * which gives the page the bounds 0 through 100, a step of 1 and permission for an empty preview.
 * The text after the group name (Blocks, Commas, Declarations and so on) sub-groups the fields
 * within Spacing, and the next text is the label shown.
 */
using System.Runtime.Serialization;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.Less
{
    [DataContract(Namespace = "")]
    public class LessFormatterSpacesSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Every field's metadata uses this name, so all the spacing options sit in one group.
        /// </summary>
        public const string SpacingGroupName = "Spacing";

        /// <summary>
        /// Zero is allowed so that a space can be removed entirely, as the fields that default to 0
        /// do.
        /// </summary>
        private const int MinSpacesAllowed = 0;
        /// <summary>
        /// These three constants are passed only to the metadata, as the bounds and step the page
        /// offers.
        /// </summary>
        private const int MaxSpacesAllowed = 100;
        private const int SpacesChangeStep = 1;

        /// <summary>
        /// The default 1 gives '.a {', and 0 gives '.a{'.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Blocks", "Before open brace", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeOpenBrace = 1;

        /// <summary>
        /// The default 1 puts one space after the brace, as in '{ color'.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Blocks", "After open brace", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterOpenBrace = 1;

        /// <summary>
        /// Together with AfterCommas, the defaults give 'a, b' for a selector list.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Commas", "Before comma", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeCommas = 0;

        /// <summary>
        /// Raising this to 2 would give 'a,  b'.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Commas", "After comma", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterCommas = 1;

        /// <summary>
        /// Together with AfterColons, the defaults give 'color: red'.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Declarations", "Before colon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeColons = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Declarations", "After colon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterColons = 1;

        /// <summary>
        /// Together with AfterSemicolons, the defaults give 'a: 1; b: 2' when declarations share a
        /// line.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Declarations", "Before semicolon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeSemicolons = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Declarations", "After semicolon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterSemicolons = 1;

        /// <summary>
        /// Both selector parenthesis fields default to 1, while the function, operation and mixin
        /// parentheses default to 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Parentheses in selectors", "Before parenthesis in selectors", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeParenthesisInSelectors = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Parentheses in selectors", "After parenthesis in selectors", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterParenthesisInSelectors = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Operators", "Before operator", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeOperators = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Operators", "After operator", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterOperators = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Operators", "Before relational operator", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeRelationalOperators = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Operators", "After relational operator", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterRelationalOperators = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Functions", "After open parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterOpenParenthesisInFunctions = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Functions", "Before close parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeCloseParenthesisInFunctions = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Operations", "After open parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterOpenParenthesisInOperations = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Operations", "Before close parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeCloseParenthesisInOperations = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "Before open parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeOpenParenthesisInMixins = 0;

        /// <summary>
        /// The defaults 0 here and below leave no space just inside the mixin parentheses.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "After open parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterOpenParenthesisInMixins = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "Before close parenthesis", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeCloseParenthesisInMixins = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "Before colon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeColonInMixins = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "After colon", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterColonInMixins = 1;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "Before comma", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption BeforeCommaInMixins = 0;

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", SpacingGroupName, "Mixins", "After comma", AllowEmptyPreview = true, MinValue = MinSpacesAllowed, MaxValue = MaxSpacesAllowed, ChangeStep = SpacesChangeStep)]
        public IntSettingsOption AfterCommaInMixins = 1;
    }
}
