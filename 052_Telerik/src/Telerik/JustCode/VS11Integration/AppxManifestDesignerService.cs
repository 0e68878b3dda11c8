/*
 * Resolves the full path of a project's application start page by opening the project's app
 * manifest through the shell's manifest designer service. The shell service is looked up once in
 * the constructor. SolutionService is filled in by MEF only after construction, so the two are
 * used together only in GetProjectStartPagePath.
 */
using Telerik.JustCode.Services;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using System.IO;
using System.ComponentModel.Composition;



namespace Telerik.JustCode.VS11Integration
{
    [Export(typeof(IAppxManifestDesignerService))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    internal sealed class AppxManifestDesignerService : IAppxManifestDesignerService
    {
        private const uint CloseDocumentHolderSaveOptions = 0x10200u;

        private readonly Microsoft.VisualStudio.Shell.Interop.IAppxManifestDesignerService appxManifestDesignerService;

        #region Properties

        [Import]
        public Telerik.JustCode.Services.ISolutionService SolutionService { get; set; }
        #endregion

        public AppxManifestDesignerService()
        {
            this.appxManifestDesignerService = Package.GetGlobalService(typeof(SAppxManifestDesignerService)) as Microsoft.VisualStudio.Shell.Interop.IAppxManifestDesignerService;
        }

        #region IAppxManifestDesignerService Members

        /// <summary>
        /// Returns an empty string when the project isn't found or the manifest can't be opened.
        /// Otherwise it joins the project folder with the start page, e.g. C:\src\App\App.csproj
        /// and default.html give C:\src\App\default.html.
        /// </summary>
        public string GetProjectStartPagePath(string projectFullName)
        {
            string result = string.Empty;

            /// Obtain the VS project
            IProject project = this.SolutionService.GetProjectByFullName(projectFullName);

            if (project != null)
            {
                /// Declare local variables for output data.
                IVsDocumentLockHolder documentHandle;
                IAppxManifestDocument appManifestDocument;

                /// Open AppxManifest designer and obtain handle to the designer document.
                int hr = this.appxManifestDesignerService.OpenAppxManifestDocument(project.InteropObject as object, out documentHandle, out appManifestDocument);

                if (hr == Microsoft.VisualStudio.VSConstants.S_OK)
                {
                    // The start page is read before the holder is closed, while the manifest
                    // document is still open.
                    string startPageRelativePath = appManifestDocument.ApplicationStartPage;

                    /// Close the document holder.
                    documentHandle.CloseDocumentHolder(CloseDocumentHolderSaveOptions);

                    result = Path.Combine(Path.GetDirectoryName(projectFullName), startPageRelativePath);
                }
            }

            return result;
        }
        #endregion
    }
}
