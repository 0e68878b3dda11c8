/*
 * Offers JustCode code templates as an extra completion set named "JustCode Code Templates". The
 * entries and the start location come from the TemplateCompletionServiceVS10 singleton, which
 * JustCodeTemplateCompletion.Commit updates. The "showing" flag comes from
 * CodeCompletionDataHolder, which it shares with the code completion source. Each entry becomes a
 * JustCodeTemplateCompletion that uses this source's editor services when committed.
 */
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Operations;
using System.Linq;
using System.Collections.Generic;
using System;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor
{
    public class JustCodeTemplatesCompletionSource : ICompletionSource
    {
        private readonly IEditorOperationsFactoryService editorOperationsFactoryService;
        private readonly ITextUndoHistoryRegistry textUndoHistoryRegistry;

        /// <summary>
        /// Serves as both the set's moniker and its display name, and is also used to detect that
        /// the set is already present.
        /// </summary>
        private const string JustCodeTemplatesCompletionSetMoniker = "JustCode Code Templates";

        public IEditorOperationsFactoryService EditorOperationsFactoryService
        {
            get { return this.editorOperationsFactoryService; }
        }

        public ITextUndoHistoryRegistry TextUndoHistoryRegistry
        {
            get { return this.textUndoHistoryRegistry; }
        }

        public JustCodeTemplatesCompletionSource(IEditorOperationsFactoryService editorOperationsFactoryService, ITextUndoHistoryRegistry textUndoHistoryRegistry)
        {
            this.editorOperationsFactoryService = editorOperationsFactoryService;
            this.textUndoHistoryRegistry = textUndoHistoryRegistry;
        }

        /// <summary>
        /// Adds its set next to those of other sources instead of clearing them. Nothing is added
        /// when the service or its entry list is null, when a set with this moniker already exists,
        /// or when the location's line lies outside the snapshot.
        /// </summary>
        public void AugmentCompletionSession(ICompletionSession session, IList<CompletionSet> completionSets)
        {
            if (TemplateCompletionServiceVS10.Instance == null || TemplateCompletionServiceVS10.Instance.CompletionMenuEntries == null)
            {
                return;
            }

            bool JustCodeCompletionShowing = CodeCompletionDataHolder.Instance.JustCodeCompletionShowing;
            if (JustCodeCompletionShowing)
            {
                // hide the default completion set, if we place a completion item
                completionSets.Clear();
                return;
            }

            if (completionSets.Any(x => x.Moniker == JustCodeTemplatesCompletionSetMoniker))
            {
                return;
            }

            var trackingSpan = this.FindTokenSpanAtPosition(session, TemplateCompletionServiceVS10.Instance.TemplateCompletionLocation);

            if (trackingSpan == null)
            {
                return;
            }

            List<Completion> completions = new List<Completion>();

            // Entries are sorted by Text, and each entry's Text is both the shown and the inserted
            // string, with no icon.
            foreach (ITemplateCompletionMenuEntry info in TemplateCompletionServiceVS10.Instance.CompletionMenuEntries.OrderBy(x => x.Text))
            {
                var completion = new JustCodeTemplateCompletion(info, info.Text, info.Text, info.Description, null, this, session);
                completions.Add(completion);
            }

            completionSets.Add(new CompletionSet(JustCodeTemplatesCompletionSetMoniker, JustCodeTemplatesCompletionSetMoniker, trackingSpan, completions, null));
        }

        /// <summary>
        /// Uses the same span rule as the code completion source. The span runs from the 1-based
        /// location to the caret and becomes empty at the caret when its start lies past it. For
        /// Location.None it is empty at the caret.
        /// </summary>
        private ITrackingSpan FindTokenSpanAtPosition(ICompletionSession session, Location location)
        {
            var caretPosition = session.TextView.Caret.Position.BufferPosition.Position;

            if (location == Location.None)
            {
                return session.TextView.TextBuffer.CurrentSnapshot.CreateTrackingSpan(new Microsoft.VisualStudio.Text.Span(caretPosition, 0), SpanTrackingMode.EdgeInclusive);
            }
            else
            {
                int trackingStart;
                try
                {
                    trackingStart = session.TextView.TextBuffer.CurrentSnapshot.GetLineFromLineNumber(location.Line - 1).Start.Position + location.Column - 1;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    Logger.LogSilently(ex);
                    return null;
                }

                if (caretPosition < trackingStart)
                {
                    trackingStart = caretPosition;
                }

                return session.TextView.TextBuffer.CurrentSnapshot.CreateTrackingSpan(new Microsoft.VisualStudio.Text.Span(trackingStart, caretPosition - trackingStart), SpanTrackingMode.EdgeInclusive);
            }
        }

        public void Dispose()
        {
        }
    }
}
