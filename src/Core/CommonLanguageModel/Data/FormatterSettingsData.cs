using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// Settings objects that a formatting request uses instead of the stored ones (as the option
    /// pages do to preview a change).
    /// </summary>
    [DataContract]
    public class FormatterSettingsData
    {
        public FormatterSettingsData(List<IUserSettingsObject> overriddenSettings)
        {
            this.OverriddenSettings = overriddenSettings;
        }

        [DataMember]
        public List<IUserSettingsObject> OverriddenSettings { get; set; }
    }
}
