/*
 * Holds one user-level switch for the cyclomatic complexity metric, exported through MEF under
 * IUserSettingsObject.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.ModuleSettings
{
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class CyclomaticComplexitySettings : IUserSettingsObject
    {
		[Settings.UI.OptionUIMetadataAttribute("CodeMetricsSettings", "Enable Cyclomatic Complexity")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption EnableCyclomaticComplexity = false;
	}
}
