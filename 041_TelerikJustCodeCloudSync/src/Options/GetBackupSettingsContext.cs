/*
 * Context for fetching the backup list of one settings type. It gives the sync service credentials
 * from the shared login manager and records cancellation.
 */
using System.Net;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{
    class GetBackupSettingsContext : IGetBackupContext, ICloudLoginContext
    {
        private readonly IApplicationService applicationService;
        private readonly IApplicationStateService applicationStateService;
        private readonly SettingsType settingsType;
        private readonly IAuthenticationService authenticationService;

        public GetBackupSettingsContext(IApplicationService applicationService, IApplicationStateService applicationStateService, SettingsType settingsType, IAuthenticationService authenticationService)
        {
            this.settingsType = settingsType;
            this.applicationStateService = applicationStateService;
            this.applicationService = applicationService;
            this.authenticationService = authenticationService;
        }

        public SettingsType SettingsType
        {
            get { return this.settingsType; }
        }

        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Sets the flag without locking; a second call changes nothing.
        /// </summary>
        public void Cancel()
        {
            this.IsCanceled = true;
        }

        /// <summary>
        /// Must run off the UI thread, because the login manager throws there. A null result,
        /// meaning no credentials were entered, marks the fetch canceled.
        /// </summary>
        public NetworkCredential GetUserCredentials(OperationResult? previousLogonResult)
        {
            NetworkCredential networkCredential = ThreadSyncronizedLoginManager.GetUserCredentials(previousLogonResult, this.applicationService, this.applicationStateService, this.authenticationService);

            if (networkCredential == null)
            {
                this.IsCanceled = true;
            }

            return networkCredential;
        }
    }
}
