/*
 * Creates up- or down-arrow glyph tags for glyph underlinings, handing each tag the imported
 * engine, the underlining and the file path.
 */
using System;
using System.ComponentModel.Composition;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class GlyphTagProvider : IJustCodeTagProvider
    {
        /// <summary>
        /// Set by MEF import and passed unchanged into each arrow tag.
        /// </summary>
        [Import]
        public IEngine Engine { get; set; }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // Broader than GetTag: a glyph underlining of any kind other than UpArrow or
                // DownArrow passes here but gets null there.
                return (f, u) => u.IsGlyph;
            }
        }

        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath filePath)
        {
            if (underlining.Kind == EditorUnderliningKind.UpArrow)
            {
                var tag = new UpArrowGlyphTag(Engine, underlining, filePath);
                return tag;
            }
            else if(underlining.Kind == EditorUnderliningKind.DownArrow)
            {
                var tag = new DownArrowGlyphTag(Engine, underlining, filePath);
                return tag;
            }

            return null;
        }
      
        public Type TagType
        {
            // Both arrow tags are reported under the one glyph tag interface.
            get { return typeof(IJustCodeGlyphTag); }
        }
    }
}
