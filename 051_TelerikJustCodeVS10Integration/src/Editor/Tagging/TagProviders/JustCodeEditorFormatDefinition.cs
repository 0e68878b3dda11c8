/*
 * Builds an editor format definition from a CodeFormatDefinition by copying its name and colors.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Classification;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [UserVisible(true)]
    public class JustCodeEditorFormatDefinition : EditorFormatDefinition
    {
        public JustCodeEditorFormatDefinition(CodeFormatDefinition definition)
        {
            DisplayName = definition.Name;

            ForegroundColor = definition.ForegroundColor;
            // A color is user-customizable only when the definition supplies it; a null
            // background, for example, leaves BackgroundCustomizable false.
            ForegroundCustomizable = definition.ForegroundColor.HasValue;

            BackgroundColor = definition.BackgroundColor;
            BackgroundCustomizable = definition.BackgroundColor.HasValue;
        }
    }
}
