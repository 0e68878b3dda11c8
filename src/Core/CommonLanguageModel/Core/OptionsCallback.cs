using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Reads the IDE's formatter options (tab and indent sizes) through the provider the host set;
    /// without one, the defaults.
    /// </summary>
    public class OptionsCallback
    {
        public IVSOptionsProvider Provider { get; set; }

        public VSFormatterOptions GetVSFormatterOptions()
        {
            var provider = this.Provider;
            var options = provider != null ? provider.GetVSFormatterOptions() : null;
            return options ?? new VSFormatterOptions();
        }
    }
}
