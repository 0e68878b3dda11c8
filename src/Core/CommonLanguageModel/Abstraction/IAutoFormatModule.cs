using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Util;

namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The engine module that formats the given spans of a file (or of the given content of it).
    /// </summary>
    public interface IAutoFormatModule : IEngineModule
    {
        void AutoFormat(Model model, FilePath filePath, FileEntry file, IEnumerable<CodeSpan> spans, ref string fileContent, string contentFileLanguage, out IList<string> fileContentLines,
            MarkMaintainer markMaintainer, FormatterSettingsData settingsData);
    }
}
