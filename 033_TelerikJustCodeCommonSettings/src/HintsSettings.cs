/*
 * Stores the code analysis hint options, exported through MEF as a user setting with dynamic
 * defaults. As in CodeAnalysisProblemsSettings, a surrogate named CodeAnalysisSettings is given to
 * FallbackXmlElement, and a private constructor copies the surrogate's Hints into a new instance.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.BaseClassLibraryExtensions;
using System.Runtime.Serialization;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CommonSettings
{
    [FallbackXmlElement("CodeAnalysisSettings", typeof(HintsSettingsSurrogate))]
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(IDynamicDefaultValueSetting))]
    [DataContract(Namespace = "")]
    public class HintsSettings : IUserSettingsObject, IDynamicDefaultValueSetting
    {
        public HintsSettings()
        {
        }

        /// <summary>
        /// The Hints option object is shared with the surrogate, not copied.
        /// </summary>
        private HintsSettings(HintsSettingsSurrogate surrogate)
        {
            this.Hints = surrogate.Hints;
        }

        [DataMember(EmitDefaultValue = false)]
        [DymanicDefaultValueAttribute]
        [OptionUIMetadataAttribute("CodeAnalysisHintsSettings")]
        public HintsOption Hints = new HintsOption();
    }

    [DataContract(Namespace = "", Name = "CodeAnalysisSettings")]
    internal class HintsSettingsSurrogate
    {
        [DataMember]
        public HintsOption Hints = new HintsOption();
    }
}
