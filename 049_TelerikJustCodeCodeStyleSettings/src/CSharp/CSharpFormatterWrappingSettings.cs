/*
 * Holds the C# wrapping preferences as public fields. Each field carries UI metadata that places
 * it in one shared "Wrapping" group, and a data-contract member marker so it can be serialized.
 * Defaults are assigned from plain bool, int and WrapStyle values, which relies on implicit
 * conversions into the option wrapper types. Most enum defaults pair an indent mode (Indent or
 * IndentAtColumn) with a trigger (WhenNeeded or WrapAllWhenNeeded), and some add FirstIncluded.
 * The class has no methods, so callers and the settings UI read and write the fields directly, in
 * any order.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Personal;
using Telerik.JustCode.CodeStyleSettings.Personal.Extenders;
using Telerik.JustCode.CodeStyleSettings.Personal.Settings;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
    /// <summary>
    /// No DataMember sets a Name, so each field is stored under its own field name, and renaming a
    /// field changes its stored key. DataContractSerializer does not run field initializers when it
    /// reads, so a member missing from the input keeps its type's default, not the value written
    /// here.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CSharpFormatterWrappingSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Every option below passes this constant as its group name. Callers compiled against a
        /// public const embed its value, so changing it requires rebuilding those callers.
        /// </summary>
        public const string WrappingGroupName = @"Wrapping";

        /// <summary>
        /// Only the two initializer options attach this mask as UserData. The attribute stores it,
        /// and whatever reads that UserData decides what to do with the three flags.
        /// </summary>
        const WrapStyle InvalidInitializersWrapStylesOptions = WrapStyle.Indent | WrapStyle.IndentAtColumn | WrapStyle.FirstIncluded;

        /// <summary>
        /// EmitDefaultValue is false here and on every other member, so a field holding its type's
        /// default value (null for a reference type) is left out of the serialized output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Enable code wrapping")]
        public LearnableBoolCodeStyleOption EnableCodeWrapping = true;

        /// <summary>
        /// The numeric metadata limits the editor to 0 through 9999 in steps of 1, and the default
        /// of 9999 sits at the top of that range.
        /// </summary>
        [NumericCodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Max line length", AllowEmptyPreview=true, MinValue = 0, MaxValue = 9999, ChangeStep = 1)]
        [DataMember(EmitDefaultValue = false)]
        public IntSettingsOption MaxLineLength = 9999;

        /// <summary>
        /// This is a plain on/off option. Its metadata sets AllowEmptyPreview, as MaxLineLength's
        /// does and the other options' do not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Preserve new lines when wrapping", AllowEmptyPreview=true)]
        public LearnableBoolCodeStyleOption PreserveNewLinesWhenWrapping = true;
        
        /// <summary>
        /// Like the other boolean options, this defaults to true through the implicit conversion
        /// from bool.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Place each statement on a new line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption StatementWrap = true;

        /// <summary>
        /// This is the only enum default with no indent flag: WhenNeeded alone. It and
        /// WrapObjectInitializerClause are the only options that carry the initializer mask.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Anonymous class initializers", UserData = InvalidInitializersWrapStylesOptions)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapAnonymousClassInitializerClause = WrapStyle.WhenNeeded;

        /// <summary>
        /// The label "Wrap" repeats across the enum options, and SubGroupName is what tells them
        /// apart in the UI group.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Arithmetic and conditional operators")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapInfixExpressionClause = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Assignment operators")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapAssignmentClause = WrapStyle.Indent | WrapStyle.WhenNeeded;

        /// <summary>
        /// This default combines Indent, WhenNeeded and FirstIncluded. Indent and FirstIncluded are
        /// also part of InvalidInitializersWrapStylesOptions, which this option's UserData carries.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Array/collection/object initializers", UserData = InvalidInitializersWrapStylesOptions)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapObjectInitializerClause = WrapStyle.Indent | WrapStyle.WhenNeeded | WrapStyle.FirstIncluded;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Array arguments")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapArrayArgumentsClause = WrapStyle.Indent | WrapStyle.WhenNeeded;

        /// <summary>
        /// This uses WrapAllWhenNeeded instead of WhenNeeded, as the chaining, 'where' clause and
        /// constraint options do.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Attribute(s) arguments")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapAttributesArgumentsClause = WrapStyle.Indent | WrapStyle.WrapAllWhenNeeded;

        /// <summary>
        /// IndentAtColumn combined with WrapAllWhenNeeded is the same default that both 'where'
        /// constraint options use.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Chained method invocations")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodChainingCalls = WrapStyle.IndentAtColumn | WrapStyle.WrapAllWhenNeeded;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "'for' statement header")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapForStatementHeaderClause = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "LINQ clauses")]
       [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapLinqClauses = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Method declaration type parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodDeclarationTypeParametersClause = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Method declaration parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodDeclarationParametersClause = WrapStyle.Indent | WrapStyle.WhenNeeded;

        /// <summary>
        /// The field name says Bounds while the label says 'where' clause. This option and its
        /// type-declaration counterpart are the only ones to add FirstIncluded to Indent and
        /// WrapAllWhenNeeded.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Method declaration 'where' clause")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodDeclarationBoundsClause = WrapStyle.Indent | WrapStyle.FirstIncluded | WrapStyle.WrapAllWhenNeeded;
        
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Method declaration 'where' constraints")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodDeclarationBoundsConstraintClause = WrapStyle.IndentAtColumn | WrapStyle.WrapAllWhenNeeded;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Method invocation type arguments")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodInvocationTypeArgumentsClause = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        /// <summary>
        /// The trailing 1 is part of the field name and therefore of the serialized key, so
        /// changing it breaks reading of previously stored values.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Method invocation arguments")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapMethodInvocationArgumentsClause1 = WrapStyle.Indent | WrapStyle.WhenNeeded;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Ternary operators")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapTernaryOperator = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Type declaration type parameters")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapClassDeclarationTypeParametersClause = WrapStyle.IndentAtColumn | WrapStyle.WhenNeeded;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Type declaration extends/implements clause")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapClassDeclarationsExtendsClause = WrapStyle.Indent | WrapStyle.WhenNeeded;

        /// <summary>
        /// This mirrors WrapMethodDeclarationBoundsClause for type declarations and has the same
        /// three-flag default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Type declaration 'where' clause")]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapClassDeclarationBoundsClause = WrapStyle.Indent | WrapStyle.FirstIncluded | WrapStyle.WrapAllWhenNeeded;

        /// <summary>
        /// This mirrors WrapMethodDeclarationBoundsConstraintClause for type declarations, with
        /// IndentAtColumn and WrapAllWhenNeeded.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", WrappingGroupName, "Wrap", SubGroupName = "Type declaration 'where' constraints")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<WrapStyle> WrapClassDeclarationBoundsConstraintClause = WrapStyle.IndentAtColumn | WrapStyle.WrapAllWhenNeeded;
        
    }
}
