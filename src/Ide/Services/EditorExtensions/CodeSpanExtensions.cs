using Microsoft.VisualStudio.Text;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services.EditorExtensions
{
    /// <summary>
    /// Code spans (1-based lines and columns, the end exclusive) in an editor's text snapshot.
    /// </summary>
    public static class CodeSpanExtensions
    {
        /// <summary>
        /// The snapshot span of the code span, its columns cut to their lines; null when a line is not in the snapshot
        /// or the end comes before the start.
        /// </summary>
        public static SnapshotSpan? TryConvertToVsSnapshotSpan(this CodeSpan codeSpan, ITextSnapshot snapshot)
        {
            int? start = Position(snapshot, codeSpan.StartLine, codeSpan.StartColumn);
            int? end = Position(snapshot, codeSpan.EndLine, codeSpan.EndColumn);
            if (!start.HasValue || !end.HasValue || end.Value < start.Value)
            {
                return null;
            }

            return new SnapshotSpan(snapshot, start.Value, end.Value - start.Value);
        }

        /// <summary>
        /// The span of the code span in the snapshot's text, as TryConvertToVsSnapshotSpan finds it.
        /// </summary>
        public static Span? TryConvertToVsSpan(this CodeSpan codeSpan, ITextSnapshot snapshot)
        {
            SnapshotSpan? span = codeSpan.TryConvertToVsSnapshotSpan(snapshot);
            return span.HasValue ? span.Value.Span : (Span?)null;
        }

        /// <summary>
        /// The span of the code span in the snapshot, columns past the end of their line in virtual space; null when a
        /// line is not in the snapshot or the end comes before the start.
        /// </summary>
        public static VirtualSnapshotSpan? TryConvertToVsVirtualSnapshotSpan(this CodeSpan codeSpan, ITextSnapshot snapshot)
        {
            if (!Position(snapshot, codeSpan.StartLine, codeSpan.StartColumn).HasValue || !Position(snapshot, codeSpan.EndLine, codeSpan.EndColumn).HasValue)
            {
                return null;
            }

            var start = new VirtualSnapshotPoint(snapshot.GetLineFromLineNumber(codeSpan.StartLine - 1), codeSpan.StartColumn - 1);
            var end = new VirtualSnapshotPoint(snapshot.GetLineFromLineNumber(codeSpan.EndLine - 1), codeSpan.EndColumn - 1);
            return end < start ? (VirtualSnapshotSpan?)null : new VirtualSnapshotSpan(start, end);
        }

        private static int? Position(ITextSnapshot snapshot, int line, int column)
        {
            if (line < 1 || line > snapshot.LineCount || column < 1)
            {
                return null;
            }

            ITextSnapshotLine snapshotLine = snapshot.GetLineFromLineNumber(line - 1);
            return snapshotLine.Start.Position + System.Math.Min(column - 1, snapshotLine.Length);
        }
    }
}
