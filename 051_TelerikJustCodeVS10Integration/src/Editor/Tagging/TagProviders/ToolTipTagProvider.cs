/*
 * Produces tool-tip tags that carry the underlining's text for IDE error markers, reference error
 * underlines and syntax errors, and returns null for every other kind.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [PartMetadata("JustCodeCreationTimeMetadata", ServicesCreationTime.Low)]
    [Export(typeof(IJustCodeTagProvider))]
    public class ToolTipTagProvider : IJustCodeToolTipTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            return GetToolTipTag(underlining, file);
        }

        public IJustCodeToolTipTag GetToolTipTag(EditorUnderlining underlining, FilePath file)
        {
            // UnderliningFilter accepts the same three kinds, so an underlining that passes the
            // filter always yields a tag here.
            if (underlining.Kind == EditorUnderliningKind.IdeErrorMarker ||
                underlining.Kind == EditorUnderliningKind.ReferenceErrorUnderline ||
                underlining.Kind == EditorUnderliningKind.SyntaxError)
            {
                var tooltip = new JustCodeToolTipTag(underlining.Text);
                return tooltip;
            }
            else
            {
                return null;
            }
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.IdeErrorMarker || u.Kind == EditorUnderliningKind.ReferenceErrorUnderline || u.Kind == EditorUnderliningKind.SyntaxError;
            }
        }

        public Type TagType
        {
            get
            {
                // JcBatchedTagger.InitializeTagProviders excludes providers with this tag type, so
                // that tagger never collects these tags.
                return typeof(IJustCodeToolTipTag);
            }
        }
    }
}
