/*
 * Represents one arrow mark in the editor margin tied to an engine underlining. When the margin is
 * clicked, the mouse handler calls NavigateToTarget, which sends the marker's command to the
 * engine with this file and the underlined code span as the selection context.
 */
using System;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Engine;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    using Telerik.JustCode.Common;

    public class ArrowGlyphTag : IJustCodeGlyphTag
    {
        private readonly IEngine engine;
        private readonly EditorUnderlining underlining;
        private readonly FilePath filePath;

        public ArrowGlyphTag(IEngine engine, EditorUnderlining underlining, FilePath filePath)
        {
            Argument.MustNotBeNull(engine, nameof(engine));
            Argument.MustNotBeNull(underlining, nameof(underlining));
            Argument.MustNotBeNull(filePath, nameof(filePath));

            this.filePath = filePath;
            this.underlining = underlining;
            this.engine = engine;
        }

        public SnapshotSpan Span { get; set; }

        /// <summary>
        /// EdgeInclusive lets the tag's span grow when text is typed at either of its edges.
        /// </summary>
        public SpanTrackingMode SpanTrackingMode => SpanTrackingMode.EdgeInclusive;

        public void NavigateToTarget()
        {
            // Only an underlining that carries a CodeMarker with a non-empty command identifier
            // can navigate, and anything else makes the click a no-op.
            CodeMarker codeMarker = underlining.Obj as CodeMarker;
            if (codeMarker == null || string.IsNullOrEmpty(codeMarker.CommandIdentifier))
            {
                return;
            }

            engine.PerformCommand(codeMarker.CommandIdentifier, new SelectionContext(this.filePath, this.underlining.CodeSpan));
        }
    }
}
