/*
 * Holds the general C# code style options as one serializable settings object, each public field a
 * data member whose initializer gives its default. The CodeStyleOptionUIMetadata attribute puts
 * each option under the "General" group of the "C#CodeStyles" page, with the label text it
 * carries. Block-usage options live in a nested object rather than in this group.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
namespace Telerik.JustCode.CodeStyleSettings.CSharp {
    [DataContract(Namespace = "")]
    public class CSharpCodeStyleGeneralSettings : IStandardDiffMergeStrategy {
        public const string GeneralGroupName = "General";
        private const string BlockUsageGroupName = "Block usage";

        /// <summary>
        /// EmitDefaultValue = false leaves a member out of the serialized data while it holds its
        /// type's default value, which is null for a reference type. The field name is the stored
        /// element name, so renaming a field changes the stored format.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, "Add documentation for generated members", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption AddDocumentation = false;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, "Adjust lines on autoformat", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption AdjustNewlines = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, "Adjust spaces on autoformat", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AdjustSpaces = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, "Use 'this' qualifier for field or member accesses", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<ArrangeThisQualifierBehavior> ArrangeThisQualifier = ArrangeThisQualifierBehavior.Always;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, "Use implicitly typed variable declarations", AllowEmptyPreview = true)]
        public LearnableEnumCodeStyleOption<UseImplicitlyTypedVariableBehavior> UseImplicitlyTypedVariable = UseImplicitlyTypedVariableBehavior.OnlyIfObvious;

        /// <summary>
        /// The nested object is written as a child member and is left out only while this field is
        /// null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public CSharpBlockUsageSettings BlockUsage = new CSharpBlockUsageSettings();
    }
}
