using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// A text to format as a language, with the settings that replace the stored ones (none for the
    /// stored ones).
    /// </summary>
    [DataContract]
    public class FormatData : IEngineData
    {
        public FormatData(string text, string language, FormatterSettingsData settings)
        {
            this.Text = text;
            this.Language = language;
            this.Settings = settings;
        }

        [DataMember]
        public string Text { get; private set; }

        [DataMember]
        public string Language { get; private set; }

        [DataMember]
        public FormatterSettingsData Settings { get; private set; }
    }
}
