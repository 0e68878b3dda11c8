using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Formats text for the code style option pages.
    /// </summary>
    public interface IFormattingService
    {
        /// <summary>
        /// The text formatted as the named language with the settings that replace the stored ones
        /// (null for the stored ones); null when the engine cannot format it.
        /// </summary>
        string PreviewFormat(string text, string language, FormatterSettingsData settings);
    }
}
