/*
 * Provider contract that builds a tooltip tag from an editor underlining in a given file.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public interface IJustCodeToolTipTagProvider : IJustCodeTagProvider
    {
        IJustCodeToolTipTag GetToolTipTag(EditorUnderlining underlining, FilePath file);
    }
}
