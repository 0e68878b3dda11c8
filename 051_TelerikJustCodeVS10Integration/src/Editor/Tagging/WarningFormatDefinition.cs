/*
 * Exports an editor format named "JustCode Warning Marker" with a dark green foreground and a
 * background users cannot change. It also exports an error type with the same name, ordered after
 * OtherError and before Warning. The shared name ties the error type to this format, and
 * UserVisible lists it in the editor's font and color settings.
 */
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// Defines an editor format for the warning marker that has a dark green foreground.
    /// </summary>
    [Export(typeof(EditorFormatDefinition))]
    [Name(WarningFormatDefinition.Name)]
    [UserVisible(true)]
    public class WarningFormatDefinition : EditorFormatDefinition
    {
        public const string Name = "JustCode Warning Marker";

        public WarningFormatDefinition()
        {
            ForegroundColor = Colors.DarkGreen;
            BackgroundCustomizable = false;
        }

        [Export(typeof(ErrorTypeDefinition))]
        [Name(WarningFormatDefinition.Name)]
        [Order(After = PredefinedErrorTypeNames.OtherError, Before = PredefinedErrorTypeNames.Warning)]
        [DisplayName(WarningFormatDefinition.Name)]
        public ErrorTypeDefinition ErrorTypeDefinition;
    }
}
