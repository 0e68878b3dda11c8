/*
 * Completion item for JustCode code templates. Its commit replaces the session's applicable span
 * with the template text, as the code completion item does. It then reports the chosen entry and a
 * location to TemplateCompletionServiceVS10, which JustCodeTemplatesCompletionSource reads when it
 * next builds its span.
 */
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor
{
    using System.Windows.Media;

    internal class JustCodeTemplateCompletion : Microsoft.VisualStudio.Language.Intellisense.Completion, ICustomCommit
    {
        private readonly ITemplateCompletionMenuEntry templateCompletionMenuEntry;
        /// <summary>
        /// Protected, so derived classes can reach the session and the source's editor services.
        /// </summary>
        protected readonly ICompletionSession completionSession;
        protected readonly JustCodeTemplatesCompletionSource completionSource;

        public JustCodeTemplateCompletion(ITemplateCompletionMenuEntry templateCompletionMenuEntry, string text, string replacementText, string description, ImageSource source,
            JustCodeTemplatesCompletionSource completionSource, ICompletionSession completionSession)
            : base(text, replacementText, description, source, null)
        {
            this.templateCompletionMenuEntry = templateCompletionMenuEntry;
            this.completionSource = completionSource;
            this.completionSession = completionSession;
        }

        public void Commit()
        {
            var session = this.completionSession;
            ITrackingSpan trackingSpan = session.SelectedCompletionSet.ApplicableTo;
            ITextSnapshot snapshot = trackingSpan.TextBuffer.CurrentSnapshot;
            SnapshotSpan span = trackingSpan.GetSpan(snapshot);

            // Only a mapping to exactly one span in the view's top buffer is edited. Otherwise the
            // text is left alone, but the entry and location below are still recorded.
            var textSpans = session.TextView.BufferGraph.MapUpToBuffer(span, SpanTrackingMode.EdgeInclusive, session.TextView.TextBuffer);
            if (textSpans.Count == 1)
            {
                var editorOperations = this.completionSource.EditorOperationsFactoryService.GetEditorOperations(session.TextView);

                using (var undo = this.completionSource.TextUndoHistoryRegistry.RegisterHistory(session.TextView.TextBuffer).CreateTransaction("JustCode Completion Text Insert"))
                {
                    var updateSpan = textSpans[0];

                    editorOperations.ReplaceText(updateSpan.Span, this.InsertionText);

                    undo.Complete();
                }
                session.TextView.Caret.EnsureVisible();
            }

            TemplateCompletionServiceVS10.Instance.SelectedCompletionMenuEntry = this.templateCompletionMenuEntry;

            int line = session.TextView.TextBuffer.CurrentSnapshot.GetLineFromPosition(session.TextView.Caret.Position.BufferPosition.Position).LineNumber + 1;
            int column = session.TextView.TextBuffer.CurrentSnapshot.GetLineFromPosition(session.TextView.Caret.Position.BufferPosition.Position).Length + 1;
            TemplateCompletionServiceVS10.Instance.TemplateCompletionLocation = new Location(line, column);
        }

    }
}
