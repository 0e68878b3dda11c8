/*
 * Declares the "JustCode Less Number" classification type, derived from "formal language", and its
 * default pure blue foreground (RGB 0, 0, 255), the same as the Less color hash, dimension and
 * keyword formats. UserVisible lists it in the editor's font and colour settings.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessNumberClassificationFormatDefinition.Name)]
  [Name(LessNumberClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessNumberClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Number";

    /// <summary>
    /// The Name here must equal the Name constant, since the format definition links to the type by
    /// that string.
    /// </summary>
    [Export]
    [Name("JustCode Less Number")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessNumberClassificationFormatDefinition()
    {
      DisplayName = LessNumberClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(0, 0, 255);
    }
  }
}
