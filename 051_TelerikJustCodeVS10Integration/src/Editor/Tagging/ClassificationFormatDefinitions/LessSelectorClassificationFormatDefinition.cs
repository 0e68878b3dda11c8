using Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
    using System.ComponentModel.Composition;
    using System.Windows.Media;

    using Microsoft.VisualStudio.Language.StandardClassification;
    using Microsoft.VisualStudio.Text.Classification;
    using Microsoft.VisualStudio.Utilities;

    ///<summary>
    ///Classification type definition export for JustCode Less Selector
    ///</summary>
    [Export(typeof(EditorFormatDefinition))]
    [ClassificationType(ClassificationTypeNames = LessSelectorClassificationFormatDefinition.Name)]
    [Name(LessSelectorClassificationFormatDefinition.Name)]
    [UserVisible(true)] //set to false to hide it from the Editor Format Items list
    [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
    internal sealed class LessSelectorClassificationFormatDefinition : ClassificationFormatDefinition
    {
        /// <summary>
        /// Defines the name of Less Selector classification format
        /// </summary>
        public const string Name = "JustCode Less Selector";

        /// <summary>
        /// Defines the visual format for the "JustCode Less Selector" classification type
        /// </summary>
        [Export]
        [Name(Name)]
        [BaseDefinition(PredefinedClassificationTypeNames.FormalLanguage)]
#pragma warning disable 0649
        internal ClassificationTypeDefinition ClassificationTypeDefinition;
#pragma warning restore 0649

        /// <summary>
        /// Initializes a new instance of the <see cref="LessSelectorClassificationFormatDefinition"/> class.
        /// </summary>
        public LessSelectorClassificationFormatDefinition()
        {
            this.DisplayName = Name; //human readable version of the name
            this.ForegroundColor = global::System.Windows.Media.Color.FromRgb((byte)128, (byte)0, (byte)0);
        }
    }
}
