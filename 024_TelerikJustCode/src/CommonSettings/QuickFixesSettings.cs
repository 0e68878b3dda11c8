/*
 * Holds one user-level quick-fix flag, exported through MEF as an IUserSettingsObject so that
 * importers of that contract find it.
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
    public class QuickFixesSettings : IUserSettingsObject
    {
		[Settings.UI.OptionUIMetadataAttribute("GeneralSettings", "Navigate to generated code")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption NavigateToGeneratedCode = true;
	}
}
