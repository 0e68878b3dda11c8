#region Using Directives

using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

#endregion

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	/// <summary>
	/// This class is no longer used. Kepts for IOC compatibility.
	/// </summary>
	public class JCSmartTagController : IIntellisenseController
	{
		#region Implementation of IIntellisenseController

		/// <summary>
		/// Detaches the controller from a view.
		/// </summary>
		/// <param name="textView"/>
		public void Detach(ITextView textView)
		{
		}

		/// <summary>
		/// Connects the subject buffer to the controller.
		/// </summary>
		/// <param name="subjectBuffer">The subject buffer.</param>
		public void ConnectSubjectBuffer(ITextBuffer subjectBuffer)
		{
		}

		/// <summary>
		/// Disconnects the subject buffer from the controller.
		/// </summary>
		/// <param name="subjectBuffer">The subject buffer.</param>
		public void DisconnectSubjectBuffer(ITextBuffer subjectBuffer)
		{

		}

		#endregion
	}
}
