/*
 * Holds the C# formatter's spacing preferences as one serializable object, with one public field
 * for each spot in C# source where a space may or may not go. Every field is a
 * LearnableBoolCodeStyleOption set from a bool literal. Each field also carries a data member
 * mark, so it is persisted under its own field name, and a CodeStyleOptionUIMetadata attribute
 * that files it under the "Spacing" group, a subgroup and a label. The private string constants
 * only feed those attributes, so shared subgroup and label texts are written once. No method is
 * declared, so the values are read and written only through the public fields and through the
 * serializer that honours the data contract.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
    /// <summary>
    /// The empty contract namespace keeps serialized names unqualified, instead of using the
    /// namespace the data contract serializers derive from the CLR namespace, so moving the class
    /// to another namespace leaves its stored form unchanged. The class implements
    /// IStandardDiffMergeStrategy without adding any member for it.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CSharpFormatterSpacesSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// This is the only public constant in the class, so other code can refer to the top-level
        /// group by it. Every option below passes it as the second metadata argument, so changing
        /// the text moves all of them together.
        /// </summary>
        public const string SpacingGroupName = "Spacing";
        /// <summary>
        /// Subgroup texts are passed third to CodeStyleOptionUIMetadata. The SpacingForBracesFor
        /// prefix and the GroupName suffix mark no difference in use, because both kinds fill that
        /// same argument.
        /// </summary>
        private const string SpacingForBracesForAccessors = "Accessors";
        private const string SpacingForArraysGroupName = "Arrays";
        private const string SpacingForBracesForArrayInitializers = "Array initializers";
        /// <summary>
        /// Unlike its neighbours, this constant has neither the prefix nor the suffix, yet it fills
        /// the subgroup argument for the five anonymous-class options.
        /// </summary>
        private const string SpacingForAnonymousClasses = "Anonymous classes";
        private const string SpacingForBracesForAnonymousMethods = "Anonymous methods";
        private const string SpacingForBracesForCaseDefaultLabels = "Case & default labels";

        private const string SpacingForClassDeclarationGroupName = "Class declaration";
        private const string SpacingForConstructorInitializerGroupName = "Constructor initializer";

        private const string SpacingForBracesForExplicitLambda = "Explicit lambda expressions";
        private const string SpacingForBracesForImplicitLambda = "Implicit lambda expressions";
        private const string SpacingForBracesForIndexers = "Indexing properties";
        /// <summary>
        /// Despite the SpacingForBracesFor prefix, the "Methods" subgroup also holds the
        /// parenthesis and comma options for declarations and invocations, eleven entries in all.
        /// </summary>
        private const string SpacingForBracesForMethods = "Methods";
        private const string SpacingForBracesForNamespaces = "Namespaces";
        private const string SpacingForBracesForObjectInitializers = "Object initializers";
        private const string SpacingAroundOperatorsGroupName = "Operators";
        /// <summary>
        /// Shown as "Other blocks". Its four options and RemoveExtraSpace are the only ones in the
        /// class that set AllowEmptyPreview.
        /// </summary>
        private const string SpacingForBracesForBlocks = "Other blocks";
        private const string SpacingForParenthesizedKeywordsGroupName = "Parenthesized keywords";
        private const string SpacingForBracesForProperties = "Properties";
        private const string SpacingForBracesForSwitchStatements = "Switch statements";
        private const string SpacingForBracesForTypes = "Types";
        private const string SpacingForTypeParametersAndArgumentsGroupName = "Type parameters and arguments";

        /// <summary>
        /// Catch-all subgroup for dots, the namespace alias assignment, parameter parentheses,
        /// for-statement semicolons, keywords, expression parentheses and the extra-space rule.
        /// </summary>
        private const string OtherSpacingOptionsGroupName = "Other spacing options";
        /// <summary>
        /// Used by the three cast-expression parenthesis options. Despite the GroupName suffix, it
        /// is the same kind of value as the subgroup names above.
        /// </summary>
        private const string CastExpressionsGroupName = "Cast expressions";

        /// <summary>
        /// Label texts shared across subgroups. BeforeOpenBrace alone is used in thirteen
        /// subgroups, so editing one of these strings relabels the matching entry in each of them
        /// at once.
        /// </summary>
        private const string BeforeOpenBrace = "Before open brace";
        private const string AfterOpenBrace = "After open brace";
        private const string BeforeCloseBrace = "Before close brace";
        /// <summary>
        /// AfterCloseBrace labels only BlockSpaceAfterCloseBrace.
        /// </summary>
        private const string AfterCloseBrace = "After close brace";
        /// <summary>
        /// BeforeComma and AfterComma label the comma options of anonymous classes, array
        /// initializers, object initializers, and type parameters and arguments. Methods, arrays
        /// and class declarations spell out their own comma labels instead.
        /// </summary>
        private const string BeforeComma = "Before comma";
        private const string AfterComma = "After comma";

        /// <summary>
        /// Every field follows the same pattern. The metadata attribute takes a fixed first
        /// argument, then the group, subgroup and label. The DataMember attribute persists the
        /// field under its own name, so renaming a field changes the stored key. The initializer,
        /// converted from bool, is the value a newly constructed instance starts with.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForAccessors, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AccessorSpaceBeforeOpenBrace = true;

        /// <summary>
        /// EmitDefaultValue = false makes the serializer skip any member whose value equals the
        /// default of LearnableBoolCodeStyleOption, which is not the same thing as the bool given
        /// here. When a data contract serializer reads the object back it does not run field
        /// initializers, so a member missing from the data keeps that type default rather than this
        /// initializer. The label covers one-line auto-implemented properties such as { get; set;
        /// }, and true asks for a space after "get;".
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForAccessors, "After semicolon in one-line auto-implemented properties")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AccessorSpaceAfterSemicolon = true;

        /// <summary>
        /// Anonymous classes have five spacing points: before and after the open brace, before the
        /// close brace, and each side of a comma. Only the before-comma option defaults to false,
        /// so the defaults together describe new { A = 1, B = 2 }.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForAnonymousClasses, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousClassSpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForAnonymousClasses, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousClassSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForAnonymousClasses, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousClassSpaceBeforeCloseBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForAnonymousClasses, BeforeComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousClassSpaceBeforeComma = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForAnonymousClasses, AfterComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousClassSpaceAfterComma = true;

        /// <summary>
        /// Anonymous methods have brace options only, with no comma entries. All three default to
        /// true, which describes delegate { return x; }.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForAnonymousMethods, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousMethodSpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForAnonymousMethods, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousMethodSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForAnonymousMethods, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AnonymousMethodSpaceBeforeCloseBrace = true;

        /// <summary>
        /// The array subgroup covers brackets and index commas. Every option defaults to false
        /// except the after-comma one, which gives a[i, j]. No option covers a space after the
        /// closing bracket.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForArraysGroupName, "Before opening bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayOpenBracketSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForArraysGroupName, "After opening bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayOpenBracketSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForArraysGroupName, "Before closing bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayCloseBracketSpaceBefore = false;

        /// <summary>
        /// Commas inside an array index have their own pair of fields, separate from the array
        /// initializer commas. Compare a[i, j] with new[] { 1, 2 }.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForArraysGroupName, "Before comma in array index")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayCommaInIndexSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForArraysGroupName, "After comma in array index")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayCommaInIndexSpaceAfter = true;

        /// <summary>
        /// Array initializers repeat the anonymous-class set of five, with before-comma the only
        /// false default, giving new[] { 1, 2 }.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForArrayInitializers, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayInitializerSpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForArrayInitializers, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayInitializerSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForArrayInitializers, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayInitializerSpaceBeforeCloseBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForArrayInitializers, BeforeComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayInitializerSpaceBeforeComma = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForArrayInitializers, AfterComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ArrayInitializerSpaceAfterComma = true;

        /// <summary>
        /// The case and default labels subgroup holds this single option, labelled with the shared
        /// before-open-brace text.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForCaseDefaultLabels, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CaseAndDefaultLabelSpaceBeforeOpenBrace = true;

        /// <summary>
        /// All three cast options default to false, so the defaults describe (int)x, with nothing
        /// inside either parenthesis and nothing between the close parenthesis and the operand. No
        /// option covers a space before the open parenthesis of a cast.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, CastExpressionsGroupName, "After open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CastExpressionSpaceAfterOpenParenthesis = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, CastExpressionsGroupName, "Before close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CastExpressionSpaceBeforeCloseParenthesis = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, CastExpressionsGroupName, "After close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CastExpressionSpaceAfterCloseParenthesis = false;

        /// <summary>
        /// The class declaration colon defaults to a space on both sides, while the comma gets a
        /// space only after it, which describes class A : B, IC.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForClassDeclarationGroupName, "Before colon in class declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ClassDeclarationColonSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForClassDeclarationGroupName, "After colon in class declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ClassDeclarationColonSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForClassDeclarationGroupName, "Before comma in class declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ClassDeclarationCommaSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForClassDeclarationGroupName, "After comma in class declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ClassDeclarationCommaSpaceAfter = true;

        /// <summary>
        /// The constructor initializer colon defaults to a space on both sides, as in C() : base().
        /// This subgroup has no comma option.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForConstructorInitializerGroupName, "Before colon in constructor initializer")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ConstructorInitializerColonSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForConstructorInitializerGroupName, "After colon in constructor initializer")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ConstructorInitializerColonSpaceAfter = true;

        /// <summary>
        /// The explicit and implicit lambda subgroups each hold only the pair inside the braces,
        /// with no before-open-brace entry. The option labelled for the space after =&gt; is
        /// OperatorLambdaSpaceAfter in the operators subgroup.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForExplicitLambda, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ExplicitLambdaSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForExplicitLambda, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ExplicitLambdaSpaceBeforeCloseBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForImplicitLambda, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ImplicitLambdaSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForImplicitLambda, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ImplicitLambdaSpaceBeforeCloseBrace = true;

        /// <summary>
        /// The "Indexing properties" subgroup holds only this option.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForIndexers, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption IndexerSpaceBeforeOpenBrace = true;

        /// <summary>
        /// The Methods subgroup has one brace option, then five parenthesis and comma options for
        /// declarations and another five for invocations. The defaults put a space only after
        /// commas, giving void M(int a, int b) and M(1, 2).
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodBodySpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "Before open parenthesis in declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodOpenParenthesisInDeclarationSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "After open parenthesis in declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodOpenParenthesisInDeclarationSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "Before close parenthesis in declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodCloseParenthesisInDeclarationSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "Before comma in declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodCommaInDeclarationSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "After comma in declaration")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodCommaInDeclarationSpaceAfter = true;

        /// <summary>
        /// The invocation options are separate fields from the declaration ones above, so calls can
        /// be spaced differently from declarations. Each pair starts with the same default as its
        /// declaration counterpart.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "Before open parenthesis in invocation")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodOpenParenthesisInInvocationSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "After open parenthesis in invocation")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodOpenParenthesisInInvocationSpaceAfter = false;

        /// <summary>
        /// In both declarations and invocations, close parentheses have only a before option.
        /// Spacing after them has no entry in the Methods subgroup.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "Before close parenthesis in invocation")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodCloseParenthesisInInvocationSpaceBefore = false;
        
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "Before comma in invocation")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodCommaInInvocationSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForMethods, "After comma in invocation")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption MethodCommaInInvocationSpaceAfter = true;

        /// <summary>
        /// The Namespaces subgroup holds only this option.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForNamespaces, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption NamespaceBodySpaceBeforeOpenBrace = true;

        /// <summary>
        /// Object initializers repeat the five-point brace and comma set, with before-comma the
        /// only false default, which gives new P { X = 1, Y = 2 }.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForObjectInitializers, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ObjectInitializerSpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForObjectInitializers, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ObjectInitializerSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForObjectInitializers, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ObjectInitializerSpaceBeforeCloseBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForObjectInitializers, BeforeComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ObjectInitializerSpaceBeforeComma = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForObjectInitializers, AfterComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ObjectInitializerSpaceAfterComma = true;

        /// <summary>
        /// Every entry in the operators subgroup defaults to true, and each operator kind has
        /// separate before and after fields, twenty-four in all. The defaults describe a = b + c *
        /// d, x == y &amp;&amp; z, p ?? q, c ? a : b and x =&gt; x.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before assignment operator")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AssignmentOperatorSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After assignment operator")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AssignmentOperatorSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before equality operator (==, !=)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorEqualitySpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After equality operator (==, !=)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorEqualitySpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before conditional logical operator (&&, ||)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorConditionalLogicalSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After conditional logical operator (&&, ||)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorConditionalLogicalSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before additive operator (+, -)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorAdditiveSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After additive operator (+, -)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorAdditiveSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before multiplicative operator (*, /, %)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorMultiplicativeSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After multiplicative operator (*, /, %)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorMultiplicativeSpaceAfter = true;

        /// <summary>
        /// The relational labels list &lt; and &gt;, the same characters used by type argument
        /// brackets. Those brackets have their own fields in the type parameters subgroup, which
        /// default to no space.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before relational operator (<, >, <=, >=)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorRelationalSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After relational operator (<, >, <=, >=)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorRelationalSpaceAfter = true;

        /// <summary>
        /// "Logical" here means the single-character &amp;, | and ^, kept apart from the
        /// conditional &amp;&amp; and || options above.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before logical operator (&, |, ^)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorLogicalSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After logical operator (&, |, ^)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorLogicalSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before shift operator (<<, >>)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorShiftSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After shift operator (<<, >>)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorShiftSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before null coalescing operator (??)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorNullCoalescingSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After null coalescing operator (??)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorNullCoalescingSpaceAfter = true;

        /// <summary>
        /// The ternary operator has separate fields for its question mark and its colon. Both are
        /// also separate from the colons in class declarations, constructor initializers and type
        /// parameter constraints.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before question-mark in ternary operator (?)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption QuestionMarkInTernaryOperatorSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After question-mark in ternary operator (?)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption QuestionMarkInTernaryOperatorSpaceAfter = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before colon in ternary operator (:)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ColonInTernaryOperatorSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After colon in ternary operator (:)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ColonInTernaryOperatorSpaceAfter = true;

        /// <summary>
        /// Labelled for the =&gt; token. The lambda brace subgroups cover only the inside of the
        /// braces.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Before lambda operator (=>)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorLambdaSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "After lambda operator (=>)")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption OperatorLambdaSpaceAfter = true;

        /// <summary>
        /// Together with RemoveExtraSpace, these four block options are the only attributes in the
        /// class that set AllowEmptyPreview = true.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForBlocks, BeforeOpenBrace, AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption BlockSpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForBlocks, AfterOpenBrace, AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption BlockSpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForBlocks, BeforeCloseBrace, AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption BlockSpaceBeforeCloseBrace = true;

        /// <summary>
        /// This is the only after-close-brace option in the class and the only block option that
        /// defaults to false.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForBlocks, AfterCloseBrace, AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption BlockSpaceAfterCloseBrace = false;

        /// <summary>
        /// In the parenthesized keywords subgroup, if, while, for, foreach, catch, using, lock,
        /// typeof, sizeof and fixed each get an after-open and a before-close field, twenty in all.
        /// Every one defaults to false, so nothing sits just inside the parentheses, as in (x).
        /// None covers the space between the keyword and its parenthesis; the nearest label is
        /// KeywordSpace's "After keywords".
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After if open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption IfOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before if close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption IfCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After while open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption WhileOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before while close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption WhileCloseParenthesisSpaceBefore = false;

        /// <summary>
        /// The for options cover only the parentheses. Spacing around the header's semicolons is
        /// set by SemicolonsInForHeaderSpaceBefore and SemicolonsInForHeaderSpaceAfter in the
        /// other-options subgroup.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After for open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ForOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before for close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ForCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After foreach open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ForEachOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before foreach close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ForEachCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After catch open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CatchOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before catch close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption CatchCloseParenthesisSpaceBefore = false;
        
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After using open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption UsingOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before using close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption UsingCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After lock open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption LockOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before lock close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption LockCloseParenthesisSpaceBefore = false;

        /// <summary>
        /// typeof, sizeof and fixed sit in the same subgroup as the statement keywords and follow
        /// the same pair pattern.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After typeof open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeofOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before typeof close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeofCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After sizeof open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption SizeofOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before sizeof close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption SizeofCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "After fixed open parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption FixedOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForParenthesizedKeywordsGroupName, "Before fixed close parenthesis")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption FixedCloseParenthesisSpaceBefore = false;

        /// <summary>
        /// Properties get the three brace points but no after-close option. Spacing between
        /// accessors in one-line auto-implemented properties is set by AccessorSpaceAfterSemicolon.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForProperties, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption PropertySpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForProperties, AfterOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption PropertySpaceAfterOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForProperties, BeforeCloseBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption PropertySpaceBeforeCloseBrace = true;

        /// <summary>
        /// The switch statements subgroup and the types subgroup each hold a single
        /// before-open-brace option.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForSwitchStatements, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption SwitchStatementSpaceBeforeOpenBrace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForBracesForTypes, BeforeOpenBrace)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeSpaceBeforeOpenBrace = true;

        /// <summary>
        /// Type parameters, as in class C&lt;T&gt;, and type arguments, as in List&lt;int&gt;, have
        /// separate angle bracket fields, all false by default. The subgroup has a single comma
        /// pair, named for type parameters, which defaults to a space after only, giving
        /// Dictionary&lt;K, V&gt;.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, "After open type parameter angle bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeParametersOpenAngleBracketSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, "Before close type parameter angle bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeParametersCloseAngleBracketSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, "After open type argument angle bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeArgumentsOpenAngleBracketSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, "Before close type argument angle bracket")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeArgumentsCloseAngleBracketSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, BeforeComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeParameterCommaSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, AfterComma)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeParameterCommaSpaceAfter = true;

        /// <summary>
        /// The constraint colon defaults to a space on both sides, as in where T : class.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, "Before type parameter constraint colon")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeParameterConstraintColonSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, SpacingForTypeParametersAndArgumentsGroupName, "After type parameter constraint colon")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption TypeParameterConstraintColonSpaceAfter = true;

        /// <summary>
        /// Both dot options default to false, which describes a.b.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Before dot")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption DotSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "After dot")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption DotSpaceAfter = false;

        /// <summary>
        /// The alias assignment in using A = B; has its own pair, separate from
        /// AssignmentOperatorSpaceBefore and AssignmentOperatorSpaceAfter. Both default to true.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Before assignment operator in namespace alias directive")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AssignmentOperatorInNamespaceAliasSpaceBefore = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "After assignment operator in namespace alias directive")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption AssignmentOperatorInNamespaceAliasSpaceAfter = true;

        /// <summary>
        /// These four parameter parenthesis fields are stored independently of the Methods
        /// subgroup's declaration fields, which carry similar labels, and nothing in this class
        /// ties the two sets together. Unlike the Methods set, this set has an after-close option.
        /// All four default to false.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Before open parenthesis for parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParametersOpenParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "After open parenthesis for parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParametersOpenParenthesisSpaceAfter = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Before close parenthesis for parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParametersCloseParenthesisSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "After close parenthesis for parameters")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParametersCloseParenthesisSpaceAfter = false;

        /// <summary>
        /// For-header semicolons default to a space after only, which describes i = 0; i &lt; n;
        /// i++ inside the parentheses.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Before semicolons in for statement")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption SemicolonsInForHeaderSpaceBefore = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "After semicolons in for statement")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption SemicolonsInForHeaderSpaceAfter = true;

        /// <summary>
        /// KeywordSpace and ParenSpace do not follow the Before/After naming of the other fields.
        /// Their labels, "After keywords" and "Inside parenthesis of expressions", state where they
        /// apply. ParenSpace defaults to false, so the defaults describe (a + b).
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "After keywords")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption KeywordSpace = true;

        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Inside parenthesis of expressions")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption ParenSpace = false;

        /// <summary>
        /// RemoveExtraSpace is labelled "Keep empty spaces to 1" and defaults to true. It is the
        /// last option in the class and one of the five that set AllowEmptyPreview.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Keep empty spaces to 1", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public LearnableBoolCodeStyleOption RemoveExtraSpace = true;
    }
}
