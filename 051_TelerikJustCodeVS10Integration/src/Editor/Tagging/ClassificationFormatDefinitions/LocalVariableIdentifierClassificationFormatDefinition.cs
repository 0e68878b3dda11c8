using Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Media;

    using Microsoft.VisualStudio.Language.StandardClassification;
    using Microsoft.VisualStudio.Text.Classification;
    using Microsoft.VisualStudio.Utilities;

    /// <summary>
    /// Export a <see cref="EditorFormatDefinition"/>, which is used to create the actual format definition
    /// </summary>
    [Export(typeof(EditorFormatDefinition))]

    /// <summary>
    /// This specifies the classification type misc. user ordering makes it possible to show up the editor last.
    /// </summary>
    [ClassificationType(ClassificationTypeNames = LocalVariableIdentifierClassificationFormatDefinition.Name)]

    /// <summary>
    /// Specifies the name for the format definition.
    /// </summary>
    [Name(LocalVariableIdentifierClassificationFormatDefinition.Name)]

    /// <summary>
    /// Set to false to hide the format definition from the Editor Format Items list
    /// </summary>
    [UserVisible(true)]

    /// <summary>
    /// Set the priotity to show up the editor last
    /// </summary>
    [Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
    internal sealed class LocalVariableIdentifierClassificationFormatDefinition : ClassificationFormatDefinition
    {
        /// <summary>
        /// Defines the name of Local Variable Identifier classification format
        /// </summary>
        public const string Name = "JustCode Local Variable Identifier";

        /// <summary>
        /// Defines the visual format for the Local Variable Identifier classification type
        /// </summary>
        [Export]
        [Name(Name)]
        [BaseDefinition(PredefinedClassificationTypeNames.FormalLanguage)]
#pragma warning disable 0649
        internal ClassificationTypeDefinition ClassificationTypeDefinition;
#pragma warning restore 0649

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalVariableIdentifierClassificationFormatDefinition"/> class.
        /// </summary>
        public LocalVariableIdentifierClassificationFormatDefinition()
        {
            // The user visible label in the Editor Format Items list
            this.DisplayName = Name;

            // This should be the only value needed. The editor sets the default values for other properties and the user can change them using Tools->Options->Fonts and Colors
            this.ForegroundColor = Color.FromRgb(73, 73, 73);
        }
    }
}
