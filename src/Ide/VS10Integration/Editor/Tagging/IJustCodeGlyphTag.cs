using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// A tag that the editor shows as a glyph in its margin.
    /// </summary>
    public interface IJustCodeGlyphTag : IJustCodeTag, IGlyphTag
    {
    }
}
