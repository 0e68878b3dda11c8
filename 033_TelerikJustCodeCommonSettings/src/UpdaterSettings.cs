/*
 * Update-check preferences exported as a user settings object and shown under the general settings
 * group; both the automatic check and including internal builds start enabled, and each field is
 * omitted from stored data when it holds its type's default.
 */
#region Using Directives

using System.Runtime.Serialization;
using System.ComponentModel.Composition;

using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

#endregion

namespace Telerik.JustCode.CommonSettings
{
	[DataContract(Namespace = "")]
	[Export(typeof(IUserSettingsObject))]
	public class UpdaterSettings : IUserSettingsObject
	{
		[OptionUIMetadata("GeneralSettings", "Automatically check for updates")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption AutomaticallyCheckForUpdates = true;

		[OptionUIMetadata("GeneralSettings", "Include internal builds when checking for updates")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption IncludeInternalBuildsWhenCheckForUpdates = true;        
	}
}
