using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions
{
	#region Classification Format

	/// <summary>
	/// Format definition for a <see cref="DeadCodeClassificationFormatDefinition"/>.
	/// </summary>
	[Export(typeof(EditorFormatDefinition))]
	[ClassificationType(ClassificationTypeNames = DeadCodeClassificationFormatDefinition.Name)]
	[UserVisible(true)]
	[Name(DeadCodeClassificationFormatDefinition.Name)]
	[Order(After = "Formal Language Priority", Before = "MarkerPlaceHolder")]
	internal sealed class DeadCodeClassificationFormatDefinition : ClassificationFormatDefinition
	{
		/// <summary>
		/// Name for the Classification Type and Format Definition
		/// </summary>
		public const string Name = "JustCode Dead Code";

		/// <summary>
		/// Defines the classification type.
		/// </summary>
		[BaseDefinition("formal language")]
		[Export]
		[Name(DeadCodeClassificationFormatDefinition.Name)]
		internal ClassificationTypeDefinition ClassificationTypeDefinition = null;

		public DeadCodeClassificationFormatDefinition()
		{
			this.DisplayName = Name;
			this.ForegroundOpacity = 0.4;
		}
	}
	#endregion
}
