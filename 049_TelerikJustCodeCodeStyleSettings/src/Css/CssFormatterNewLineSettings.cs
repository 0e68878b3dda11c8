/*
 * Holds the CSS new-line option for laying out rule declarations, which defaults to
 * PreserveManual.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Css
{
	[DataContract(Namespace = "")]
	public class CssFormatterNewLineSettings : IStandardDiffMergeStrategy
	{
		public const string NewLinesGroupName = "New Lines";

		/// <summary>
		/// Unlike the C# options, this metadata leaves AllowEmptyPreview unset.
		/// </summary>
		[CodeStyleOptionUIMetadata("CssCodeStyles", NewLinesGroupName,
			"Rule declarations")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<CssRulesetDeclarationFormatting> DeclarationsFormattingOption =
			CssRulesetDeclarationFormatting.PreserveManual;
	}
}
