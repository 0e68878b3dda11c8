using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// The host's formatter options (tab and indent sizes).
    /// </summary>
    public interface IVSOptionsProvider
    {
        VSFormatterOptions GetVSFormatterOptions();

        void ApplyNewSettings(VSFormatterOptions newVsFormatterOptions);
    }
}
