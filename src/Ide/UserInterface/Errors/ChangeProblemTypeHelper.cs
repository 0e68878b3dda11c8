/*
 * Asks the code marker service for the marker's group, builds a small WPF dialog in code, and
 * waits for it modally. Once the user confirms, it maps the checked radio button to a display
 * option. That option is written into the user's code analysis settings under the group's key, the
 * settings are saved, and then, if the user enabled it, an automatic settings sync is started.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.UserInterface.Errors
{
    /// <summary>
    /// Lets the user choose how the problems of a marker's group show (error, warning or not at
    /// all) in a dialog over the IDE's main window, and stores the choice in the code analysis
    /// settings.
    /// </summary>
    public class ChangeProblemTypeHelper
    {
        private readonly CodeMarker codeMarker;
        private readonly IApplicationService applicationService;
        private readonly ISettingsService settingsService;
        private readonly ICodeMarkerService codeMarkerService;
        /// <summary>
        /// May be null; the sync step after saving is then skipped.
        /// </summary>
        private readonly IAutomaticSettingsSyncService automaticSettingsSyncService;

        public ChangeProblemTypeHelper(CodeMarker codeMarker, IApplicationService applicationService, ISettingsService settingsService, ICodeMarkerService codeMarkerService, IAutomaticSettingsSyncService automaticSettingsSyncService)
        {
            this.codeMarker = codeMarker;
            this.applicationService = applicationService;
            this.settingsService = settingsService;
            this.codeMarkerService = codeMarkerService;
            this.automaticSettingsSyncService = automaticSettingsSyncService;
        }

        /// <summary>
        /// Does nothing when the marker belongs to no known group or the user cancels.
        /// </summary>
        public void ShowChangeTypeDialog()
        {
            CodeMarkerGroup group = this.codeMarkerService.GetGroupForMarker(this.codeMarker);
            if (group == null)
            {
                return;
            }

            // Error starts checked exactly when the marker service shows this marker as an error.
            var error = new RadioButton { Content = "Error", IsChecked = this.codeMarkerService.ShowAsError(this.codeMarker) };
            // Warning starts checked otherwise, so one of the first two buttons is always
            // preselected and "Do not show" never is. WPF radio buttons without a group name in
            // the same panel exclude each other.
            var warning = new RadioButton { Content = "Warning", IsChecked = !error.IsChecked };
            var skip = new RadioButton { Content = "Do not show" };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new StackPanel { Margin = new Thickness(12) };
            // The heading falls back to the group ID when the group has no description.
            panel.Children.Add(new TextBlock { Text = group.Description ?? group.GroupID, Margin = new Thickness(0, 0, 0, 8) });
            panel.Children.Add(error);
            panel.Children.Add(warning);
            panel.Children.Add(skip);
            panel.Children.Add(ok);

            var dialog = new Window { Title = "Change problem type", Content = panel, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize };
            // Owning the dialog by the IDE's main window handle keeps it over that window while it
            // is modal.
            new WindowInteropHelper(dialog).Owner = this.applicationService.GetMainWindowHandle();
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            ok.Click += (sender, e) => dialog.DialogResult = true;
            // ShowDialog returns a nullable bool; closing the window any other way gives false, so
            // only OK goes on.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // Error wins, then Warning, and with neither checked the choice is Skip; for example,
            // picking "Do not show" stores Skip.
            WarningDisplayOption display = error.IsChecked == true ? WarningDisplayOption.Error : warning.IsChecked == true ? WarningDisplayOption.Warn : WarningDisplayOption.Skip;
            IUserSettings userSettings = this.settingsService.GetUserSettings();
            CodeMarkersAppearanceOption appearance = userSettings.GetSettingObject<CodeAnalysisProblemsSettings>().CodeMarkersAppearance;
            // Assigning through the indexer sets the entry for this key, storing the group's
            // language with the choice.
            appearance.Value[group.DisplaySettingKey] = new DisplayOption(group.Language, display);
            appearance.IsModified = true;
            this.settingsService.SaveUserSettings(userSettings);
            // Sync runs only after the save, and only with a sync service present and automatic
            // sync enabled in the same settings.
            if (this.automaticSettingsSyncService != null && userSettings.GetSettingObject<CloudSyncSettings>().EnableAutomaticSync.Value)
            {
                this.automaticSettingsSyncService.SyncJustCodeSettings();
            }
        }
    }
}
