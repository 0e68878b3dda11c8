/*
 * Exports a marker format that the user can see and recolour, ordered after MarkerPlaceHolder,
 * giving markers tagged with Name a fixed background.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.MarkerFormatDefinitions
{
    [Export(typeof(EditorFormatDefinition))]
	[Order(After = "MarkerPlaceHolder")]
	[Name(Name)]
    [UserVisible(true)]
	internal sealed class WriteUsageFormatDefinition : MarkerFormatDefinition
	{
        public const string Name = "JustCode Write Usage";

		public WriteUsageFormatDefinition()
		{
			// The constant doubles as the label shown in the colour settings.
			this.DisplayName = WriteUsageFormatDefinition.Name;
			this.BackgroundColor = Color.FromRgb(255, 200, 216);
			this.ZOrder = 5;
		}
	}
}
