/*
 * Gathers the seven JavaScript formatting groups into one settings object that MEF exports under
 * both the shared and the user settings contracts. Each group is a field created with its defaults
 * and serialized as a data member in a fixed order. The preview resources come from the JavaScript
 * string table.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
	[DataContract(Namespace = Namespace)]
	[Export(typeof(ISharedSettingObject)), Export(typeof(IUserSettingsObject))]
	public class JavaScriptCodeStyleSettings : CodeStyleSettingsBase, ISharedSettingObject, IUserSettingsObject
	{
		public const string Namespace = "";

		/// <summary>
		/// Order 1 to 7 fixes the element sequence on write. EmitDefaultValue false skips a group
		/// only when its field is null, and the initializers prevent that on a new instance.
		/// </summary>
		[DataMember(EmitDefaultValue = false, Order = 1)]
		public JavaScriptFormatterGeneralSettings General = new JavaScriptFormatterGeneralSettings();
		[DataMember(EmitDefaultValue = false, Order = 2)]
		public JavaScriptFormatterIndentationSettings Indentation = new JavaScriptFormatterIndentationSettings();
		[DataMember(EmitDefaultValue = false, Order = 3)]
		public JavaScriptFormatterSpacingSettings Spacing = new JavaScriptFormatterSpacingSettings();
		[DataMember(EmitDefaultValue = false, Order = 4)]
		public JavaScriptFormatterNewLineSettings NewLines = new JavaScriptFormatterNewLineSettings();
		[DataMember(EmitDefaultValue = false, Order = 5)]
		public JavaScriptFormatterBlankLineSettings BlankLines = new JavaScriptFormatterBlankLineSettings();
		[DataMember(EmitDefaultValue = false, Order = 6)]
		public JavaScriptFormatterBracePositionSettings BracePositionSettings = new JavaScriptFormatterBracePositionSettings();
		[DataMember(EmitDefaultValue = false, Order = 7)]
		public JavaScriptFormatterWrappingSettings Wrapping = new JavaScriptFormatterWrappingSettings();


		protected override System.Resources.ResourceManager PreviewResourceManager
		{
			get { return JavaScriptStrings.ResourceManager; }
		}
	}
}
