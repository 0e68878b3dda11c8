/*
 * Declares five general VB formatting options as public fields: three on/off options and two that
 * pick an enum value. Each field carries a data contract member marker and UI metadata giving the
 * VBCodeStyles category, the General group and a label. Each default comes through an implicit
 * conversion from a bool or enum value to the option type.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
    /// <summary>
    /// The empty namespace keeps serialized elements out of any XML namespace. Only the DataMember
    /// fields are written, so the group-name constant never is. The data contract serializer does
    /// not run field initializers when reading, so a field that is absent from the stored data
    /// stays at its type's default rather than the value assigned here.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VBFormatterGeneralSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// This must stay a compile-time constant because each attribute below passes it as an
        /// argument. Changing it moves all five options to a new group name at once.
        /// </summary>
        public const string GeneralGroupName = "General";

        /// <summary>
        /// "Add documentation for generated members" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", GeneralGroupName, "Add documentation for generated members", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AddDocumentation = false;

        /// <summary>
        /// "Adjust lines on autoformat" setting;
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", GeneralGroupName, "Adjust lines on autoformat", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AdjustNewlines = false;

        /// <summary>
        /// "Adjust spaces on autoformat" setting;
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", GeneralGroupName, "Adjust spaces on autoformat", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption AdjustSpaces = false;

        /// <summary>
        /// "Use 'me' qualifier for field or member accesses" setting;
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", GeneralGroupName, "Use 'me' qualifier for field or member accesses", AllowEmptyPreview = true)]
        public LearnableEnumCodeStyleOption<ArrangeThisQualifierBehavior> ArrangeMeQualifier = ArrangeThisQualifierBehavior.Always;

        /// <summary>
        /// "Declarations" setting - "Use implicitly typed variable declarations";
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", GeneralGroupName, "Use implicitly typed variable declarations", AllowEmptyPreview = true)]
        public LearnableEnumCodeStyleOption<UseImplicitlyTypedVariableBehavior> UseImplicitlyTypedVariable 
            = UseImplicitlyTypedVariableBehavior.Always;
    }
}
