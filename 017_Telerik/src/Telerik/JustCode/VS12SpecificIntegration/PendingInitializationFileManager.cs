using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Obfusaction;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Telerik.JustCode.VS12SpecificIntegration
{
    /// <summary>
    /// Manages pending initialization files.
    /// </summary>
    [Export(typeof(IPendingInitializationFileManager))]
    [PartMetadata("VisualStudioTargetVersion", 4)]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [DoNotObfuscate]
    internal class PendingInitializationFileManager : IPendingInitializationFileManager
    {
        private const uint PendingInitializationFlag = 0x40000;

        private readonly IVsRunningDocumentTable4 docTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="PendingInitializationFileManager" /> class.
        /// </summary>
        [ImportingConstructor]
        public PendingInitializationFileManager(IApplicationService applicationService)
        {
            var sp = new ServiceProvider((IOleServiceProvider)applicationService.ApplicationObject);
            this.docTable = (IVsRunningDocumentTable4)sp.GetService(typeof(SVsRunningDocumentTable));
        }

        /// <summary>
        /// Determines whether a file is pending initialization.
        /// </summary>
        /// <param name="docCookie">Document cookie.</param>
        /// <returns><c>True</c> if the file is pending intialization, otherwise <c>false</c>.</returns>
        public bool IsFilePendingInitialization(uint docCookie)
        {
            try
            {
                if (this.docTable.IsCookieValid(docCookie))
                {
                    var docFlags = this.docTable.GetDocumentFlags(docCookie);
                    return (docFlags & PendingInitializationFlag) == PendingInitializationFlag;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return false;
        }

        /// <summary>
        /// Determines whether a file is pending initialization.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        ///   <c>True</c> if the file is pending intialization, otherwise <c>false</c>.
        /// </returns>
        public bool IsFilePendingInitialization(string filePath)
        {
            try
            {
                if (this.docTable.IsMonikerValid(filePath))
                {
                    var docCookie = this.docTable.GetDocumentCookie(filePath);
                    var docFlags = this.docTable.GetDocumentFlags(docCookie);
                    return (docFlags & PendingInitializationFlag) == PendingInitializationFlag;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return false;
        }

        /// <summary>
        /// Makes sure that the specified file is initialized.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><c>True</c> if the file is initialized, otherwise <c>false</c>.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Release", Justification = "We do not need to call Release since we are using a CCW.")]
        public bool InitializeFile(string filePath)
        {
            try
            {
                if (this.docTable.IsMonikerValid(filePath))
                {
                    var docCookie = this.docTable.GetDocumentCookie(filePath);

                    // Requesting the doc data from the RDT forces the document to be initialized
                    this.docTable.GetDocumentData(docCookie);

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return false;
        }
    }
}
