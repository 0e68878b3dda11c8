using System;

namespace Telerik.JustCode.Common
{
    /// <summary>
    /// What the IDE's automation object tells of the IDE.
    /// </summary>
    public static class DteExtensions
    {
        /// <summary>
        /// Whether the IDE is the 2010 one (major version 10).
        /// </summary>
        public static bool IsVisualStudio10(this EnvDTE.DTE dte)
        {
            return VisualStudioVersion.Parse(dte.Version).MajorVersion == 10;
        }

        /// <summary>
        /// The full name of the project; null when the project cannot tell it (an unloaded project, for one).
        /// </summary>
        public static string GetSafeFullName(this EnvDTE.Project project)
        {
            try
            {
                return project.FullName;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return null;
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }
    }
}