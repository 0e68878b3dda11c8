/*
 * Shared base for the sync settings view models. It keeps the dialog and services, reads the
 * user's cloud sync settings object from the dialog once at construction, and gives the view
 * button and status texts and one sync command. Subclasses fill the protected text fields and
 * implement SyncSettings, and the command passes the chosen SyncAction straight to that method.
 * Only StatusText raises change notification on its own; the other texts are plain fields, so a
 * subclass that changes them after binding must call OnPropertyChanged itself.
 */
using System.ComponentModel;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{
    internal abstract class SettingsSyncViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Format for StatusText: the first slot takes the sync result and the second the date, for
        /// example giving "Last sync status: 'Success' on" followed by the date.
        /// </summary>
        protected const string StatusTextTemplate = "Last sync status: '{0}' on {1}";

        protected readonly IConfigurationDialog configurationDialog;
        protected readonly ISettingsSyncService settingsSyncService;
        protected readonly IApplicationStateService applicationStateService;
        protected readonly IApplicationService applicationService;
        protected DelegateCommand<SyncAction> syncSettingsCommand;

        protected readonly Telerik.JustCode.CommonSettings.CloudSyncSettings cloudSyncSettings;

        protected string enableAutomaticSyncText;
        protected string downloadButtonText;

        protected string uploadButtonText;
        
        private string statusText;
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructors

        public SettingsSyncViewModelBase( IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService )
        {
            this.applicationService = applicationService;
            this.applicationStateService = applicationStateService;
            this.settingsSyncService = settingsSyncService;
            this.configurationDialog = configurationDialog;            
            // Read once, at construction, from the dialog's user settings; subclasses use this
            // field rather than asking the dialog again.
            this.cloudSyncSettings = configurationDialog.UserSettings.GetSettingObject<Telerik.JustCode.CommonSettings.CloudSyncSettings>();
        }
        #endregion

        #region ViewModel Properties
        public string EnableAutomaticSyncText
        {
            get { return this.enableAutomaticSyncText; }
        }

        public string DownloadButtonText
        {
            get { return this.downloadButtonText; }
        }

        public string UploadButtonText
        {
            get { return this.uploadButtonText; }
        }

        public string StatusText
        {
            get
            {
                return this.statusText;
            }
            set
            {
                // Compares by string value and notifies only on a real change, so setting the same
                // text twice raises one notification.
                if ( this.statusText != value )
                {
                    this.statusText = value;
                    OnPropertyChanged( "StatusText" );
                }
            }
        }

        public DelegateCommand<SyncAction> SyncSettingsCommand
        {
            get
            {
                if ( this.syncSettingsCommand == null )
                {
                    // Created lazily with no can-execute check; it passes the SyncAction parameter
                    // from the view to the subclass's SyncSettings.
                    this.syncSettingsCommand = new DelegateCommand<SyncAction>( SyncSettings );
                }
                return this.syncSettingsCommand;
            }
        }

        #endregion

        /// <summary>
        /// This method is called by the JustCodeSettingsSyncViewModel and VisualStudioSettingsSyncViewModel
        /// and shouldn't be public.
        /// </summary>
        /// <param name="syncAction"></param>
        protected abstract void SyncSettings( SyncAction syncAction );

        #region Protected methods

        protected virtual void OnPropertyChanged( string propertyName )
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        #endregion
    }
}
