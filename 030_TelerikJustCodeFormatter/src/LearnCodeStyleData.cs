/*
 * Data contract carrying the settings a formatter inferred from existing code; Learn sends it to
 * the user interface, and only LearnedSettings is serialized.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter
{
    [DataContract]
    public class LearnCodeStyleData : IEngineData
    {
        [DataMember]
        public IUserSettingsObject LearnedSettings { get; set; }

        public LearnCodeStyleData(IUserSettingsObject learnedSettings)
        {
            this.LearnedSettings = learnedSettings;
        }
    }
}
