/*
 * Holds the JavaScript spacing options: fifteen learnable booleans sorted into six subgroups of
 * the Spacing UI group, each subgroup named by a private constant declared just above its options.
 * Each option is set through an explicit cast from a bool literal, which uses the same conversion
 * the other settings classes apply implicitly. The defaults add spaces after commas, after
 * keywords, before a block's opening brace and around assignment and binary operators. They leave
 * none inside parentheses or brackets, before brackets, or before a call's parenthesis.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
	[DataContract(Namespace = JavaScriptCodeStyleSettings.Namespace)]
	public class JavaScriptFormatterSpacingSettings : IStandardDiffMergeStrategy
	{
		public const string SpacingGroupName = "Spacing";

		private const string SpacingForMethodDeclaration = "Spacing for method declarations";

		/// <summary>
		/// Together with the next option, the defaults call for "function f(a, b)" rather than
		/// "function f( a,b )".
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForMethodDeclaration, "Insert space within parameter list parentheses")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ParameterSpace = (LearnableBoolCodeStyleOption)false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForMethodDeclaration, "Insert space after each parameter")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ParameterCommaSpace = (LearnableBoolCodeStyleOption)true;


		private const string SpacingForMethodCalls = "Spacing for method calls";

		/// <summary>
		/// Off by default, so a call reads "f(a, b)" and not "f (a, b)"; the following two options
		/// govern the inside of the argument list.
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForMethodCalls, "Insert space between method name and its opening paranthesis")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption MethodCallSpace = (LearnableBoolCodeStyleOption)false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForMethodCalls, "Insert space within argument list parentheses")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ArgumentSpace = (LearnableBoolCodeStyleOption)false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForMethodCalls, "Insert space after each argument")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ArgumentCommaSpace = (LearnableBoolCodeStyleOption)true;


		/// <summary>
		/// Options in this subgroup apply outside declarations and calls: keywords, expression and
		/// condition parentheses, and block braces.
		/// </summary>
		private const string OtherSpacingOptionsGroupName = "Other spacing options";

		/// <summary>
		/// Keyword spacing is on while ConditionSpace is off, which by the labels gives "if (x)"
		/// rather than "if(x)" or "if ( x )".
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Insert space after keywords")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption KeywordSpace = (LearnableBoolCodeStyleOption)true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Insert space inside parentheses of expressions")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ParenSpace = (LearnableBoolCodeStyleOption)false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Insert space inside parentheses for control flow statements")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ConditionSpace = (LearnableBoolCodeStyleOption)false;

		/// <summary>
		/// Defaults to true, giving "if (x) {" rather than "if (x){".
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, OtherSpacingOptionsGroupName, "Insert space before block open brace")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption OpenBraceSpaceBefore = (LearnableBoolCodeStyleOption)true;


		private const string SpacingForArrayBracketsGroupName = "Spacing for array brackets";
		/// <summary>
		/// Both bracket options default to false, so an index reads "a[0]", not "a [0]" or "a[ 0
		/// ]".
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForArrayBracketsGroupName, "Insert space before array brackets")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ArrayMethodCallSpace = (LearnableBoolCodeStyleOption)false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForArrayBracketsGroupName, "Insert space within array brackets")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ArrayArgumentSpace = (LearnableBoolCodeStyleOption)false;


		private const string SpacingAroundOperatorsGroupName = "Spacing around operators";

		/// <summary>
		/// With both operator options on, the labels call for "x = a + b" instead of "x=a+b".
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Insert space around assignment operator")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption AssignmentOperatorSpace = (LearnableBoolCodeStyleOption)true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingAroundOperatorsGroupName, "Insert space around binary operator")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption BinaryOperatorSpace = (LearnableBoolCodeStyleOption)true;


		private const string SpacingForVariablesDeclarationGroupName = "Spacing for variable declarations";
		/// <summary>
		/// Space before the comma is off and space after it is on, so a declaration reads "var a =
		/// 1, b = 2"; turning both on gives "var a = 1 , b = 2".
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForVariablesDeclarationGroupName, "Insert space before comma in variables declaration")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption VariableDeclarationCommaSpaceBefore = (LearnableBoolCodeStyleOption)false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", SpacingGroupName, SpacingForVariablesDeclarationGroupName, "Insert space after comma in variables declaration")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption VariableDeclarationCommaSpaceAfter = (LearnableBoolCodeStyleOption)true;
	}
}
