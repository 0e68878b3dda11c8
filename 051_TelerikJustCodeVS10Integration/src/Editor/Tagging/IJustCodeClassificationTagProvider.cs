/*
 * Contract for a provider that turns an editor underlining in a file into a classification tag.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Services;

    public interface IJustCodeClassificationTagProvider : IJustCodeTagProvider
    {
        IJustCodeClassificationTag GetClassificationTag(EditorUnderlining underlining, FilePath file);
    }
}
