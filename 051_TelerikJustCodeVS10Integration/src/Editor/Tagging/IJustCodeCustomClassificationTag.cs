/*
 * Editor tag that carries a Visual Studio classification type for its span.
 */
using Microsoft.VisualStudio.Text.Classification;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public interface IJustCodeCustomClassificationTag : IJustCodeTag
    {
        IClassificationType ClassificationType { get; }
    }
}
