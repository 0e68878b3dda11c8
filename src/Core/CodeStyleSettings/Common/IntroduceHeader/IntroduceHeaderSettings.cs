using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CodeStyleSettings.Common.IntroduceHeader
{
    /// <summary>
    /// The text of the header put at the top of a file.
    /// </summary>
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class IntroduceHeaderSettings : ISharedSettingObject, IStandardDiffMergeStrategy
    {
        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("INTRODUCE_HEADER")]
        public StringSettingsOption HeaderText = string.Empty;
    }
}
