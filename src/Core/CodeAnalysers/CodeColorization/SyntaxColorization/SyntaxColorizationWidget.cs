using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace CodeAnalysers.CodeColorization.SyntaxColorization
{
    /// <summary>
    /// Hands the identifier colours of a file to the user interface.
    /// </summary>
    public class SyntaxColorizationWidget : IUIProcessComponent
    {
        private UIProcess uiProcess;

        public void Init(UIProcess uiProcess)
        {
            this.uiProcess = uiProcess;
        }

        public void Colorize(FilePath filePath, IList<SyntaxColorSpan> colorSpans)
        {
            this.uiProcess.SendUserData(new SyntaxColorizationData(filePath, colorSpans));
        }
    }
}
