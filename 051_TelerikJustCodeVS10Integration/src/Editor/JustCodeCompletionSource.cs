/*
 * Feeds JustCode's code completion entries into the Visual Studio completion session and applies
 * the chosen entry to the editor. JustCodeCompletionSource reads three values from the shared
 * CodeCompletionDataHolder singleton: the entries, the start location and a "showing" flag. It
 * wraps each entry in a JustCodeCompletion and publishes them all as one completion set, spanning
 * the text typed since that location. On commit, JustCodeCompletion replaces that span with its
 * insertion text, using the editor services the source exposes. It then writes the chosen entry
 * back to the same singleton.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Operations;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor
{
    using Microsoft.VisualStudio.Language.Intellisense;
    using Microsoft.VisualStudio.Text;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Completion item that keeps its menu entry, its source and its session, so that Commit can
    /// edit the buffer and report which entry was chosen.
    /// </summary>
    internal class JustCodeCompletion : Microsoft.VisualStudio.Language.Intellisense.Completion, ICustomCommit
    {
        private readonly ICodeCompletionMenuEntry codeCompletionMenuEntry;
        private readonly ICompletionSession completionSession;
        private readonly JustCodeCompletionSource completionSource;

        public JustCodeCompletion(string text, string replacementText, string description, ImageSource source, ICodeCompletionMenuEntry codeCompletionMenuEntry, JustCodeCompletionSource completionSource, ICompletionSession completionSession)
            : base(text, replacementText, description, source, null)
        {
            this.codeCompletionMenuEntry = codeCompletionMenuEntry;

            this.completionSource = completionSource;
            this.completionSession = completionSession;
        }

        /// <summary>
        /// Replaces the set's applicable span with InsertionText, which is the replacementText
        /// passed to the base constructor. The span is read against the current snapshot and mapped
        /// up to the view's top buffer. Text is replaced only when it maps to exactly one span;
        /// otherwise the buffer is left as it is, but the selected entry is still recorded.
        /// </summary>
        public void Commit()
        {
            var session = this.completionSession;
            ITrackingSpan trackingSpan = session.SelectedCompletionSet.ApplicableTo;
            ITextSnapshot snapshot = trackingSpan.TextBuffer.CurrentSnapshot;
            SnapshotSpan span = trackingSpan.GetSpan(snapshot);

            var textSpans = session.TextView.BufferGraph.MapUpToBuffer(span, SpanTrackingMode.EdgeInclusive, session.TextView.TextBuffer);
            if (textSpans.Count == 1)
            {
                var editorOperations = this.completionSource.EditorOperationsFactoryService.GetEditorOperations(session.TextView);

                // Groups the replacement into a single undo step; Complete has to be called inside
                // the using block, because the transaction is disposed when the block ends.
                using (var undo = this.completionSource.TextUndoHistoryRegistry.RegisterHistory(session.TextView.TextBuffer).CreateTransaction("JustCode Completion Text Insert"))
                {
                    var updateSpan = textSpans[0];

                    editorOperations.ReplaceText(updateSpan.Span, this.InsertionText);

                    undo.Complete();
                }
                session.TextView.Caret.EnsureVisible();
            }

            // This runs whether or not text was replaced, so the holder learns which entry was
            // committed.
            CodeCompletionDataHolder.Instance.SelectedCodeCompletionMenuEntry = this.codeCompletionMenuEntry;
        }
    }

    internal class JustCodeCompletionSource : ICompletionSource
    {
        private readonly IEditorOperationsFactoryService editorOperationsFactoryService;
        private readonly ITextUndoHistoryRegistry textUndoHistoryRegistry;

        /// <summary>
        /// Reference to the shared singleton; its entries, location and flag are read fresh in
        /// every call to AugmentCompletionSession.
        /// </summary>
        private readonly CodeCompletionDataHolder codeCompletionDataHolder = CodeCompletionDataHolder.Instance;

        internal JustCodeCompletionSource(IEditorOperationsFactoryService editorOperationsFactoryService, ITextUndoHistoryRegistry textUndoHistoryRegistry)
        {
            this.textUndoHistoryRegistry = textUndoHistoryRegistry;
            this.editorOperationsFactoryService = editorOperationsFactoryService;
        }

        /// <summary>
        /// Exposed so that JustCodeCompletion.Commit can get editor operations for the session's
        /// view.
        /// </summary>
        public IEditorOperationsFactoryService EditorOperationsFactoryService
        {
            get
            {
                return this.editorOperationsFactoryService;
            }
        }

        public ITextUndoHistoryRegistry TextUndoHistoryRegistry
        {
            get
            {
                return this.textUndoHistoryRegistry;
            }
        }

        /// <summary>
        /// Builds a single set named "All". When the holder's entry list is null, the incoming sets
        /// are left untouched. An empty list still clears the other sets and adds an empty one.
        /// </summary>
        public void AugmentCompletionSession(ICompletionSession session, IList<CompletionSet> completionSets)
        {
            var codeCompletionMenuEntries = this.codeCompletionDataHolder.CodeCompletionMenuEntries;
            var location = this.codeCompletionDataHolder.Location;

            bool JustCodeCompletionShowing = this.codeCompletionDataHolder.JustCodeCompletionShowing;
            if (JustCodeCompletionShowing)
            {
                // hide the default completion set, if we place a completion item
                completionSets.Clear();
                return;
            }


            if (codeCompletionMenuEntries != null)
            {
                var completions = new List<Completion>();

                var imageResources = new Dictionary<string, ImageSource>();
                foreach (var info in codeCompletionMenuEntries)
                {
                    ImageSource image;
                    // Loads one BitmapImage per distinct IconResourcePath within this call, so
                    // entries that share an icon reuse it; new Uri(string) requires the path to be
                    // an absolute URI string.
                    if (!imageResources.TryGetValue(info.IconResourcePath, out image))
                    {
                        image = new BitmapImage(new Uri(info.IconResourcePath));
                        imageResources.Add(info.IconResourcePath, image);
                    }

                    var completion = new JustCodeCompletion(info.Text, info.ReplacementText, info.Description, image, info, this, session);
                    completions.Add(completion);
                }

                // Clearing first makes this set the only one shown, removing any set that other
                // sources added earlier.
                completionSets.Clear();
                completionSets.Add(new CompletionSet("All", "All", this.FindTokenSpanAtPosition(session, location), completions, null));
            }
        }

        private ITrackingSpan FindTokenSpanAtPosition(ICompletionSession session, Location location)
        {
            int caretPosition = session.TextView.Caret.Position.BufferPosition.Position;

            if (location == Location.None)
            {
                return session.TextView.TextBuffer.CurrentSnapshot.CreateTrackingSpan(new Microsoft.VisualStudio.Text.Span(caretPosition, 0), SpanTrackingMode.EdgeInclusive);
            }
            else
            {
                if (location.Line < 1 || location.Line > session.TextView.TextBuffer.CurrentSnapshot.LineCount)
                {
                    return session.TextView.TextBuffer.CurrentSnapshot.CreateTrackingSpan(new Microsoft.VisualStudio.Text.Span(caretPosition, 0), SpanTrackingMode.EdgeInclusive);
                }

                int trackingStart = session.TextView.TextBuffer.CurrentSnapshot.GetLineFromLineNumber(location.Line - 1).Start.Position + location.Column - 1;
                // A start past the caret would give a negative length, so the start is pulled back
                // to the caret and the span is empty.
                if (trackingStart > caretPosition)
                {
                    trackingStart = caretPosition;
                }

                // EdgeInclusive lets the span grow as the user keeps typing at its end, so a
                // commit also covers characters typed after the session began.
                return session.TextView.TextBuffer.CurrentSnapshot.CreateTrackingSpan(new Microsoft.VisualStudio.Text.Span(trackingStart, caretPosition - trackingStart), SpanTrackingMode.EdgeInclusive);
            }
        }

        public void Dispose()
        {
        }
    }
}
