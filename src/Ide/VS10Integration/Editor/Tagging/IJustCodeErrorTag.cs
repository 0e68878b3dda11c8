using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// A tag that the editor underlines as an error or warning (squiggle).
    /// </summary>
    public interface IJustCodeErrorTag : IJustCodeTag, IErrorTag
    {
    }
}
