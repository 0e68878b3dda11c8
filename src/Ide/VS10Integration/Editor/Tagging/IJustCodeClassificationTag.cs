using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// A tag that the editor colours with one of its classification types (identifier and LESS colours).
    /// </summary>
    public interface IJustCodeClassificationTag : IJustCodeTag, IClassificationTag
    {
    }
}
