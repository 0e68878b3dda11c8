using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	/// <summary>
	/// Format definition for a <see cref="HintFormatDefinition"/>.
	/// </summary>
	[Export(typeof(EditorFormatDefinition))]
	[Name(Name)]
	[UserVisible(true)]
	public class HintFormatDefinition : EditorFormatDefinition
	{
		/// <summary>
		/// Name for the Classification Type and Format Definition
		/// </summary>
		public const string Name = "JustCode Hint Marker";

		public HintFormatDefinition()
		{
			this.ForegroundColor = Colors.Blue;
		}
	}
}
