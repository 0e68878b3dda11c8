/*
 * Registers through MEF a factory that gives each supported text buffer its own
 * JustCodeCompletionSource, ordered after the "Shim Completion Source" provider. MEF fills the two
 * imported services, and they are passed on to every source the factory creates.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using EnvDTE;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Utilities;


namespace Telerik.JustCode.VS10Integration.Editor
{
    [Export(typeof(ICompletionSourceProvider))]
    [ContentType("text")]
    [Name("JustCode Completion")]
    [Order(After = "Shim Completion Source")]
    internal class JustCodeCompletionSourceProvider : ICompletionSourceProvider
    {
        [Import(typeof(IEditorOperationsFactoryService))]
        private IEditorOperationsFactoryService EditorOperationsFactoryService;

        [Import(typeof(ITextUndoHistoryRegistry))]
        private ITextUndoHistoryRegistry TextUndoHistoryRegistry;

        public ICompletionSource TryCreateCompletionSource(ITextBuffer textBuffer)
        {
            if (SupportedTextViewsManager.IsSupportedTextBuffer(textBuffer))
            {
                return new JustCodeCompletionSource(this.EditorOperationsFactoryService, this.TextUndoHistoryRegistry);
            }

            // Returning null tells the editor that this provider offers no completions for the
            // buffer.
            return null;
        }
    }
}
