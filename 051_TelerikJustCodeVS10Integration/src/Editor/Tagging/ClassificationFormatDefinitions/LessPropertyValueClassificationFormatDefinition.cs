using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;

using Microsoft.VisualStudio.Language.StandardClassification;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

using Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
    ///<summary>
    ///Classification type definition export for JustCode Less Property Value
    ///</summary> 
    [Export(typeof(EditorFormatDefinition))]
    [ClassificationType(ClassificationTypeNames = LessPropertyValueClassificationFormatDefinition.Name)]
    [Name(LessPropertyValueClassificationFormatDefinition.Name)]
    [UserVisible(true)] //set to false to hide it from the Editor Format Items list
    [Order(After = "Formal Language Priority")]
    [Order(Before = "JustCode Less Variable")]
    [Order(Before = "JustCode Less Dimension")]
    [Order(Before = "JustCode Less Color Hash")]
    [Order(Before = "JustCode Less Number")]
    [Order(Before = LessStringClassificationFormatDefinition.Name)]
    internal sealed class LessPropertyValueClassificationFormatDefinition : ClassificationFormatDefinition
    {
        /// <summary>
        /// Defines the name of Less Property Value classification format
        /// </summary>
        public const string Name = "JustCode Less Property Value";
    
        /// <summary>
        /// Defines the visual format for the "JustCode Less Property Value" classification type
        /// </summary>
        [Name(Name)]
        [BaseDefinition(PredefinedClassificationTypeNames.FormalLanguage)]
        [Export]
#pragma warning disable 0649
        internal ClassificationTypeDefinition ClassificationTypeDefinition;
#pragma warning restore 0649

        /// <summary>
        /// Initializes a new instance of the <see cref="LessPropertyValueClassificationFormatDefinition"/> class.
        /// </summary>
        public LessPropertyValueClassificationFormatDefinition()
        {
            this.DisplayName = Name; //human readable version of the name
            this.ForegroundColor = global::System.Windows.Media.Color.FromRgb((byte)0, (byte)0, (byte)255);
        }
    }
}
