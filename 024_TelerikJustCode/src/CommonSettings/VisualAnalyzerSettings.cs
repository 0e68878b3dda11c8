/*
 * Holds the user-level switches for editor visual features, exported through MEF as an
 * IUserSettingsObject and serialized as a data contract.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class VisualAnalyzerSettings : IUserSettingsObject
    {
		[Settings.UI.OptionUIMetadataAttribute("VisualFeaturesSettings", "Color identifiers")]
		[DataMember(EmitDefaultValue=false)]
		public BoolSettingsOption ColorIdentifiers = false;
		[Settings.UI.OptionUIMetadataAttribute("VisualFeaturesSettings", "Code colorization")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption CodeColorization = true;
	}
}
