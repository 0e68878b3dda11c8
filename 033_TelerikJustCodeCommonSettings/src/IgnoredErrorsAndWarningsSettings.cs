/*
 * Solution-level user setting, exported for composition, holding ignored problems keyed by
 * relative file path; the field starts as an empty dictionary converted to IgnoredErrorsOption and
 * is left out of stored data when null.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;

using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.UI;
using System.ComponentModel.Composition;

#endregion

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
	[Export(typeof(ISolutionUserSettingsObject))]
    public class IgnoredErrorsAndWarningsSettings : ISolutionUserSettingsObject
    {
		[DataMember(EmitDefaultValue = false)]
		public IgnoredErrorsOption IgnoredErrorsAndWarnings = new Dictionary<RelativeFilePath, IgnoredProblemsSet>();
    }
}
