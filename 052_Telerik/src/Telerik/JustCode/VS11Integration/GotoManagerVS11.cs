/*
 * Lets navigation open files in the shell's preview tab when asked and when the shell allows it,
 * and otherwise as permanent documents. Every overload funnels into the file-and-span overload
 * with a flag. That overload picks the document state and wraps the base navigation in a
 * NewDocumentStateScope, so the shell opens the file in that state. The previous state is restored
 * when the scope is disposed.
 */
using System.ComponentModel.Composition;
using System.IO;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Logging;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Decompilation;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Goto;

namespace Telerik.JustCode.VS11Integration
{
    [Export(typeof(IGotoManager))]
    [PartMetadata("VisualStudioTargetVersion", 2)]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class GotoManagerVS11 : GotoManager
    {
        private readonly IPreviewFileHelper previewFileHelper;

        [ImportingConstructor]
        public GotoManagerVS11(IPreviewFileHelper previewFileHelper, IEngine engine, IEditorService editorService, IEngineServicesFactory engineServicesFactory, ISettingsService settingsService, IDecompilationService decompilationService)
            : base(engine, editorService, engineServicesFactory, settingsService, decompilationService)
        {
            this.previewFileHelper = previewFileHelper;
        }

        public override void Goto(FilePath filePath, EditorUnderlining underlining, bool usePreviewTabIfAvailable)
        {
            Goto(filePath, underlining.CodeSpan, usePreviewTabIfAvailable);
        }

        /// <summary>
        /// Overloads without a flag take it from the inherited OpenInPreviewTab setting.
        /// </summary>
        public override void Goto(FilePath filePath, EditorUnderlining underlining)
        {
            Goto(filePath, underlining, this.OpenInPreviewTab);
        }

        public override void Goto(FilePath filePath, CodeSpan codeSpan, bool usePreviewTabIfAvailable)
        {
            __VSNEWDOCUMENTSTATE docState = __VSNEWDOCUMENTSTATE.NDS_Permanent;

            // Preview is used only when the caller asks for it and the preview helper reports that
            // the path can be shown provisionally; in every other case the state stays
            // NDS_Permanent.
            if (usePreviewTabIfAvailable && this.previewFileHelper.CanOpenInPreviewTab(filePath.Path))
            {
                docState = __VSNEWDOCUMENTSTATE.NDS_Provisional;
            }

            using (new NewDocumentStateScope(docState, VSConstants.NewDocumentStateReason.Navigation))
            {
                // Calls base rather than this, so the call doesn't re-enter this override.
                base.Goto(filePath, codeSpan, usePreviewTabIfAvailable);
            }
        }

        public override void Goto(FilePath filePath, CodeSpan codeSpan)
        {
            this.Goto(filePath, codeSpan, this.OpenInPreviewTab);
        }
    }
}
