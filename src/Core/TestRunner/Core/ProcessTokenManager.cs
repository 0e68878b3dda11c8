using System.Security.Principal;

namespace Telerik.JustCode.TestRunner.Core
{
    /// <summary>
    /// What the token of the current process allows.
    /// </summary>
    public static class ProcessTokenManager
    {
        /// <summary>
        /// True when the process runs with the administrators' rights.
        /// </summary>
        public static bool IsProcessElevated()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
