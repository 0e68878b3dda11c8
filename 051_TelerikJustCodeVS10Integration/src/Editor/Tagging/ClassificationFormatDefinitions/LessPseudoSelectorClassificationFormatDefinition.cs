using Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
    using System.ComponentModel.Composition;
    using System.Windows.Media;

    using Microsoft.VisualStudio.Language.StandardClassification;
    using Microsoft.VisualStudio.Text.Classification;
    using Microsoft.VisualStudio.Utilities;

    ///<summary>
    ///Classification type definition export for JustCode Less Pseudo-selector
    ///</summary>
    [Export(typeof(EditorFormatDefinition))]
    [ClassificationType(ClassificationTypeNames = LessPseudoSelectorClassificationFormatDefinition.Name)]
    [Name(LessPseudoSelectorClassificationFormatDefinition.Name)]
    [UserVisible(true)] //set to false to hide it from the Editor Format Items list
    [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
    internal sealed class LessPseudoSelectorClassificationFormatDefinition : ClassificationFormatDefinition
    {
        /// <summary>
        /// Defines the name of Less Pseudo-selector classification format
        /// </summary>
        public const string Name = "JustCode Less Pseudo-selector";

        /// <summary>
        /// Defines the visual format for the "JustCode Less Pseudo-selector" classification type
        /// </summary>
        [Export]
        [Name(Name)]
        [BaseDefinition(PredefinedClassificationTypeNames.FormalLanguage)]
#pragma warning disable 0649
        internal ClassificationTypeDefinition ClassificationTypeDefinition;
#pragma warning restore 0649

        /// <summary>
        /// Initializes a new instance of the <see cref="LessPseudoSelectorClassificationFormatDefinition"/> class.
        /// </summary>
        public LessPseudoSelectorClassificationFormatDefinition()
        {
            this.DisplayName = Name; //human readable version of the name
            this.ForegroundColor = global::System.Windows.Media.Color.FromRgb((byte)128, (byte)0, (byte)0);
        }
    }
}
