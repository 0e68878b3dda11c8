/*
 * Marks parameter hint underlinings with an empty VsTextAdornmentTag, the only tag type
 * HintAdornmentFactory draws a line for.
 */
using System;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System.ComponentModel.Composition;
    using System.Security.AccessControl;

    using Telerik.JustCode.VS10Integration.Editor.Adornments;

    using Color = System.Windows.Media.Color;

    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [Export(typeof(IJustCodeTagProvider))]
    public class HintTagProvider : IJustCodeTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            if (underlining.Kind == EditorUnderliningKind.ParameterHint)
            {
                // The tag carries no data from the underlining or the file; any other kind returns
                // null.
                var t = new VsTextAdornmentTag();

                return t;
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // Matches GetTag exactly, ignoring the file path.
                return (f, u) => u.Kind == EditorUnderliningKind.ParameterHint;
            }
        }

        public Type TagType
        {
            // The tag is reported under the adornment tag interface rather than its concrete type.
            get { return typeof(IJustCodeAdornmentTag); }
        }
    }
}
