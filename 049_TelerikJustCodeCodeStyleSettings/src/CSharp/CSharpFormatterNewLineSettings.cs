/*
 * Holds the C# formatter's new-line options under the "New Lines" UI group, each placed in a
 * subgroup for attributes, properties, keywords, parentheses, array brackets, nested single
 * statements or constructor initializers. The four-argument form of CodeStyleOptionUIMetadata
 * carries the group, subgroup and label in that order. Next to the serializable bool options, a
 * set of public bool constants fixes some new-line choices to true at compile time.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
namespace Telerik.JustCode.CodeStyleSettings.CSharp {
    [DataContract(Namespace = "")]
    public class CSharpFormatterNewLineSettings : IStandardDiffMergeStrategy {
        /// <summary>
        /// Only NewLinesGroupName is public; the subgroup names are private constants that are
        /// passed as attribute arguments.
        /// </summary>
        public const string NewLinesGroupName = "New Lines";
        private const string NewLineOptionsForAttributesGroupName = "New line options for attributes";
        private const string NewLineOptionsForPropertiesGroupName = "New line options for properties";
        private const string NewLineOptionsForKeywordsGroupName = "New line options for keywords";
        private const string ParenthesisPositionGroupName = "Parenthesis position";
        private const string BracketsPositionGroupName = "Array brackets position";
        private const string SimpleStatementPositionGroupName = "Single statement position when nested in other statement";
        private const string ConstructorInitializerGroupName = "Constructor initializers position";
        private const string OtherNewLineOptions = "Other new lines";
        /// <summary>
        /// These constants are not data members, so they are never saved or loaded and cannot
        /// differ per user. Because they are public const, their values are copied into any
        /// assembly compiled against them, and that assembly must be rebuilt if one of them
        /// changes.
        /// </summary>
        public const bool NamespaceNewline = true;
        public const bool TypeNewline = true;
        public const bool MethodNewline = true;
        public const bool PropertyNewline = true;
        public const bool GetterNewline = true;
        public const bool BlockNewline = true;
        public const bool BracesOnOwnLine = true;


        /// <summary>
        /// The label, "Place each attribute on a separate line", is what the UI shows for this
        /// option. The field name is the stored key and must stay unchanged for existing settings
        /// to load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForAttributesGroupName, "Place each attribute on a separate line")]
        public LearnableBoolCodeStyleOption AttributesOnSingleLine = true;
        /// <summary>
        /// This is one of only two options in this class that default to false; the other is
        /// ConstructorInitializerOnNewLine.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForPropertiesGroupName, "Place auto-implemented properties body on a separate line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AutoImplementedPropertiesOnSeparateLine = false;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForPropertiesGroupName, "Place one-line accessor bodies on a separate line")]
        public LearnableBoolCodeStyleOption OneLineAccessorBodiesOnSeparateLine = true;
        /// <summary>
        /// The keyword subgroup holds four separate flags, for else, catch, finally and while, and
        /// all of them default to true.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"else\" on new line")]
        public LearnableBoolCodeStyleOption ElseNewline = true;
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"catch\" on new line")]
        public LearnableBoolCodeStyleOption CatchNewline = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"finally\" on new line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption FinallyNewline = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"while\" on new line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption WhileNewLine = true;
        /// <summary>
        /// The parenthesis and bracket subgroups each pair an opening option with a closing option,
        /// so the two ends can be set separately.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, ParenthesisPositionGroupName, "Place opening parenthesis on the same line as identifier")]
        public LearnableBoolCodeStyleOption OpeningParanthesisOnSameLineAsIdentifier = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, ParenthesisPositionGroupName, "Place closing parenthesis on the same line as identifier")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ClosingParanthesisOnSameLineAsLastParameter = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, BracketsPositionGroupName, "Place opening brackets on the same line as identifier")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OpeningBracketsOnSameLineAsIdentifier = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, BracketsPositionGroupName, "Place closing brackets on the same line as last argument")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ClosingBracketsOnSameLineAsLastArgument = true;
        /// <summary>
        /// Nested single statements have a general flag and a separate flag for statements in a
        /// switch case body, and both are true by default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, SimpleStatementPositionGroupName, "Place single statement, nested in other statement, on a new line")]
        public LearnableBoolCodeStyleOption SimpleStatementOnNewLine = true;
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, SimpleStatementPositionGroupName, "Place single statement, nested in 'switch'-'case' body, on a new line")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption SimpleStatementInSwitchCaseOnNewLine = true;
        /// <summary>
        /// This defaults to false, while the indentation settings indent constructor initializers
        /// by default; the two are separate options.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", NewLinesGroupName, ConstructorInitializerGroupName, "Place constructor initializers on a new line")]
        public LearnableBoolCodeStyleOption ConstructorInitializerOnNewLine = false;
    }
}
