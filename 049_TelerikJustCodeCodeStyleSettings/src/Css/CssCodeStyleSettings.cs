/*
 * Top-level CSS code style settings, exported through MEF under both ISharedSettingObject and
 * IUserSettingsObject so composition finds it as either. It adds four formatter groups to its base
 * class and supplies the preview resources.
 */
using System.ComponentModel.Composition;
using System.Resources;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;

namespace Telerik.JustCode.CodeStyleSettings.Css
{
	[Export(typeof(Settings.ISharedSettingObject))]
	[Export(typeof(Settings.IUserSettingsObject))]
	[DataContract(Namespace = "")]
	public class CssCodeStyleSettings : CssBasedLanguagesCodeStyleSettings
	{
		/// <summary>
		/// Order fixes the sequence of these four members in serialized data;
		/// DataContractSerializer writes base-class members before them.
		/// </summary>
		[DataMember(EmitDefaultValue = false, Order = 1)]
		public CssFormatterSpacesSettings SpacesSettings = new CssFormatterSpacesSettings();

		[DataMember(EmitDefaultValue = false, Order = 2)]
		public CssFormatterNewLineSettings NewLines = new CssFormatterNewLineSettings();

		[DataMember(EmitDefaultValue = false, Order = 3)]
		public CssFormatterBlankLineSettings BlankLines = new CssFormatterBlankLineSettings();

		[DataMember(EmitDefaultValue = false, Order = 4)]
		public CssFormatterBracePositionSettings BracePositionSettings = new CssFormatterBracePositionSettings();

		/// <summary>
		/// Whenever the base class reads this property, it gets CssStrings' resource manager.
		/// </summary>
		protected override ResourceManager PreviewResourceManager
		{
			get
			{
				return CssStrings.ResourceManager;
			}
		}
	}
}
