/*
 * Exports through MEF the factory that creates a JustCodeTemplatesCompletionSource for each
 * supported text buffer. For any other buffer it returns null, so the editor offers no template
 * completions there. It is ordered after "Shim Completion Source". MEF fills the two public
 * imported services, and they are handed to every source the factory creates.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor
{
    [Export(typeof(ICompletionSourceProvider))]
    [ContentType("text")]
    [Name("JustCode Templates Completion Source")]
    [Order(After = "Shim Completion Source")]
    internal class JustCodeTemplatesCompletionSourceProvider : ICompletionSourceProvider
    {
        [Import(typeof(IEditorOperationsFactoryService))]
        public IEditorOperationsFactoryService EditorOperationsFactoryService;

        [Import(typeof(ITextUndoHistoryRegistry))]
        public ITextUndoHistoryRegistry TextUndoHistoryRegistry;

        public ICompletionSource TryCreateCompletionSource(ITextBuffer textBuffer)
        {
            if (SupportedTextViewsManager.IsSupportedTextBuffer(textBuffer))
            {
                return new JustCodeTemplatesCompletionSource(this.EditorOperationsFactoryService, this.TextUndoHistoryRegistry);
            }

            return null;
        }
    }
}
