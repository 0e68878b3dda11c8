/*
 * Declares the CSS formatter's brace-placement options as data-contract fields, each carrying UI
 * metadata that files it under the CSS code styles page in the shared brace positions group.
 */
using System.Runtime.Serialization;

using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Css
{
    [DataContract(Namespace = "")]
    public class CssFormatterBracePositionSettings : IStandardDiffMergeStrategy
    {
        public const string BracePositionsGroupName = "Brace Positions";

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("CssCodeStyles", BracePositionsGroupName, "Format rules placed on a single line")]
        public LearnableBoolCodeStyleOption FormatRulesOnSingleLine = false;

        /// <summary>
        /// Defaults to next-line placement, and the enum value is wrapped into the learnable option
        /// by implicit conversion.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("CssCodeStyles", BracePositionsGroupName, "Blocks")]
        public LearnableEnumCodeStyleOption<BracePosition> BlocksBracePosition = BracePosition.NextLine;
    }
}
