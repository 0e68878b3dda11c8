/*
 * Base provider contract: maps an underlining in a file to a tag, names the tag type produced, and
 * filters which underlinings apply.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using System;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public interface IJustCodeTagProvider
    {
        IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file);
        Type TagType { get; }
        Func<FilePath, EditorUnderlining, bool> UnderliningFilter { get; }
    }
}
