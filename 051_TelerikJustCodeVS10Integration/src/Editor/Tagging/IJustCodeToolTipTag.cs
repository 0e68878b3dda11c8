/*
 * Editor tag that supplies the content shown as its tooltip.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public interface IJustCodeToolTipTag : IJustCodeTag
    {
        object ToolTipContent { get; }
    }
}
