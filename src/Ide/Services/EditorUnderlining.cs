using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A span of a file that the editor underlines, its kind, and the object and text it shows (such as a code marker).
    /// </summary>
    public class EditorUnderlining
    {
        public EditorUnderlining(CodeSpan codeSpan, object obj)
        {
            this.CodeSpan = codeSpan;
            this.Obj = obj;
        }

        public EditorUnderlining(CodeSpan codeSpan, EditorUnderliningKind kind)
            : this(null, null, codeSpan, kind)
        {
        }

        public EditorUnderlining(object obj, string text, CodeSpan codeSpan, EditorUnderliningKind kind)
            : this(codeSpan, obj)
        {
            this.Text = text;
            this.Kind = kind;
        }

        public CodeSpan CodeSpan { get; private set; }

        public object Obj { get; private set; }

        public string Text { get; private set; }

        public EditorUnderliningKind Kind { get; private set; }

        /// <summary>
        /// The version of the open file whose text the span was computed on; null for the current text.
        /// </summary>
        public long? FileVersion { get; set; }

        /// <summary>
        /// Follows the span through the editor's later changes, once an editor has shown it.
        /// </summary>
        public UnderliningCodeSpanTracker CodeSpanTracker { get; set; }

        private CodeMarker CodeMarker
        {
            get { return this.Obj as CodeMarker; }
        }

        public bool IsError
        {
            get { return this.CodeMarker != null && this.CodeMarker.Appearance.Equals(CodeMarkerAppearance.Error); }
        }

        public bool IsWarning
        {
            get { return this.CodeMarker != null && this.CodeMarker.Appearance.Equals(CodeMarkerAppearance.Warning); }
        }

        public bool IsDeadCodeError
        {
            get { return this.Kind == EditorUnderliningKind.DeadCodeError; }
        }

        public bool IsDeadCodeWarning
        {
            get { return this.Kind == EditorUnderliningKind.DeadCodeWarning; }
        }

        public bool IsGlyph
        {
            get { return this.Kind == EditorUnderliningKind.UpArrow || this.Kind == EditorUnderliningKind.DownArrow; }
        }
    }
}
