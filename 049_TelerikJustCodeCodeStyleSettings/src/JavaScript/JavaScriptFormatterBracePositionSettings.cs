/*
 * Holds the JavaScript brace-placement options as data-contract members. Each is a learnable
 * option that starts at BracePosition.SameLine, except one bool option that starts true. The field
 * initializers use the implicit conversions from BracePosition and bool, so every field gets its
 * own option object. EmitDefaultValue = false drops a member from serialized output only when it
 * is null. All options but BlocksBracePosition carry CodeStyleOptionUIMetadata naming the
 * JavaScriptCodeStyles page, the Brace Positions group and a label.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
    [DataContract(Namespace = "")]
    public class JavaScriptFormatterBracePositionSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// The attributes below spell the group as a literal with the same text instead of using
        /// this constant, so changing one leaves the other as it was.
        /// </summary>
        public const string BracePositionsGroupName = "Brace Positions";

        /// <summary>
        /// This is the only option here without a CodeStyleOptionUIMetadata attribute; it is still
        /// serialized like the rest.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BracePosition> BlocksBracePosition =
            BracePosition.SameLine;

        /// <summary>
        /// A bool option placed among the brace positions; its label ties it to next-line-indented
        /// braces, and it defaults to true through the bool conversion.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", 
            "Indent block contents when brace positions are next line indented")]
        public LearnableBoolCodeStyleOption BlockContentsIndent = true;

        /// <summary>
        /// Each remaining field follows the same pattern: its own option instance set to SameLine,
        /// which Learn and SetToLearnedValue can later move to the most frequent position seen in
        /// code.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Case label")]
        public LearnableEnumCodeStyleOption<BracePosition> CaseLabelBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Catch clause")]
        public LearnableEnumCodeStyleOption<BracePosition> CatchClauseBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Do-While statement")]
        public LearnableEnumCodeStyleOption<BracePosition> DoWhileStatementBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Finally clause")]
        public LearnableEnumCodeStyleOption<BracePosition> FinallyClauseBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "For statement")]
        public LearnableEnumCodeStyleOption<BracePosition> ForStatementBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "For each statement")]
        public LearnableEnumCodeStyleOption<BracePosition> ForeachStatementBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Function")]
        public LearnableEnumCodeStyleOption<BracePosition> FuntionBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "If and if-else statements")]
        public LearnableEnumCodeStyleOption<BracePosition> IfElseBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Object literal")]
        public LearnableEnumCodeStyleOption<BracePosition> ObjectLiteralBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Switch statement")]
        public LearnableEnumCodeStyleOption<BracePosition> SwitchStatementBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "Try statement")]
        public LearnableEnumCodeStyleOption<BracePosition> TryStatementBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "With statement")]
        public LearnableEnumCodeStyleOption<BracePosition> WithStatementBracePosition = BracePosition.SameLine;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", "Brace Positions", "While statement")]
        public LearnableEnumCodeStyleOption<BracePosition> WhileStatementBracePosition = BracePosition.SameLine;
    }
}
