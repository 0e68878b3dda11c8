/*
 * Exports to the editor a user-visible marker format, ordered after the MarkerPlaceHolder
 * definition, that paints markers using this format's name with a fixed background colour.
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
	internal sealed class ReadUsageFormatDefinition : MarkerFormatDefinition
	{
        public const string Name = "JustCode Read Usage";

		public ReadUsageFormatDefinition()
		{
			this.DisplayName = ReadUsageFormatDefinition.Name;
			this.BackgroundColor = Color.FromRgb(173, 228, 240);
			// Same ZOrder as the write-usage format beside it.
			this.ZOrder = 5;
		}
	}
}
