/*
 * Holds the C# formatter's brace placement options under the "Brace Positions" UI group, each a
 * data member whose initializer gives its default. Every BracePosition field defaults to
 * BracePosition.NextLine, and every bool option defaults to false except BlockContentsIndent.
 * Initializers, anonymous methods and anonymous classes each get three options: a bool for
 * formatting a single-line body, a brace position and a bool for indenting at that construct.
 * Lambda expressions get only a brace position.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using System;
namespace Telerik.JustCode.CodeStyleSettings.CSharp {
    [DataContract(Namespace = "")]
    public class CSharpFormatterBracePositionSettings : IStandardDiffMergeStrategy {
        /// <summary>
        /// This is public so other code can refer to the same group label; changing the string
        /// moves every option here into a differently named UI group.
        /// </summary>
        public const string BracePositionsGroupName = "Brace Positions";

        /// <summary>
        /// Like every member here, this option is serialized under its field name and omitted while
        /// it holds its type's default value, so renaming a field stops stored settings from being
        /// read back into it.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Format empty blocks or blocks with only one statement inside, on a single line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption FormatSimpleBlocksOnSingleLine = false;
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Format array, object and collection initializers, if placed on a single line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption FormatSingleLineInitializers = false;
        /// <summary>
        /// This defaults to true, the only bool in this group that starts on; its label ties it to
        /// brace positions that are next line indented.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Indent block contents when brace positions are next line indented")]
        public LearnableBoolCodeStyleOption BlockContentsIndent = true;

        /// <summary>
        /// This is paired with FormatSingleLineInitializers above and IndentAtInitializer below,
        /// and the three together set how initializer braces are laid out.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Array, object and collection initializer")]
        public LearnableEnumCodeStyleOption<BracePosition> ArrayObjectAndCollectionInitializerBracePosition = BracePosition.NextLine;
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Indent at initializer")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption IndentAtInitializer = false;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Namespace")]
        public LearnableEnumCodeStyleOption<BracePosition> NamespaceBracePosition = BracePosition.NextLine;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Type")]
        public LearnableEnumCodeStyleOption<BracePosition> TypeBracePosition = BracePosition.NextLine;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Method")]
        public LearnableEnumCodeStyleOption<BracePosition> MethodBracePosition = BracePosition.NextLine;
        /// <summary>
        /// This is the first of the anonymous method options; AnonymousMethodBracePosition and
        /// IndentAtAnonymousMethod follow it.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Format anonymous method body, if placed on a single line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption FormatSingleLineAnonymousMethods = false;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Anonymous method")]
        public LearnableEnumCodeStyleOption<BracePosition> AnonymousMethodBracePosition = BracePosition.NextLine;
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Indent at anonymous method")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption IndentAtAnonymousMethod = false;
        /// <summary>
        /// Lambda expressions have a brace position only, with no single-line or indent-at
        /// companion option in this class.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Lambda expression")]
        public LearnableEnumCodeStyleOption<BracePosition> LambdaExpressionBracePosition = BracePosition.NextLine;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Property")]
        public LearnableEnumCodeStyleOption<BracePosition> PropertyBracePosition = BracePosition.NextLine;
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Indexer")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<BracePosition> IndexerBracePosition = BracePosition.NextLine;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Accessor")]
        public LearnableEnumCodeStyleOption<BracePosition> AccessorBracePosition = BracePosition.NextLine;
        /// <summary>
        /// Case label braces and switch statement braces are separate options, so each takes its
        /// own BracePosition value.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Case label")]
        public LearnableEnumCodeStyleOption<BracePosition> CaseLabelBracePosition = BracePosition.NextLine;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Switch statement")]
        public LearnableEnumCodeStyleOption<BracePosition> SwitchStatementBracePosition = BracePosition.NextLine;
        /// <summary>
        /// These are the anonymous class options: single-line formatting, brace position and
        /// indent-at, in the same shape as the anonymous method options.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Format anonymous class body, if placed on a single line")]
        public LearnableBoolCodeStyleOption FormatSingleLineAnonymousClasses = false;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Anonymous class")]
        public LearnableEnumCodeStyleOption<BracePosition> AnonymousClassBracePosition = BracePosition.NextLine;
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Indent at anonymous class")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption IndentAtAnonymousClass = false;
        /// <summary>
        /// This option is labelled just "Blocks"; like the other positions here, it takes a
        /// BracePosition value through the option wrapper and defaults to NextLine.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", BracePositionsGroupName, "Blocks")]
        public LearnableEnumCodeStyleOption<BracePosition> BlocksBracePosition = BracePosition.NextLine;
    }
}
