/*
 * Holds the C# formatter's indentation options under the "Indentation" UI group as serializable
 * bool data members. Each defaults to true except LabelLeftIndent, which defaults to false.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
namespace Telerik.JustCode.CodeStyleSettings.CSharp {
    [DataContract(Namespace = "")]
    public class CSharpFormatterIndentationSettings : IStandardDiffMergeStrategy {
        /// <summary>
        /// This is public so other code can place options in the same group; the UI shows the
        /// string value, not the constant's name.
        /// </summary>
        public const string IdentationGroupName = "Indentation";

        /// <summary>
        /// Each option is serialized under its field name and skipped while at its type's default,
        /// so the field names are part of the stored format.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Indent case contents")]
        public LearnableBoolCodeStyleOption CaseIndent = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Indent case labels")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CaseLabelIndent = true;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Indent constructor initializers")]
        public LearnableBoolCodeStyleOption ConstructorInitializerIndent = true;
        /// <summary>
        /// This is the only option here that defaults to false, so placing goto labels in the
        /// leftmost column is off until it is turned on.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Indent goto labels in leftmost column")]
        public LearnableBoolCodeStyleOption LabelLeftIndent = false;
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Indent lines in multiline statements")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption NextLineIndent = true;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Indent nested 'using' statements")]
        public LearnableBoolCodeStyleOption NestedUsingsIndent = true;
        /// <summary>
        /// The three Align options that follow are named with Indent but labelled as alignment; the
        /// label is what the user sees, and the name is the stored key.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Align multiline call arguments")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArgumentIndent = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Align multiline method parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParameterIndent = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", IdentationGroupName, "Align multiline array arguments")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayArgumentIndent = true;
    }
}
