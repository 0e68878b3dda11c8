/*
 * Converts structural editor underlinings into StructuralHighlightingTag objects by copying the
 * highlighting type, kind, code span and file path. UnderliningFilter narrows the input to
 * underlinings of the structural-highlighting kind.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

using Telerik.JustCode.VS10Integration.Editor.Tagging;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.StructuralHighlighting.UI
{
	/// <summary>
	/// Represents a tag provider that gives structural highlighting tags for the provided editor underlinings.
	/// </summary>
	[Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
	public class StructuralHighlightingTagProvider : IJustCodeTagProvider
	{
		public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
		{
			// Returns null for any underlining that is not a StructuralEditorUnderlining, even
			// when it passed the kind filter.
			var o = underlining as StructuralEditorUnderlining;
			if (o == null)
			{
				return null;
			}

			var tag = new StructuralHighlightingTag()
			{
                Type = o.HighlightingType,
				Kind = o.HighlightingKind,
				FilePath = file,
                CodeSpan = o.CodeSpan
			};

			return tag;
		}

		/// <summary>
		/// Reports the adornment-tag interface rather than the concrete tag class;
		/// StructuralHighlightingTag implements that interface.
		/// </summary>
		public Type TagType
		{
			get { return typeof(IJustCodeAdornmentTag); }
		}

		public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
		{
			get
			{
                return (f, u) => u.Kind == EditorUnderliningKind.StructuralHighlighting;
			}
		}
	}
}
