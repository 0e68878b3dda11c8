using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// A tag that the editor marks with a text marker (a coloured background).
    /// </summary>
    public interface IJustCodeTextMarkerTag : IJustCodeTag, ITextMarkerTag
    {
    }
}
