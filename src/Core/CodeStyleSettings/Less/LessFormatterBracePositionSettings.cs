/*
 * Holds the Less brace options. Each field's initializer is its default, and its metadata places
 * it in the Brace Positions group of the LessCodeStyles page.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Less
{
    [DataContract(Namespace = "")]
    public class LessFormatterBracePositionSettings : IStandardDiffMergeStrategy
    {
        public const string BracePositionsGroupName = "Brace Positions";

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", BracePositionsGroupName, "Format rules placed on a single line")]
        public LearnableBoolCodeStyleOption FormatRulesOnSingleLine = false;

        /// <summary>
        /// NextLine shares the value 1 with AllmanStyle, so by default a block's brace goes on its
        /// own line.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("LessCodeStyles", BracePositionsGroupName, "Blocks")]
        public LearnableEnumCodeStyleOption<BracePosition> BlocksBracePosition = BracePosition.NextLine;
    }
}
