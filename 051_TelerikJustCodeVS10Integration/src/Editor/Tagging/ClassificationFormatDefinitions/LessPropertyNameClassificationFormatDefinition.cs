/*
 * Declares the "JustCode Less Property Name" classification type, derived from "formal language",
 * and its default pure red foreground (RGB 255, 0, 0). UserVisible lists it in the editor's font
 * and colour settings, where users can change it.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessPropertyNameClassificationFormatDefinition.Name)]
  [Name(LessPropertyNameClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessPropertyNameClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Property Name";

    /// <summary>
    /// This literal has to match the Name constant; otherwise the format definition above no longer
    /// attaches to this type.
    /// </summary>
    [Export]
    [Name("JustCode Less Property Name")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessPropertyNameClassificationFormatDefinition()
    {
      DisplayName = LessPropertyNameClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(255, 0, 0);
    }
  }
}
