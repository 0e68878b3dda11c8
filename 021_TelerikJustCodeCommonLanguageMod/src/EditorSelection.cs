/*
 * A serializable editor selection holding a file, a span, an optional offset and length, and a
 * caret position. All constructors chain into the five-argument one, which stores the span after
 * inverting it when IsInverted reports true.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct EditorSelection : ISelection
    {
        /// <summary>
        /// The default caret is the end location of the span as passed in, taken before any
        /// inversion; offset and length default to 0.
        /// </summary>
        public EditorSelection(FilePath filepath, CodeSpan selection)
            : this(filepath, selection, 0, 0, selection.EndLocation)
        { }

        public EditorSelection(FilePath filepath, CodeSpan selection, Location caretPosition)
            : this(filepath, selection, 0, 0, caretPosition)
        { }

        public EditorSelection(FilePath filepath, CodeSpan selection, int offset, int length)
            : this(filepath, selection, offset, length, selection.EndLocation)
        { }

        public EditorSelection(FilePath filepath, CodeSpan selection, int offset, int length, Location caretPosition)
            : this()
        {
            this.FilePath = filepath;
            if (selection.IsInverted)
                selection = selection.Invert();

            this.Selection = selection;
            this.CaretPosition = caretPosition;
            this.Offset = offset;
            this.Length = length;
        }

        [DataMember]
        public FilePath FilePath;

        [DataMember]
        public CodeSpan Selection;

        [DataMember]
        public Location CaretPosition;

        [DataMember]
        public int Offset;

        [DataMember]
        public int Length;
    }
}
