/*
 * Declares the "JustCode Less Color Hash" classification type, derived from "formal language", and
 * its default pure blue foreground (RGB 0, 0, 255). The Less dimension, keyword and number formats
 * use the same blue. UserVisible lists it in the editor's font and colour settings.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessColorHashClassificationFormatDefinition.Name)]
  [Name(LessColorHashClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessColorHashClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Color Hash";

    /// <summary>
    /// This literal has to match the Name constant, which is what links the format definition to
    /// this type.
    /// </summary>
    [Export]
    [Name("JustCode Less Color Hash")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessColorHashClassificationFormatDefinition()
    {
      DisplayName = LessColorHashClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(0, 0, 255);
    }
  }
}
