/*
 * Composes the general cloud sync page from two child view models, one for the add-in's own
 * settings and one for the IDE settings, both built from the same dialog and services. The view
 * binds to the two read-only properties. The children are created once, in the constructor, and
 * never replaced, so bindings to them stay valid for as long as the page lives.
 */
using System.ComponentModel;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{
    internal class CloudSyncSettingsViewModel : INotifyPropertyChanged
    {
        private readonly JustCodeSettingsSyncViewModel justCodeSettingsSyncViewModel;
        private readonly VisualStudioSettingsSyncViewModel visualStudioSettingsSyncViewModel;

        /// <summary>
        /// Every argument is passed unchanged to both children, and none of them is kept on this
        /// object.
        /// </summary>
        public CloudSyncSettingsViewModel( IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService )
        {
            this.justCodeSettingsSyncViewModel = new JustCodeSettingsSyncViewModel( configurationDialog, settingsSyncService, applicationStateService, applicationService, authenticationService );
            this.visualStudioSettingsSyncViewModel = new VisualStudioSettingsSyncViewModel( configurationDialog, settingsSyncService, applicationStateService, applicationService, authenticationService );
        }

        public JustCodeSettingsSyncViewModel JustCodeSettingsSyncViewModel
        {
            get
            {
                return this.justCodeSettingsSyncViewModel;
            }
        }

        public VisualStudioSettingsSyncViewModel VisualStudioSettingsSyncViewModel
        {
            get
            {
                return this.visualStudioSettingsSyncViewModel;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name when there are subscribers; with no
        /// subscribers it does nothing.
        /// </summary>
        protected void OnPropertyChanged( string name )
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged( this, new PropertyChangedEventArgs( name ) );
            }
        }
        #endregion
    }
}
