using System.Runtime.InteropServices;

namespace Telerik.JustCode.UnitTesting.TestExecutor {
	/// <summary>
	/// NativeMethods class containing all library imports
	/// </summary>
	internal static class NativeMethods {
		#region Library imports

		/// <summary>
		/// Creates hard link between files without symlinks support
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateHardLink", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool CreateHardLink(
			string lpFileName,
			string lpExistingFileName,
			System.IntPtr lpSecurityAttributes
		);
		#endregion
	}
}
