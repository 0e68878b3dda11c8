/*
 * Tag for an up-arrow margin glyph on an underlined location; it adds nothing and passes the
 * engine, underlining and file path to ArrowGlyphTag.
 */
#region Using Directives

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;

#endregion

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class UpArrowGlyphTag : ArrowGlyphTag
    {
        public UpArrowGlyphTag(IEngine engine, EditorUnderlining underlining, FilePath filePath)
            : base(engine, underlining, filePath)
        {
        }
    }
}
