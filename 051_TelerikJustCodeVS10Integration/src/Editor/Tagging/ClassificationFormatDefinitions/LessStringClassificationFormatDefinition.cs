using System;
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
    ///Classification type definition export for JustCode Less String
    ///</summary> 
    [Export(typeof(EditorFormatDefinition))]
    [ClassificationType(ClassificationTypeNames = LessStringClassificationFormatDefinition.Name)]
    [Name(LessStringClassificationFormatDefinition.Name)]
    [UserVisible(true)] //set to false to hide it from the Editor Format Items list
    [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
    internal sealed class LessStringClassificationFormatDefinition : ClassificationFormatDefinition
    {
        /// <summary>
        /// Defines the name of Less String classification format
        /// </summary>
        public const string Name = "JustCode Less String";
    
        /// <summary>
        /// Defines the visual format for the "JustCode Less String" classification type
        /// </summary>
        [Name(Name)]
        [BaseDefinition(PredefinedClassificationTypeNames.FormalLanguage)]
        [Export]
#pragma warning disable 0649
        internal ClassificationTypeDefinition ClassificationTypeDefinition;
#pragma warning restore 0649

        /// <summary>
        /// Initializes a new instance of the <see cref="LessStringClassificationFormatDefinition"/> class.
        /// </summary>
        public LessStringClassificationFormatDefinition()
        {
            this.DisplayName = Name; //human readable version of the name
            this.ForegroundColor = global::System.Windows.Media.Color.FromRgb((byte)0, (byte)0, (byte)255);
        }
    }
}
