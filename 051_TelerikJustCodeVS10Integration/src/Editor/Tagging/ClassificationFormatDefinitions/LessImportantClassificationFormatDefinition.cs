/*
 * Declares the "JustCode Less Important" classification type, derived from "formal language", and
 * its default magenta foreground (RGB 255, 0, 255). UserVisible lists it in the editor's font and
 * colour settings, where users can change it.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = LessImportantClassificationFormatDefinition.Name)]
  [Name(LessImportantClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class LessImportantClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Less Important";

    /// <summary>
    /// Keep this Name equal to the Name constant; the format definition finds the type only through
    /// that string.
    /// </summary>
    [Export]
    [Name("JustCode Less Important")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public LessImportantClassificationFormatDefinition()
    {
      DisplayName = LessImportantClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(255, 0, 255);
    }
  }
}
