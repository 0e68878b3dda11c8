/*
 * Stores project-level settings rather than user-level ones, exported through MEF under
 * IProjectSettingsObject.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.ModuleSettings
{
    [DataContract(Namespace = "")]
    [Export(typeof(IProjectSettingsObject))]
    public class NamespaceContributionSettings : IProjectSettingsObject
    {
        [DataMember(EmitDefaultValue=false)]
		public StringSet IgnoredFolders = new StringSet() ;
    }
}
