using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	/// <summary>
	/// Format definition for a <see cref="ErrorFormatDefinition"/>.
	/// </summary>
	[Export(typeof(EditorFormatDefinition))]
	[Name(Name)]
	[UserVisible(true)]
	public class ErrorFormatDefinition : EditorFormatDefinition
	{
		/// <summary>
		/// Name for the Classification Type and Format Definition
		/// </summary>
		public const string Name = "JustCode Error Marker";

		/// <summary>
		/// Defines the error type
		/// </summary>
		[Export(typeof(ErrorTypeDefinition))]
		[Name(Name)]
		[DisplayName(Name)]
		[Order(Before = "syntax error")]
		public ErrorTypeDefinition ErrorTypeDefinition;

		public ErrorFormatDefinition()
		{
			this.ForegroundColor = Colors.Red;
			this.BackgroundCustomizable = false;
		}
	}
}
