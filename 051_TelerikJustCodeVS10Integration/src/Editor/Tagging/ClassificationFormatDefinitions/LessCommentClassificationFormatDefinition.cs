/*
 * Declares the "JustCode Less Comment" classification type, derived from "formal language", and
 * its default dark green foreground (RGB 0, 100, 0). UserVisible lists it in the editor's font and
 * colour settings, where the colour can be changed.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessCommentClassificationFormatDefinition.Name)]
  [Name(LessCommentClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessCommentClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Comment";

    /// <summary>
    /// The exported type's Name must stay equal to the Name constant, or the format no longer
    /// attaches to it.
    /// </summary>
    [Export]
    [Name("JustCode Less Comment")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessCommentClassificationFormatDefinition()
    {
      DisplayName = LessCommentClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(0, 100, 0);
    }
  }
}
