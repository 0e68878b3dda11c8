/*
 * Registers a classification type for stylesheet variables and its display format through MEF.
 * Spans classified under this name are drawn with a fixed RGB foreground, and the format appears
 * in the editor's font and color settings.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
    [Export(typeof(EditorFormatDefinition))]
    [Name("JustCode Less Variable")]
    [ClassificationType(ClassificationTypeNames = LessVariableClassificationFormatDefinition.Name)]
    [UserVisible(true)]    
    [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
    internal sealed class LessVariableClassificationFormatDefinition : ClassificationFormatDefinition
    {
        /// <summary>
        /// Tag providers look up the classification type by this string, so it must stay equal to
        /// both Name attributes.
        /// </summary>
        public const string Name = "JustCode Less Variable";


        [Export]
        [Name("JustCode Less Variable")]
        [BaseDefinition("formal language")]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        public LessVariableClassificationFormatDefinition()
        {
            DisplayName = LessVariableClassificationFormatDefinition.Name;
            this.ForegroundColor = Color.FromRgb(128, 0, 128);
        }
    }
}
