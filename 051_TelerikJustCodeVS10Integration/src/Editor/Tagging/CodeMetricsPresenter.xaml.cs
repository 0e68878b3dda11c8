/*
 * Backs an inline badge whose context menu acts on the metric named by the view model held in
 * DataContext. Clicking the badge opens that menu beside it. One item turns the metric off in the
 * saved user settings; the other opens the code metrics options dialog.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Telerik.JustCode.ModuleSettings;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// Interaction logic for CodeMetricsPresenter.xaml
    /// </summary>
    public partial class CodeMetricsPresenter : UserControl
    {
        public CodeMetricsPresenter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the configuration dialog at the "CodeMetricsSettings" page, and returns quietly if
        /// the container or the configuration service is missing.
        /// </summary>
        public void OnShowCodeMetricsOptionsCommandClicked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;
            if (serviceContainer == null)
                return;

            var userConfigurationService = serviceContainer.GetService<UserInterface.Configuration.IUserConfigurationService>();

            if (userConfigurationService != null)
                userConfigurationService.ShowConfigurationDialog("CodeMetricsSettings");
        }

        public void OnDisableCommandClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;
            if (serviceContainer == null)
                return;

            var settingsService = serviceContainer.SettingsService;
            if (settingsService == null)
                return;

            var settings = settingsService.GetUserSettings();

            // Only "Cyclomatic Complexity" maps to a settings flag. Any other name, or a null
            // Model, ends in an exception before anything is saved.
            switch (Model.CodeMetric)
            {
                case "Cyclomatic Complexity":
                    settings.GetSettingObject<CyclomaticComplexitySettings>().EnableCyclomaticComplexity = false;
                    break;

                default:
                    throw new System.InvalidOperationException("Code metric with name '" + Model.CodeMetric + " does not exists");
            }

            // Settings are saved only after the flag has changed, so a failed lookup leaves the
            // stored settings untouched.
            settingsService.SaveUserSettings(settings);
        }

        public void OnCodeMetricsButtonClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            this.codeMetricsContextMenu.PlacementTarget = this.codeMetricAdornment;
            this.codeMetricsContextMenu.IsOpen = true;
        }

        public CodeMetricsPresenterViewModel Model
        {
            get { return this.DataContext as CodeMetricsPresenterViewModel; }
            set { this.DataContext = value; }
        }
    }
}
