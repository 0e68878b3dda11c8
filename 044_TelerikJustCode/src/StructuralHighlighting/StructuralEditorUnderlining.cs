/*
 * Extends the editor underlining with the structural kind and type of the span it marks. Both are
 * set once through the constructor and kept as settable properties next to the base underlining's
 * data.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.StructuralHighlighting
{
	public class StructuralEditorUnderlining : EditorUnderlining
	{
		public StructuralEditorUnderlining(object obj, string text, CodeSpan codeSpan, EditorUnderliningKind kind, StructuralHighlightingKind highlightingKind, StructuralHighlightingType highlightingType)
			: base(obj, text, codeSpan, kind)
		{
			this.HighlightingKind = highlightingKind;
			this.HighlightingType = highlightingType;
		}

		public StructuralHighlightingKind HighlightingKind { get; set; }

		public StructuralHighlightingType HighlightingType { get; set; }
	}
}
