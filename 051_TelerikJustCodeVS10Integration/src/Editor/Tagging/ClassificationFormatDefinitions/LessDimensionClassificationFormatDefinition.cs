/*
 * Declares the "JustCode Less Dimension" classification type, derived from "formal language", and
 * its default pure blue foreground (RGB 0, 0, 255), the same blue as the Less color hash, keyword
 * and number formats. UserVisible shows it in the font and colour settings.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessDimensionClassificationFormatDefinition.Name)]
  [Name(LessDimensionClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessDimensionClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Dimension";

    /// <summary>
    /// This literal must match the Name constant used by ClassificationType above, which ties the
    /// format to this type.
    /// </summary>
    [Export]
    [Name("JustCode Less Dimension")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessDimensionClassificationFormatDefinition()
    {
      DisplayName = LessDimensionClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(0, 0, 255);
    }
  }
}
