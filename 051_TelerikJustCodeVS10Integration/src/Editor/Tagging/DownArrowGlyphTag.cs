/*
 * Tag for a down-arrow margin glyph on an underlined location; it adds nothing and hands the
 * engine, underlining and file path to ArrowGlyphTag.
 */
#region Using Directives

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;

#endregion

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class DownArrowGlyphTag : ArrowGlyphTag
    {
        public DownArrowGlyphTag(IEngine engine, EditorUnderlining underlining, FilePath filePath)
            : base(engine, underlining, filePath)
        {
        }
    }
}
