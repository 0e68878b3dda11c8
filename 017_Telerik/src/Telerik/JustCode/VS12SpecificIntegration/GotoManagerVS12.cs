using System.ComponentModel.Composition;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Decompilation;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.UserInterface.Goto;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System;

namespace Telerik.JustCode.VS12SpecificIntegration
{
	/// <summary>
	/// Manages goto operations for VS 12.0.
	/// </summary>
	[Export(typeof(IGotoManager))]
	[PartMetadata("VisualStudioTargetVersion", 4)]
	[PartMetadata("JustCodeCreationTimeMetadata", 2)]
	public class GotoManagerVS12 : GotoManager
	{
		private readonly IServiceProvider serviceProvider;
		private readonly IPreviewFileHelper previewFileHelper;

		/// <summary>
		/// Initializes a new instance of the <see cref="GotoManagerVS12" /> class.
		/// </summary>
		[ImportingConstructor]
		public GotoManagerVS12(IApplicationService applicationService, IPreviewFileHelper previewFileHelper, IEngine engine, IEditorService editorService, IEngineServicesFactory engineServicesFactory, ISettingsService settingsService, IDecompilationService decompilationService)
			: base(engine, editorService, engineServicesFactory, settingsService, decompilationService)
		{
			this.serviceProvider = new ServiceProvider((IOleServiceProvider)applicationService.ApplicationObject);
			this.previewFileHelper = previewFileHelper;
		}

		/// <summary>
		/// Goes to the specified editor underlining.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="underlining">The editor underlining.</param>
		/// <param name="usePreviewTabIfAvailable">If set to <c>true</c> the file will be opened in preview tab if it is available and the file is not already opened.</param>
		public override void Goto(FilePath filePath, EditorUnderlining underlining, bool usePreviewTabIfAvailable)
		{
			this.Goto(filePath, underlining.CodeSpan, usePreviewTabIfAvailable);
		}

		/// <summary>
		/// Goes to the specified editor underlining.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="underlining">The editor underlining.</param>
		public override void Goto(FilePath filePath, EditorUnderlining underlining)
		{
			this.Goto(filePath, underlining, this.OpenInPreviewTab);
		}

		/// <summary>
		/// Goes to the specified code span.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="codeSpan">The code span.</param>
		/// <param name="usePreviewTabIfAvailable">If set to <c>true</c>, uses the preview tab when possible.</param>
		public override void Goto(FilePath filePath, CodeSpan codeSpan, bool usePreviewTabIfAvailable)
		{
			var newDocumentState = __VSNEWDOCUMENTSTATE.NDS_Permanent;

			IVsUIHierarchy hierarchy;
			uint itemId;
			IVsWindowFrame windowFrame;
			var isOpen = VsShellUtilities.IsDocumentOpen(this.serviceProvider, filePath.Path, VSConstants.LOGVIEWID.Any_guid, out hierarchy, out itemId, out windowFrame);
			if (usePreviewTabIfAvailable && this.previewFileHelper.CanOpenInPreviewTab(filePath.Path) && !isOpen)
			{
				newDocumentState = __VSNEWDOCUMENTSTATE.NDS_Provisional;
			}

			using (new NewDocumentStateScope(newDocumentState, VSConstants.NewDocumentStateReason.Navigation))
			{
				base.Goto(filePath, codeSpan, usePreviewTabIfAvailable);
			}
		}

		/// <summary>
		/// Goes to the specified code span.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="codeSpan">The code span.</param>
		public override void Goto(FilePath filePath, CodeSpan codeSpan)
		{
			this.Goto(filePath, codeSpan, this.OpenInPreviewTab);
		}
	}
}
