/*
 * Stores how code analysis problems are marked in the editor, exported through MEF as a user
 * setting, a shared setting and a setting with dynamic defaults. A second, internal surrogate type
 * has the data contract name CodeAnalysisSettings, the same name the FallbackXmlElement attribute
 * gives. The private constructor copies that surrogate's CodeMarkersAppearance into a new
 * instance.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.BaseClassLibraryExtensions;
using System.Runtime.Serialization;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CommonSettings
{
    [FallbackXmlElement("CodeAnalysisSettings", typeof(CodeAnalysisProblemsSettingsSurrogate))]
    [Export(typeof(IUserSettingsObject)), Export(typeof(ISharedSettingObject))]
    [Export(typeof(IDynamicDefaultValueSetting))]
    [DataContract(Namespace = "")]
    public class CodeAnalysisProblemsSettings : ISharedSettingObject, IDynamicDefaultValueSetting
    {
        public CodeAnalysisProblemsSettings()
        {
        }

        /// <summary>
        /// Takes the reference to the surrogate's option as it is, so the new settings object and
        /// the surrogate end up holding the same option object.
        /// </summary>
        private CodeAnalysisProblemsSettings(CodeAnalysisProblemsSettingsSurrogate surrogate)
        {
            this.CodeMarkersAppearance = surrogate.CodeMarkersAppearance;
        }

        [DataMember(EmitDefaultValue = false)]
        [DymanicDefaultValueAttribute]
        [OptionUIMetadataAttribute("CodeAnalysisWarningsSettings")]
        public CodeMarkersAppearanceOption CodeMarkersAppearance = new CodeMarkersAppearanceOption();
    }

    /// <summary>
    /// Has only the one member that CodeAnalysisProblemsSettings needs, under the contract name
    /// CodeAnalysisSettings with an empty namespace.
    /// </summary>
    [DataContract(Namespace = "", Name = "CodeAnalysisSettings")]
    internal class CodeAnalysisProblemsSettingsSurrogate
    {
        [DataMember]
        public CodeMarkersAppearanceOption CodeMarkersAppearance = new CodeMarkersAppearanceOption();
    }
}
