/*
 * Declares the "JustCode Less Keyword" classification type, derived from "formal language", and
 * its default pure blue foreground (RGB 0, 0, 255), shared with the Less color hash, dimension and
 * number formats. UserVisible shows it in the editor's font and colour settings.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessKeywordClassificationFormatDefinition.Name)]
  [Name(LessKeywordClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessKeywordClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Keyword";

    /// <summary>
    /// This literal must stay equal to the Name constant, because the format definition attaches to
    /// the type by that string.
    /// </summary>
    [Export]
    [Name("JustCode Less Keyword")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessKeywordClassificationFormatDefinition()
    {
      DisplayName = LessKeywordClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(0, 0, 255);
    }
  }
}
