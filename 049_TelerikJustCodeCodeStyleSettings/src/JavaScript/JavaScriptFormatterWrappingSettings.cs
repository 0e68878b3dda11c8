/*
 * Holds the JavaScript wrapping options: a maximum line length as an integer option, a switch for
 * moving a statement that doesn't fit onto a new line, and a flag for single-line initializers.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
	[DataContract(Namespace = JavaScriptCodeStyleSettings.Namespace)]
	public class JavaScriptFormatterWrappingSettings : IStandardDiffMergeStrategy
	{
		public const string WrappingGroupName = "Wrapping";

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", WrappingGroupName, "Max line length", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public IntSettingsOption MaxLineLength = 9999;

		[CodeStyleOptionUIMetadata("JavaScriptCodeStyles", WrappingGroupName, "Place statement in a new line if it doesn't fit")]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption StatementWrap = true;


		/// <summary>
		/// Unlike the two options above, this one has no UI metadata, so it is serialized but given
		/// no group or label.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption FormatSingleLineInitializers = false;

	}
}
