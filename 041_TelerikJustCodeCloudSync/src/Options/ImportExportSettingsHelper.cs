/*
 * Shows a modal settings-selection window over the main window and returns the settings tree the
 * user picked. The result is null if the window closes before the view model's callback runs.
 * GetSettingsForUploadOrDownload builds the window and titles it by sync direction. It gets a view
 * model from CreateDataContextForImportExportView and gives it a callback that stores the choice
 * and closes the window, while ShowDialog blocks. The view-mode field decides whether that view
 * model receives the application state service.
 */
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.Options
{
    internal class ImportExportSettingsHelper
    {
        private readonly ImportExportViewMode importExportViewMode;
        private readonly IApplicationStateService applicationStateService;

        public ImportExportSettingsHelper(ImportExportViewMode importExportViewMode, IApplicationStateService applicationStateService)
        {
            this.applicationStateService = applicationStateService;
            this.importExportViewMode = importExportViewMode;
        }

        public IVsSettingsTree GetSettingsForUploadOrDownload(IVsSettingsTree settingsToUploadOrDownload, SyncAction syncAction, System.IntPtr mainWindowHandle)
        {
            IVsSettingsTree selectedSettings = null;

            var importExportSettingsView = WpfHostWindow<ImportExportSettingsView>.CreateSingleBorderNoResizeWindow(mainWindowHandle);
            var isUpload = syncAction == SyncAction.Upload;

            // Runs while ShowDialog is blocking; it writes the choice into the captured local so
            // the value is still there after the window has closed.
            System.Action<IVsSettingsTree> callback = (st) =>
            {
                selectedSettings = st;
                importExportSettingsView.Close();
            };

            importExportSettingsView.Title = isUpload ? "JC Cloud Upload" : "JC Cloud Download";
            importExportSettingsView.DataContext = this.CreateDataContextForImportExportView(settingsToUploadOrDownload, callback);

            importExportSettingsView.ShowDialog();

            return selectedSettings;
        }

        protected virtual ImportExportSettingsViewModel CreateDataContextForImportExportView(IVsSettingsTree settingsToUploadOrDownload, System.Action<IVsSettingsTree> callback)
        {
            ImportExportSettingsViewModel importExportSettingsViewModel = null;

            // Only RememberState passes the application state service to the view model; every
            // other mode uses the constructor without it.
            if (this.importExportViewMode == ImportExportViewMode.RememberState)
            {
                importExportSettingsViewModel = new ImportExportSettingsViewModel(this.applicationStateService, settingsToUploadOrDownload, callback);
            }
            else
            {
                importExportSettingsViewModel = new ImportExportSettingsViewModel(settingsToUploadOrDownload, callback);
            }

            return importExportSettingsViewModel; 
        }
    }
}
