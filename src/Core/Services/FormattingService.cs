using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Formatter;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Formats text in the engine: the engine's format command runs the text through its auto-format module.
    /// </summary>
    public class FormattingService : IFormattingService
    {
        private readonly IToolEngine engine;

        public FormattingService(IToolEngine engine)
        {
            this.engine = engine;
        }

        public string PreviewFormat(string text, string language, FormatterSettingsData settings)
        {
            return this.engine.PerformCommandAndWait(FormatCommand.Identifier, new SelectionContext(), new FormatData(text, language, settings)) as string;
        }
    }
}
