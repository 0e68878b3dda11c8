/*
 * Holds the JavaScript indentation options, each a learnable boolean set from a bool literal. UI
 * metadata shows each one in the Indentation group of JavaScriptCodeStyles under its label. All
 * default to true except indenting labels in the leftmost column and indenting chained method
 * lines under the first one.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
	[DataContract(Namespace = JavaScriptCodeStyleSettings.Namespace)]
	public class JavaScriptFormatterIndentationSettings : IStandardDiffMergeStrategy
	{
		/// <summary>
		/// Every attribute below uses this constant, so changing the string moves all seven options
		/// to another UI group together.
		/// </summary>
		public const string IdentationGroupName = "Indentation";

		/// <summary>
		/// With EmitDefaultValue false the option is left out of the serialized data only when it
		/// is null, so the initializer keeps it written.
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Indent case contents")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption CaseIndent = true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Indent case labels")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption CaseLabelIndent = true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Indent labels in leftmost column")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption LabelLeftIndent = false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Indent lines in multi line statements")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption NextLineIndent = true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Indent lines in multi line chained methods under the first one")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ChainedMethodsIndent = false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Align multiline call arguments")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ArgumentIndent = true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", IdentationGroupName, "Align multiline method parameters")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ParameterIndent = true;
	}
}
