/*
 * Display preferences exported as a user settings object, split across the visual features and
 * code analysis settings groups, with smart-tag hiding and dead-code underlining off and the rest
 * on by default.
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
	[Export(typeof(IUserSettingsObject))]
	[DataContract(Namespace = "")]
	public class VisualFeaturesSettings : IUserSettingsObject
	{
		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("VisualFeaturesSettings", "Hide VisualStudio smart tags")]
		public BoolSettingsOption HideVisualStudioSmartTags = false;

		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("CodeAnalysis", "Show solution analysis report notification")]
		public BoolSettingsOption ShowAnalysisReportPopup = true;

		/// <summary>
		/// The only field here with EmitDefaultValue true, so it is written to stored data even
		/// when it holds its type's default.
		/// </summary>
		[DataMember(EmitDefaultValue = true)]
		[OptionUIMetadata("VisualFeaturesSettings", "Show marker bar")]
		public BoolSettingsOption ShowInfoStripeBar = true;

		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("CodeAnalysis", "Show busy indicator")]
		public BoolSettingsOption ShowBusyIndicator = true;
		
		[DataMember(EmitDefaultValue = false)]
		[OptionUIMetadata("CodeAnalysis", "Show underlinings for dead code")]
		public BoolSettingsOption ShowUnderliningsForDeadCode = false;
	}
}
