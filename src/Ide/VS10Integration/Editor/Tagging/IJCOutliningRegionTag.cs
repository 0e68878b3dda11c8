using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// A tag that the editor shows as a region it can collapse.
    /// </summary>
    public interface IJCOutliningRegionTag : IJustCodeTag, IOutliningRegionTag
    {
    }
}
