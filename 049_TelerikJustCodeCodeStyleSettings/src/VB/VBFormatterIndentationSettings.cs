using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
    /// <summary>
    /// Represents the VB formatter code style indentation settings.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VBFormatterIndentationSettings : IStandardDiffMergeStrategy
    {
        public const string IdentationGroupName = "Indentation";

        /// <summary>
        /// "Indent anonymous class/array/object initializer body" setting;
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent anonymous class/array/object initializer body")]
        public LearnableBoolCodeStyleOption InitializersBodyIndent = true;

        /// <summary>
        /// "Indent anonymous class/array/object initializer braces" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent anonymous class/array/object initializer braces")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption BraceIndent = false;

        /// <summary>
        /// "Indent block contents" setting;
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent block contents")]
        public LearnableBoolCodeStyleOption BlockIndent = true;

        /// <summary>
        /// "Indent case contents" setting;
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent case contents")]
        public LearnableBoolCodeStyleOption CaseIndent = true;

        /// <summary>
        /// "Indent case labels" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent case labels")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CaseLabelIndent = true;

        /// <summary>
        /// "Indent goto labels in leftmost column" setting;
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent goto labels in leftmost column")]
        public LearnableBoolCodeStyleOption LabelLeftIndent = false;

        /// <summary>
        /// "Indent lines in multi line statements" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Indent lines in multi line statements")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption NextLineIndent = false;

        /// <summary>
        /// "Align multiline call arguments" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Align multiline call arguments")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArgumentIndent = true;

        /// <summary>
        /// "Align multiline method parameters" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", IdentationGroupName, "Align multiline method parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParameterIndent = true;
    }
}
