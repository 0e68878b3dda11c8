/*
 * Holds the Less new-line options, all of them in the New Lines group of the LessCodeStyles page,
 * with each initializer as the default. By default declarations keep their layout and every other
 * construct stays on one line.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Less
{
    [DataContract(Namespace = "")]
    public class LessFormatterNewLineSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Every field's metadata uses this name, so changing it moves all of the fields to another
        /// group together.
        /// </summary>
        public const string NewLinesGroupName = "New Lines";

        /// <summary>
        /// PreserveManual is 0, the same value as Ignore and Expand, so by default declarations
        /// keep the line breaks they have.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Rule declarations")]
        public LearnableEnumCodeStyleOption<CssRulesetDeclarationFormatting> DeclarationsFormattingOption = CssRulesetDeclarationFormatting.PreserveManual;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep operations on one line")]
        public LearnableBoolCodeStyleOption FormatOperationsInOneLineOption = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep property declarations on one line")]
        public LearnableBoolCodeStyleOption FormatPropertyDeclarationInOneLineOption = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep function calls on one line")]
        public LearnableBoolCodeStyleOption FormatFunctionExpressionInOneLineOption = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep mixin guards on one line")]
        public LearnableBoolCodeStyleOption FormatMixinGuardsInOneLineOption = true;

        /// <summary>
        /// Covers the arguments of a mixin call such as '.m(1, 2)'.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep mixin call arguments on one line")]
        public LearnableBoolCodeStyleOption FormatMixinArgumentsInOneLineOption = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep mixin parameters on one line")]
        public LearnableBoolCodeStyleOption FormatMixinParametersInOneLineOption = true;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", NewLinesGroupName, "Keep variable declarations on one line")]
        public LearnableBoolCodeStyleOption FormatVariableDeclarationInOneLineOption = true;
    }
}
