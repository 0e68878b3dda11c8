/*
 * Holds the JavaScript new-line options, each tagged with a three-part UI path: the public New
 * Lines group, one of two private subgroups, then the option's label. One option covers single
 * statements nested in another statement. The other four cover the keywords else, catch, finally
 * and the while of a do loop.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using System.Runtime.Serialization;


namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
	[DataContract(Namespace= JavaScriptCodeStyleSettings.Namespace)]
	public class JavaScriptFormatterNewLineSettings : IStandardDiffMergeStrategy
	{
		public const string NewLinesGroupName = "New Lines";

		private const string NewLineOptionsForKeywordsGroupName = "New line options for keywords";

		private const string SimpleStatementPositionGroupName = "Simple statement position in complex statements";

		/// <summary>
		/// True by default, so by its label a nested single statement, such as the body of an
		/// unbraced if, starts on its own line.
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", NewLinesGroupName, SimpleStatementPositionGroupName, "Place single statement, nested in other statement, on a new line")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption SimpleStatementOnNewLine = true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"else\" on new line")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption ElseNewline = false;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"catch\" on new line")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption CatchNewline = false;

		/// <summary>
		/// Among the keyword options only finally defaults to a new line, so with defaults "} catch
		/// (e) {" stays on the brace's line while "finally" moves to its own line.
		/// </summary>
		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"finally\" on new line")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption FinallyNewline = true;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", NewLinesGroupName, NewLineOptionsForKeywordsGroupName, "Place \"while\" in a \"do\" statement on new line")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption WhileInDoStatementNewline = false;

	}
}
