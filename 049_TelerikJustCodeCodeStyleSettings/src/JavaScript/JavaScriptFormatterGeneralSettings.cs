/*
 * Declares two JavaScript formatting settings contracts. The first holds block-usage options that
 * all default to Always. The second holds two bool switches that default to true, plus a nested
 * block-usage object. Every option is a data member left out of output only when null, and carries
 * CodeStyleOptionUIMetadata placing it on the JavaScriptCodeStyles page.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
    [DataContract(Namespace = "")]
    public class JavaScriptBlockUsageSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Private and equal in text to the public GeneralGroupName below, but a separate constant;
        /// the attributes here pass both group names before the label.
        /// </summary>
        private const string GeneralGroupName = "General";
        private const string BlockUsageGroupName = "Block usage";

        /// <summary>
        /// Each block-usage option gets its own instance, initialized to Always through the
        /// implicit enum conversion.
        /// </summary>
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, BlockUsageGroupName,
             "Use blocks in if-else statements", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BlockUsageBehavior> IfStatements = BlockUsageBehavior.Always;

        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, BlockUsageGroupName,
            "Use blocks in for statements", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BlockUsageBehavior> ForStatements = BlockUsageBehavior.Always;

        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, BlockUsageGroupName,
            "Use blocks in foreach statements", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BlockUsageBehavior> ForEachStatements = BlockUsageBehavior.Always;

        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, BlockUsageGroupName,
            "Use blocks in while statements", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BlockUsageBehavior> WhileStatements = BlockUsageBehavior.Always;
        
        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, BlockUsageGroupName,
            "Use blocks in do statements", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BlockUsageBehavior> DoStatements = BlockUsageBehavior.Always;
    }

    [DataContract(Namespace = "")]
    public class JavaScriptFormatterGeneralSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Public, unlike the block-usage class's private copy of the same text.
        /// </summary>
        public const string GeneralGroupName = "General";

        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, "Adjust lines on autoformat", 
            AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AdjustNewlines = true;

        [CodeStyleOptionUIMetadata("JavaScriptCodeStyles", GeneralGroupName, "Adjust spaces on autoformat", 
            AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AdjustSpaces = true;

        /// <summary>
        /// Created eagerly so that a new settings object always has a non-null nested block-usage
        /// object to read and serialize.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public JavaScriptBlockUsageSettings BlockUsage = new JavaScriptBlockUsageSettings();
    }
}
