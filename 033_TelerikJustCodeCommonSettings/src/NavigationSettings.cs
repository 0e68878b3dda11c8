/*
 * Navigation preferences exported as a user settings object, each a serializable option field
 * labelled under the NavigationSettings group. All six boolean options start true and the Find
 * Results tab limit starts at 5, set through implicit conversions to the option types.
 */
#region Using Directives

using System.ComponentModel.Composition;
using System.Runtime.Serialization;

using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

#endregion

namespace Telerik.JustCode.CommonSettings
{
	[DataContract(Namespace = "")]
	[Export(typeof(IUserSettingsObject))]
	public class NavigationSettings : IUserSettingsObject
	{
		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("NavigationSettings", "Go to usages: navigate directly to single result")]
		public BoolSettingsOption GoToUsageNavigateOnOneResult = true;

		[OptionUIMetadata("NavigationSettings", "Go to inheritor/base: navigate directly to single result")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption GoToInheritorNavigateOnOneResult = true;

		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("NavigationSettings", "Go to definition on &lt;Ctrl + Left Click&gt; in editor")]
		public BoolSettingsOption OverrideMiddleMouseButton = true;

		[OptionUIMetadata("NavigationSettings", "Automatic decompilation of metadata members")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption AutomaticDecompileForMetadataMembers = true;

		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("NavigationSettings", "Go to definition on &lt;Middle Click&gt; in editor")]
		public BoolSettingsOption OverrideCtrlLeftMouseButton = true;

		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("NavigationSettings", "Navigate in a preview tab")]
		public BoolSettingsOption NavigateInPreviewTab = true;		
		
		/// <summary>
		/// Starts at 5 tabs; nothing in this class bounds the value, so any limit must come from
		/// the UI or the code that reads it.
		/// </summary>
		[OptionUIMetadata("NavigationSettings", "Max number of tabs in Find Results window:")]
		[DataMember(EmitDefaultValue = false)]
		public IntSettingsOption FindResultsTabsCount = 5;
	}
}
