using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Decompilation;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.UserInterface.Goto
{
    /// <summary>
    /// Opens a file in the editor and selects a span of it. The IDE-version parts derive from it to
    /// open the file in the IDE's preview tab, as the navigation settings say.
    /// </summary>
    public class GotoManager : IGotoManager
    {
        private readonly IEditorService editorService;
        private readonly ISettingsService settingsService;

        public GotoManager(IEngine engine, IEditorService editorService, IEngineServicesFactory engineServicesFactory, ISettingsService settingsService, IDecompilationService decompilationService)
        {
            this.editorService = editorService;
            this.settingsService = settingsService;
        }

        /// <summary>
        /// Whether the navigation opens files in the IDE's preview tab.
        /// </summary>
        protected bool OpenInPreviewTab
        {
            get { return this.settingsService.Get<NavigationSettings>().NavigateInPreviewTab.Value; }
        }

        public virtual void Goto(FilePath filePath, CodeSpan codeSpan)
        {
            this.Goto(filePath, codeSpan, this.OpenInPreviewTab);
        }

        public virtual void Goto(FilePath filePath, CodeSpan codeSpan, bool usePreviewTabIfAvailable)
        {
            this.editorService.HighlightRegion(filePath, codeSpan);
        }

        public virtual void Goto(FilePath filePath, EditorUnderlining underlining)
        {
            this.Goto(filePath, underlining, this.OpenInPreviewTab);
        }

        public virtual void Goto(FilePath filePath, EditorUnderlining underlining, bool usePreviewTabIfAvailable)
        {
            this.Goto(filePath, underlining.CodeSpan, usePreviewTabIfAvailable);
        }
    }
}
