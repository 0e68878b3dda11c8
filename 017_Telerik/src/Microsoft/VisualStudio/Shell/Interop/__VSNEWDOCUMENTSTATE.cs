using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
	/// <summary>
	/// Defines the state of the new document.
	/// </summary>
	[TypeIdentifier("89304C43-8901-444E-A12A-A6126883BB09", "Microsoft.VisualStudio.Shell.Interop.__VSNEWDOCUMENTSTATE")]
	public enum __VSNEWDOCUMENTSTATE
	{
		/// <summary>
		/// Specifies that the document state is unspecified. This is the default value.
		/// </summary>
		NDS_Unspecified,
		/// <summary>
		/// Specifies that the document state is provisional.
		/// </summary>
		NDS_Provisional,
		/// <summary>
		/// Specifies the document's state is permanent.
		/// </summary>
		NDS_Permanent,
		/// <summary>
		/// Specifies the mask of the document state. Not intended for external use.
		/// </summary>
		NDS_StateMask = 255,
		/// <summary>
		/// Specifies that the document can only be opened with the fast views. This flag is introduced in Visual Studio 2012.
		/// </summary>
		NDS_OnlyFastViews = 1073741824,
		/// <summary>
		/// Specifies that the document is being opened only for viewing and is not supposed to be activated in various accessibility scenarios whereby the user confirms successful completion of an action. This flag is introduced in Visual Studio 2012.
		/// </summary>
		NDS_NoActivate = -2147483648
	}
}
