#region

using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

#endregion

namespace Telerik.JustCode.VS10Integration
{
    /// <summary>
    /// file manager that takes care for originally opened files(that are opened at solution opening)
    /// </summary>
    [Export(typeof(IPendingInitializationFileManager))]
    [PartMetadata("VisualStudioTargetVersion", (int)VisualStudioVersion.Vs10)]
    [PartMetadata("JustCodeCreationTimeMetadata", (int)JustCodeAssemblyCreationTime.After)]
    internal class DefaultPendingInitializationFileManager : IPendingInitializationFileManager
    {
        /// <summary>
        /// Determines whether this instance [can initialize] the specified document cookie.
        /// This method checks whether a specified file was opened when loading a solution.
        /// </summary>
        /// <param name="docCookie">The document cookie.</param>
        /// <returns><c>true</c> if this instance [is file pending initialization] the specified document cookie; otherwise, <c>false</c>.</returns>
        public bool IsFilePendingInitialization(uint docCookie)
        {
            return false;
        }
        public bool IsFilePendingInitialization(string filePath)
        {
            return false;
        }
        public bool InitializeFile(string filePath)
        {
            throw new System.NotImplementedException();
        }
    }
}
