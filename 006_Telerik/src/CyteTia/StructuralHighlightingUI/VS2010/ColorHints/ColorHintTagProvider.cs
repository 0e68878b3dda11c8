using Telerik.CyteTia.CommonLanguageModel;
using Telerik.CyteTia.Services;
using Telerik.CyteTia.UserInterface;
using Telerik.CyteTia.VS10Integration.Editor;
using Telerik.CyteTia.VS10Integration.Editor.Tagging;
using System;

namespace Telerik.CyteTia.StructuralHighlightingUI.VS2010.ColorHints
{
    [System.ComponentModel.Composition.Export(typeof(ICyteTiaTagProvider))]
    [System.ComponentModel.Composition.PartMetadata("CyteTiaCreationTimeMetadata", 2)]
    public class ColorHintTagProvider :
        ICyteTiaTagProvider
    {
        public ICyteTiaTag GetTag(EditorUnderlining underlining, FilePath file)
        {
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

        public Type TagType
        {
            get
            {
                return typeof(ICyteTiaAdornmentTag);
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
