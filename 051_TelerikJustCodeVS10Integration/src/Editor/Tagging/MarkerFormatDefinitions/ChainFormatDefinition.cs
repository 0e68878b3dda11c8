using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.MarkerFormatDefinitions
{
	/// <summary>
	/// Export a <see cref="EditorFormatDefinition" /> which can later be matched with a TextMarkerTag
	/// </summary>
	[Export(typeof(EditorFormatDefinition))]
	[Name(Name)]
	[UserVisible(true)]
	[Order(After = "Formal Language Priority")]
	internal sealed class ChainFormatDefinition : MarkerFormatDefinition
	{
		/// <summary>
		/// Name for the Classification Type and Format Definition
		/// </summary>
		public const string Name = "JustCode Chain Marker";

		public ChainFormatDefinition()
		{
			this.BackgroundColor = Colors.LightGray;
			this.ForegroundColor = Colors.Black;
			this.DisplayName = Name;
			this.ZOrder = 5;
		}
	}
}
