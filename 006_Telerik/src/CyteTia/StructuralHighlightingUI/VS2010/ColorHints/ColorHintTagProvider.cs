/*
 * Turns color-hint underlinings into ColorHintTag objects for the editor's tagging layer.
 * UnderliningFilter admits only ColorHint underlinings. GetTag copies the file, code span and
 * AppearanceData into a new tag, which ColorHintsAdornmentFactory later draws.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.VS10Integration.Editor;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using System;

namespace Telerik.JustCode.StructuralHighlightingUI.VS2010.ColorHints
{
    [System.ComponentModel.Composition.Export(typeof(IJustCodeTagProvider))]
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class ColorHintTagProvider :
        IJustCodeTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            // The as-cast gives null for any other underlining type, and null is then returned
            // instead of a tag.
            var colorHint = underlining as ColorHintUnderlining;
            if (colorHint != null)
            {

                var colorHintTag = new ColorHintTag
                {
                    FilePath = file,
                    CodeSpan = underlining.CodeSpan,
                    ColorHashString = colorHint.AppearanceData
                };

                return colorHintTag;
            }

            return null;
        }

        /// <summary>
        /// Reported as IJustCodeAdornmentTag, the interface ColorHintTag implements.
        /// </summary>
        public Type TagType
        {
            get
            {
                return typeof(IJustCodeAdornmentTag);
            }
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.ColorHint;
            }
        }
    }
}
