/*
 * Declares the "JustCode Constant Identifier" classification type, derived from "formal language",
 * and its default look: bold purple text (RGB 128, 0, 128). UserVisible lists it in the editor's
 * font and colour settings, where users can change it.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
  [Export(typeof(EditorFormatDefinition))]
  [ClassificationType(ClassificationTypeNames = ConstantIdentifierClassificationFormatDefinition.Name)]
  [Name(ConstantIdentifierClassificationFormatDefinition.Name)]
  [UserVisible(true)]
  [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
  internal sealed class ConstantIdentifierClassificationFormatDefinition : ClassificationFormatDefinition
  {
    public const string Name = "JustCode Constant Identifier";

    /// <summary>
    /// This Name must equal the Name constant, because the format definition attaches to the type
    /// through that string.
    /// </summary>
    [Export]
    [Name("JustCode Constant Identifier")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public ConstantIdentifierClassificationFormatDefinition()
    {
      DisplayName = ConstantIdentifierClassificationFormatDefinition.Name;
      ForegroundColor = Color.FromRgb(128, 0, 128);
      IsBold = true;
    }
  }
}
