/*
 * Syncs two kinds of settings with a WCF cloud service: the settings read and written through
 * SettingsService, and the VS settings handled by VsSettingsManager. It also fetches and deletes
 * named backup copies. Each public entry point first checks the stored privacy-policy answer, then
 * creates a channel factory, opens a channel to CloudServiceChannelFactory.WebServiceAddress and
 * passes it to a private Continue... method; on any exception it aborts the factory and returns
 * Failed. A saved token from AuthenticationService is used when present; otherwise the caller's
 * context is asked for credentials, and most service calls log on again and retry after an
 * AuthenticationFailed answer. Sync outcomes are written to state objects from
 * ApplicationStateService, and later automatic syncs read them to choose between upload, download,
 * asking the user or doing nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.Interface.Service;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// MEF registers this class as the ISettingsSyncService export and fills the [Import]
    /// properties below during composition. The methods use those properties without null checks,
    /// so an instance created with new and never composed cannot run.
    /// </summary>
    [Export(typeof (ISettingsSyncService))]
    [PartMetadata("JustCodeCreationTimeMetadata", 1)]
    public class SettingsSyncService : ISettingsSyncService
    {
        /// <summary>
        /// Source of JustCodeLastSyncStatusState, VisualStudioLastSyncStatusState and the
        /// privacy-policy answer. The methods change the objects returned by Get&lt;T&gt; and then
        /// call Save() to persist them.
        /// </summary>
        [Import]
        public IApplicationStateService ApplicationStateService { get; set; }

        /// <summary>
        /// Provides the raw user settings for upload and receives downloaded ones. Its
        /// SettingsTimestamp and SettingsVersion are the local side of change detection and become
        /// the stored baseline after a sync.
        /// </summary>
        [Import]
        public ISettingsService SettingsService { get; set; }

        [Import]
        public IApplicationService ApplicationService { get; set; }

        /// <summary>
        /// Turns a VS settings tree into a stream for upload, parses and imports downloaded trees,
        /// and supplies the local VS SettingsTimestamp recorded after an upload.
        /// </summary>
        [Import]
        public IVsSettingsManager VsSettingsManager { get; set; }

        /// <summary>
        /// Used both to read the saved login (GetSavedUserAuthenticationState) and to log on with
        /// credentials the user enters.
        /// </summary>
        [Import]
        public IAuthenticationService AuthenticationService { get; set; }

        /// <summary>
        /// Compared with the running VS major version when JC settings are uploaded. A major
        /// version at or below this value sets SyncWithJustCodeFree to true, so 9 gives true and 10
        /// gives false.
        /// </summary>
        private static readonly int lastSupportedByJcFreeVisualStudioVersion = 9;

        /// <summary>
        /// When the privacy policy is not confirmed, this returns Canceled without contacting the
        /// service or touching last-sync state. On the normal path, ContinueSyncSettings closes the
        /// factory and records the result itself. Only the exception path below records state here.
        /// </summary>
        public SyncOperationResult SyncSettings(ISyncContext syncContext)
        {
            // Declared outside the try so the code after the catch blocks can abort a factory that
            // was created before the failure. It is still null if the failure came earlier, for
            // example while reading the privacy answer.
            IChannelFactory<ICloudSyncService> channelFactory = null;

            try
            {
                bool privacyProtectionConfirmed = this.EnsurePrivacyPolicyConfirmed();
                if (privacyProtectionConfirmed)
                {
                    channelFactory = this.CreateChannelFactory();
                    SyncOperationResult syncOperationResult = this.ContinueSyncSettings(syncContext, channelFactory);
                    return syncOperationResult;
                }
                else
                {
                    return new SyncOperationResult(CloudSyncResult.Canceled);
                }
            }
            catch (FaultException<CloudSyncServiceFault> fex)
            {
                // A typed SOAP fault sent back by the service; its Detail carries the service's
                // ErrorMessage and ErrorId. This catch must come before the general Exception
                // catch, because C# rejects a general catch placed ahead of a more specific one.
                Logger.LogSilently(fex, string.Format("JustCode settings sync failed with error message {0} and error id {1}.", fex.Detail.ErrorMessage, fex.Detail.ErrorId));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "JustCode settings sync failed.");
            }

            // Abort_() shouldn't be called in a using statement since this method is called when the inner service has crashed.
            if (channelFactory != null)
                channelFactory.Abort();

            // Reached only after an exception. Because UpdateLastSyncedStatus sets Exists even for
            // Failed, a first sync that fails still makes the next automatic JC sync skip its "no
            // previous sync state" branch.
            SyncOperationResult result = new SyncOperationResult(CloudSyncResult.Failed);
            this.UpdateLastSyncedStatus(result, syncContext);
            return result;
        }

        /// <summary>
        /// Gets settings from the backup server.
        /// </summary>
        public GetBackupSettingsOperationResult GetBackupSettings(IGetBackupContext getBackupContext)
        {
            // Uses the same factory lifecycle as SyncSettings, except the factory is closed here
            // rather than in the Continue method, and no last-sync state is written. The canceled
            // and failed results carry two empty sequences, not null, so callers can enumerate
            // them directly.
            IChannelFactory<ICloudSyncService> channelFactory = null;

            try
            {
                bool privacyProtectionConfirmed = this.EnsurePrivacyPolicyConfirmed();
                if (privacyProtectionConfirmed)
                {
                    channelFactory = this.CreateChannelFactory();
                    GetBackupSettingsOperationResult backupSettingsResult = this.ContinueAcquiringBackupSettings(getBackupContext, channelFactory);
                    // Close runs only if ContinueAcquiringBackupSettings returned. If that method
                    // or Close itself throws, the catch blocks below run and the factory is
                    // aborted instead.
                    channelFactory.Close();
                    return backupSettingsResult;
                }
                else
                {
                    return new GetBackupSettingsOperationResult(CloudSyncResult.Canceled, Enumerable.Empty<JustCodeBackupSettings>(), Enumerable.Empty<VsBackupSettings>());
                }
            }
            catch (FaultException<CloudSyncServiceFault> fex)
            {
                Logger.LogSilently(fex, string.Format("Getting of backup settings failed with error message {0} and error id {1}.", fex.Detail.ErrorMessage, fex.Detail.ErrorId));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Getting of backup settings.");
            }

            // Abort_() shouldn't be called in a using statement since this method is called when the inner service has crashed.
            if (channelFactory != null)
                channelFactory.Abort();

            return new GetBackupSettingsOperationResult(CloudSyncResult.Failed, Enumerable.Empty<JustCodeBackupSettings>(), Enumerable.Empty<VsBackupSettings>());
        }

        /// <summary>
        /// Same pattern as the other entry points, but it returns a bare CloudSyncResult and writes
        /// no last-sync state. Exceptions from deeper down become Failed here, including the
        /// ArgumentException thrown when no backup was chosen.
        /// </summary>
        public CloudSyncResult DeleteBackupSettings(IDeleteBackupContext deleteContext)
        {
            IChannelFactory<ICloudSyncService> channelFactory = null;

            try
            {
                bool privacyProtectionConfirmed = this.EnsurePrivacyPolicyConfirmed();
                if (privacyProtectionConfirmed)
                {
                    channelFactory = this.CreateChannelFactory();
                    CloudSyncResult cloudSyncResult = this.ContinueDeleteBackupSettings(deleteContext, channelFactory);
                    return cloudSyncResult;
                }
                else
                {
                    return CloudSyncResult.Canceled;
                }
            }
            catch (FaultException<CloudSyncServiceFault> fex)
            {
                Logger.LogSilently(fex, string.Format("JustCode settings sync failed with error message {0} and error id {1}.", fex.Detail.ErrorMessage, fex.Detail.ErrorId));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "JustCode settings sync failed.");
            }

            // Abort_() shouldn't be called in a using statement since this method is called when the inner service has crashed.
            if (channelFactory != null)
                channelFactory.Abort();

            return CloudSyncResult.Failed;
        }

        /// <summary>
        /// Makes sure a token exists, then fetches backups according to SettingsType. In the
        /// JustCode and VisualStudio branches, a Failed response throws, and GetBackupSettings
        /// turns that into Failed. A response with null BackupSettings falls through to
        /// SettingsNotFound at the end. The All branch never throws on a service failure and judges
        /// each half on its own. Unlike the sync and delete paths, an AuthenticationFailed reply
        /// here triggers no re-logon.
        /// </summary>
        private GetBackupSettingsOperationResult ContinueAcquiringBackupSettings(IGetBackupContext getBackupContext, IChannelFactory<ICloudSyncService> channelFactory)
        {
            // The actual work of the service is done here.
            ICloudSyncService serviceInstance = channelFactory.CreateChannel( 
                new EndpointAddress(CloudServiceChannelFactory.WebServiceAddress));

            // A saved state with an empty token or an empty email counts the same as having no
            // saved login at all.
            AuthenticationToken authToken = this.GetAuthenticationToken();
            if (authToken == null || string.IsNullOrEmpty(authToken.Token) || string.IsNullOrEmpty(authToken.Email))
            {
                Logger.LogVerbose("Settings Sync -> Authentication needed since no token state exists.");

                // Null means the context supplied no credentials, for example because the user
                // closed the prompt, and that is reported as Canceled.
                LogonResponse logonResponse = this.GetCredentialsAndLogon(getBackupContext);
                if (logonResponse == null)
                {
                    return new GetBackupSettingsOperationResult(CloudSyncResult.Canceled, Enumerable.Empty<JustCodeBackupSettings>(), Enumerable.Empty<VsBackupSettings>());
                }

                AuthenticationToken singInToken = logonResponse.AuthenticationToken;
                // The context can be canceled while credentials are being asked for, so
                // cancellation is checked before the logon outcome is examined.
                if (getBackupContext.IsCanceled)
                {
                    return new GetBackupSettingsOperationResult(CloudSyncResult.Canceled, Enumerable.Empty<JustCodeBackupSettings>(), Enumerable.Empty<VsBackupSettings>());
                }

                // GetCredentialsAndLogon fills AuthenticationToken only on Success, so a null
                // token means the logon ended without success.
                if (singInToken == null)
                {
                    return new GetBackupSettingsOperationResult(CloudSyncResult.LogonFailed, Enumerable.Empty<JustCodeBackupSettings>(), Enumerable.Empty<VsBackupSettings>());
                }

                authToken = this.GetAuthenticationToken(); // authentication state has been updatedd after logon
            }

            if (getBackupContext.SettingsType == SettingsType.JustCode)
            {
                // The JC query sends the current VS major version along with the token. The
                // VisualStudio branch below sends the token only.
                EnvironmentData environmentData = new EnvironmentData { VsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion };
                var response = serviceInstance.GetAllJustCodeBackupSettingsAccordingToEnvironment(authToken, environmentData);
                if (response.Result == OperationResult.Failed)
                {
                    // Throwing an exception here will lead to the outer catch statement that will log the exception, abort the inner communication and return SyncResult.Failed.
                    throw new Exception("Getting of jc backup user settings failed");
                }

                if (response.BackupSettings != null) // backup settings has been returned successfully or no backup settings exists for this user
                {
                    return new GetBackupSettingsOperationResult(CloudSyncResult.BackupSettingsDownloaded, response.BackupSettings);
                }
            }
            else if (getBackupContext.SettingsType == SettingsType.VisualStudio)
            {
                var response = serviceInstance.GetAllVisualStudioBackupSettings(authToken);
                if (response.Result == OperationResult.Failed)
                {
                    throw new Exception("Getting of vs backup user settings failed");
                }

                if (response.BackupSettings != null) // backup settings has been returned successfully or no backup settings exists for this user
                {
                    return new GetBackupSettingsOperationResult(CloudSyncResult.BackupSettingsDownloaded, response.BackupSettings);
                }
            }
            else if (getBackupContext.SettingsType == SettingsType.All)
            {
                // Both queries run and neither failure throws. A half whose Result is not Success
                // contributes an empty sequence. For example, JC Success with VS Failed gives
                // BackupSettingsDownloaded with the JC list and an empty VS list; both failing
                // gives SettingsNotFound with two empty lists.
                EnvironmentData environmentData = new EnvironmentData { VsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion };
                var jcResponse = serviceInstance.GetAllJustCodeBackupSettingsAccordingToEnvironment(authToken, environmentData);
                bool jcSettingsReceived = jcResponse.Result == OperationResult.Success;
                IEnumerable<JustCodeBackupSettings> jcBackupSettings = jcSettingsReceived ? jcResponse.BackupSettings : Enumerable.Empty<JustCodeBackupSettings>();

                var vsResponse = serviceInstance.GetAllVisualStudioBackupSettings(authToken);
                bool vsSettingsReceived = vsResponse.Result == OperationResult.Success;
                IEnumerable<VsBackupSettings> vsBackupSettings = vsSettingsReceived ? vsResponse.BackupSettings : Enumerable.Empty<VsBackupSettings>();

                GetBackupSettingsOperationResult retResult = null;
                if (jcSettingsReceived || vsSettingsReceived) // Successful call
                {
                    retResult = new GetBackupSettingsOperationResult(CloudSyncResult.BackupSettingsDownloaded, jcBackupSettings, vsBackupSettings);
                }
                else // no settings at all
                {
                    retResult = new GetBackupSettingsOperationResult(CloudSyncResult.SettingsNotFound, jcBackupSettings, vsBackupSettings);
                }

                return retResult;
            }
            else
            {
                // Any other SettingsType value ends here; GetBackupSettings catches the exception
                // and returns Failed.
                throw new ArgumentException("Invalid named settings type");
            }

            // Reached when the JustCode or VisualStudio call did not fail but returned null
            // BackupSettings.
            return new GetBackupSettingsOperationResult(CloudSyncResult.SettingsNotFound, Enumerable.Empty<JustCodeBackupSettings>(), Enumerable.Empty<VsBackupSettings>());
        }

        /// <summary>
        /// Reads the saved state on every call, which is why callers call it again after a logon to
        /// pick up what was just stored. The state's Mail becomes the token's Email.
        /// </summary>
        private AuthenticationToken GetAuthenticationToken()
        {
            AuthenticationState authenticationState = this.AuthenticationService.GetSavedUserAuthenticationState();
            return new AuthenticationToken { Email = authenticationState.Mail, Token = authenticationState.Token };
        }

        /// <summary>
        /// SyncSettingsInternal runs first and Close second, and state is recorded only after Close
        /// returns. If Close throws, the computed result is discarded, and SyncSettings aborts the
        /// factory and records Failed instead.
        /// </summary>
        private SyncOperationResult ContinueSyncSettings(ISyncContext syncContext, IChannelFactory<ICloudSyncService> channelFactory)
        {
            // The actual work of the service is done here.
            ICloudSyncService serviceInstance = channelFactory.CreateChannel(
                new EndpointAddress(CloudServiceChannelFactory.WebServiceAddress));

            SyncOperationResult result = this.SyncSettingsInternal(serviceInstance, syncContext);
            // It's developers are frustrated, you have to call Close() in order to read the return. You can't call Close() in a faulted channel.
            channelFactory.Close();
            this.UpdateLastSyncedStatus(result, syncContext);
            Logger.LogVerbose("Settings Sync -> Sync finished with {0}.", result.ToString());
            return result;
        }

        /// <summary>
        /// Same order as ContinueSyncSettings, but nothing is written to last-sync state for
        /// deletions.
        /// </summary>
        private CloudSyncResult ContinueDeleteBackupSettings(IDeleteBackupContext deleteContext, IChannelFactory<ICloudSyncService> channelFactory)
        {
            // The actual work of the service is done here.
            ICloudSyncService serviceInstance = channelFactory.CreateChannel(
                new EndpointAddress(CloudServiceChannelFactory.WebServiceAddress));

            CloudSyncResult result = this.DeleteBackupSettingsInternal(serviceInstance, deleteContext);
            // It's developers are frustrated, you have to call Close() in order to read the return. You can't call Close() in a faulted channel.
            channelFactory.Close();
            Logger.LogVerbose("Settings Sync -> Delete finished with {0}.", result.ToString());
            return result;
        }

        /// <summary>
        /// Authenticates the same way as the sync path, then dispatches on SettingsType. Any value
        /// other than JustCode or VisualStudio, such as All, returns Failed without calling the
        /// service.
        /// </summary>
        private CloudSyncResult DeleteBackupSettingsInternal(ICloudSyncService cloudSyncService, IDeleteBackupContext deleteContext)
        {
            AuthenticationToken authToken = this.GetAuthenticationToken();
            if (authToken == null || string.IsNullOrEmpty(authToken.Token) || string.IsNullOrEmpty(authToken.Email))
            {
                Logger.LogVerbose("Settings Sync -> Authentication needed since no token state exists.");

                LogonResponse logonResponse = this.GetCredentialsAndLogon(deleteContext);
                if (logonResponse == null)
                {
                    return CloudSyncResult.Canceled;
                }

                AuthenticationToken singInToken = logonResponse.AuthenticationToken;

                if (deleteContext.IsCanceled)
                {
                    return CloudSyncResult.Canceled;
                }

                if (singInToken == null)
                {
                    return CloudSyncResult.LogonFailed;
                }

                authToken = this.GetAuthenticationToken(); // authentication state has been updatedd after logon
            }

            // This check also covers the case where a saved token existed and no logon prompt was
            // shown.
            if (deleteContext.IsCanceled)
            {
                return CloudSyncResult.Canceled;
            }

            if (deleteContext.SettingsType == SettingsType.JustCode)
            {
                return this.DeleteJustCodeBackupSettings(cloudSyncService, authToken, deleteContext);
            }
            else if (deleteContext.SettingsType == SettingsType.VisualStudio)
            {
                return this.DeleteVisualStudioBackupSettings(cloudSyncService, authToken, deleteContext);
            }

            return CloudSyncResult.Failed;
        }

        #region Save/Load state methods
        /// <summary>
        /// In-memory download results are skipped entirely, so keeping downloaded settings in
        /// memory leaves the previous baseline in place. Every other result, Failed and Canceled
        /// included, records the result, the current time and Exists = true. The timestamp and
        /// version baseline moves only for saved or uploaded settings when no named backup was
        /// used. Contexts whose SettingsType is neither JustCode nor VisualStudio write nothing.
        /// </summary>
        private void UpdateLastSyncedStatus(SyncOperationResult syncOperationResult, ISyncContext syncContext)
        {
            if (syncContext.SettingsType == SettingsType.JustCode)
            {
                if (syncOperationResult.CloudSyncResult != CloudSyncResult.JustCodeCloudSettingsSavedInMemory)
                {
                    JustCodeLastSyncStatusState state = this.ApplicationStateService.Get<JustCodeLastSyncStatusState>();

                    state.JCSettingsSyncResult = syncOperationResult.CloudSyncResult;
                    state.JcSyncOccurenceDate = DateTimeOffset.Now;
                    state.Exists = true;

                    // Both a saved download and an upload copy the current SettingsService
                    // timestamp and version into the baseline. After an upload that sent timestamp
                    // T and version V, a later automatic sync sees NotNeeded if local settings
                    // still carry T and the service reports T and V back.
                    if (syncOperationResult.CloudSyncResult == CloudSyncResult.JustCodeCloudSettingsSaved || syncOperationResult.CloudSyncResult == CloudSyncResult.JustCodeSettingsSavedToCloud)
                    {
                        if (syncOperationResult.IsBackupUsed == false)
                        {
                            state.LastSyncedJCSettingsTimestamp = this.SettingsService.SettingsTimestamp;
                            state.LastSyncedJCSettingsVersion = this.SettingsService.SettingsVersion;
                        }
                    }

                    this.ApplicationStateService.Save();
                }
            }
            else if (syncContext.SettingsType == SettingsType.VisualStudio)
            {
                if (syncOperationResult.CloudSyncResult != CloudSyncResult.VisualStudioCloudSettingsSavedInMemory)
                {
                    VisualStudioLastSyncStatusState state = this.ApplicationStateService.Get<VisualStudioLastSyncStatusState>();
                    // VS state is keyed by the running VS major version, so each VS version keeps
                    // its own result, date and baseline. Running under major version 12 changes
                    // only the entries at key 12.
                    int vsVersion = JCEnvironment.VisualStudioVersion.MajorVersion;

                    state.VsVersionToVsSettingsSyncResult[vsVersion] = syncOperationResult.CloudSyncResult;
                    state.VsVersionToVsSyncOccurenceDate[vsVersion] = DateTimeOffset.Now;
                    state.Exists = true;

                    // An upload stores the manager's local timestamp, which is the value that was
                    // sent. A saved download stores the cloud timestamp from the version query,
                    // carried in DownloadedVsSettingsTimeStamp. HaveVsCloudSettingsChanged later
                    // compares this stored value with the cloud's.
                    if (syncOperationResult.IsBackupUsed == false)
                    {
                        if (syncOperationResult.CloudSyncResult == CloudSyncResult.VisualStudioSettingsSavedToCloud)
                        {
                            state.VsVersionToLastSyncedVsSettingsTimestamp[vsVersion] = this.VsSettingsManager.SettingsTimestamp;
                        }
                        else if (syncOperationResult.CloudSyncResult == CloudSyncResult.VisualStudioCloudSettingsSaved)
                        {
                            state.VsVersionToLastSyncedVsSettingsTimestamp[vsVersion] = syncOperationResult.DownloadedVsSettingsTimeStamp;
                        }
                    }

                    this.ApplicationStateService.Save();
                }
            }
        }
        #endregion Save/Load state methods

        #region Sync service methods
        /// <summary>
        /// Starts from an empty SyncOperationResult that the logon checks and the JC branch fill
        /// in, then dispatches on SettingsType. Any other type returns a fresh Failed result.
        /// </summary>
        private SyncOperationResult SyncSettingsInternal(ICloudSyncService cloudSyncService, ISyncContext syncContext)
        {
            SyncOperationResult syncOperationResult = new SyncOperationResult();

            AuthenticationToken authToken = this.GetAuthenticationToken();
            if (authToken == null || string.IsNullOrEmpty(authToken.Token) || string.IsNullOrEmpty(authToken.Email))
            {
                Logger.LogVerbose("Settings Sync -> Authentication needed since no token state exists.");

                LogonResponse logonResponse = this.GetCredentialsAndLogon(syncContext);
                if (logonResponse == null)
                {
                    syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                    return syncOperationResult;
                }

                AuthenticationToken singInToken = logonResponse.AuthenticationToken;

                if (syncContext.IsCanceled)
                {
                    syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                    return syncOperationResult;
                }

                if (singInToken == null)
                {
                    syncOperationResult.CloudSyncResult = CloudSyncResult.LogonFailed;
                    return syncOperationResult;
                }

                authToken = this.GetAuthenticationToken(); // authentication state has been updatedd after logon
            }

            if (syncContext.IsCanceled)
            {
                syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                return syncOperationResult;
            }

            if (syncContext.SettingsType == SettingsType.JustCode)
                return this.ContinueSyncJustCodeSettings(cloudSyncService, authToken, syncContext, syncOperationResult);
            else if (syncContext.SettingsType == SettingsType.VisualStudio)
                return this.ContinueSyncVisualStudioSettings(cloudSyncService, authToken, syncContext, syncOperationResult);

            return new SyncOperationResult(CloudSyncResult.Failed);
        }

        /// <summary>
        /// Upload skips the cloud version query entirely. Auto hands the decision to
        /// SyncJCSettingsAutomatically. Download needs a Success version answer and a local JC
        /// version that is not older. Any remaining answer maps NoCloudSettings to SettingsNotFound
        /// and every other result, including logon results forwarded by GetJCCloudSettingsVersion,
        /// to AccountNotFound.
        /// </summary>
        private SyncOperationResult ContinueSyncJustCodeSettings(ICloudSyncService cloudSyncService, AuthenticationToken token, ISyncContext syncContext, SyncOperationResult syncOperationResult)
        {
            if (syncContext.SyncAction == SyncAction.Upload)
            {
                SyncOperationResult uploadResult = this.UploadJustCodeSettings(cloudSyncService, token, syncContext.GetJustCodeVersion(), syncContext);
                return uploadResult;
            }

            GetSettingsVersionResponse getVersionResponse = this.GetJCCloudSettingsVersion(cloudSyncService, token, syncContext);
            // A null version response means the context was canceled, or the user supplied no
            // credentials during the re-logon inside GetJCCloudSettingsVersion.
            if (syncContext.IsCanceled || getVersionResponse == null)
            {
                syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                return syncOperationResult;
            }

            if (syncContext.SyncAction == SyncAction.Auto)
            {
                return this.SyncJCSettingsAutomatically(getVersionResponse, cloudSyncService, token, syncContext, syncOperationResult);
            }
            else if (syncContext.SyncAction == SyncAction.Download && getVersionResponse.Result == OperationResult.Success)
            {
                // The cloud version string is parsed with System.Version, which throws on a
                // malformed string; SyncSettings then reports Failed. For example, local 2.1
                // against cloud 2.2 gives LocalJustCodeVersionTooOld, while equal or newer local
                // versions download.
                if (syncContext.GetJustCodeVersion() < new Version(getVersionResponse.Version.JustCodeVersion))
                {
                    Logger.LogVerbose("Settings Sync -> Can't sync with older JustCode version.");
                    syncOperationResult.CloudSyncResult = CloudSyncResult.LocalJustCodeVersionTooOld;
                    return syncOperationResult;
                }
                else
                {
                    return this.DownloadJustCodeSettings(cloudSyncService, token, syncContext);
                }
            }
            else
            {
                syncOperationResult.CloudSyncResult = getVersionResponse.Result == OperationResult.NoCloudSettings ? CloudSyncResult.SettingsNotFound : CloudSyncResult.AccountNotFound;
                return syncOperationResult;
            }
        }

        /// <summary>
        /// Mirrors the JC flow. Upload casts SelectedSettingsForUpload to IVsSettingsTree, so a
        /// context holding another type throws InvalidCastException, which ends as Failed. Download
        /// compares only VS major versions: local 11 against cloud 12 gives LocalVsVersionTooOld.
        /// </summary>
        private SyncOperationResult ContinueSyncVisualStudioSettings(ICloudSyncService cloudSyncService, AuthenticationToken token, ISyncContext syncContext, SyncOperationResult syncOperationResult)
        {
            if (syncContext.SyncAction == SyncAction.Upload)
            {
                SyncOperationResult uploadResult = this.UploadVisualStudioSettings(cloudSyncService, token, (IVsSettingsTree)syncContext.SelectedSettingsForUpload, syncContext);
                return uploadResult;
            }

            GetVsSettingsVersionResponse getVersionResponse = this.GetVSCloudSettingsVersion(cloudSyncService, token, syncContext);
            if (syncContext.IsCanceled || getVersionResponse == null)
            {
                syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                return syncOperationResult;
            }

            if (syncContext.SyncAction == SyncAction.Auto)
            {
                return this.SyncVsSettingsAutomatically(getVersionResponse, cloudSyncService, token, syncContext, syncOperationResult);
            }
            else if (syncContext.SyncAction == SyncAction.Download && getVersionResponse.Result == OperationResult.Success)
            {
                if (JCEnvironment.VisualStudioVersion.MajorVersion < getVersionResponse.Version.VsMajorVersion)
                {
                    Logger.LogVerbose("Settings Sync -> Can't sync with older VS version.");
                    syncOperationResult.CloudSyncResult = CloudSyncResult.LocalVsVersionTooOld;
                    return syncOperationResult;
                }
                // The cloud timestamp from the version query is passed on so that, once downloaded
                // settings are saved, it becomes the VS baseline.
                return this.DownloadVisualStudioSettings(cloudSyncService, token, syncContext, getVersionResponse.Version.SettingsTimestamp);
            }
            else
            {
                syncOperationResult.CloudSyncResult = getVersionResponse.Result == OperationResult.NoCloudSettings ? CloudSyncResult.SettingsNotFound : CloudSyncResult.AccountNotFound;
                return syncOperationResult;
            }
        }

        /// <summary>
        /// Decides direction from the last-sync baseline. With no cloud settings, it uploads. On
        /// Success, it checks the JC version first, then picks a resolution: no stored state means
        /// remote, both sides changed means ask the context, only local changed means upload, only
        /// cloud changed means download, and neither means NotNeeded. Any other version result
        /// returns the initial Failed.
        /// </summary>
        private SyncOperationResult SyncJCSettingsAutomatically(GetSettingsVersionResponse getVersionResponse, ICloudSyncService cloudSyncService, AuthenticationToken token, ISyncContext syncContext, SyncOperationResult syncOperationResult)
        {
            SyncOperationResult result = new SyncOperationResult(CloudSyncResult.Failed);
            if (getVersionResponse.Result == OperationResult.NoCloudSettings)
            {
                Logger.LogVerbose("Settings Sync -> Using local version since no cloud settings have been found.");
                result = this.UploadJustCodeSettings(cloudSyncService, token, syncContext.GetJustCodeVersion(), syncContext);
            }
            else if (getVersionResponse.Result == OperationResult.Success)
            {
                if (syncContext.GetJustCodeVersion() < new Version(getVersionResponse.Version.JustCodeVersion))
                {
                    Logger.LogVerbose("Settings Sync -> Can't sync with older JustCode version.");
                    syncOperationResult.CloudSyncResult = CloudSyncResult.LocalJustCodeVersionTooOld;
                    return syncOperationResult;
                }

                Version cloudJCSettingsVersion = new Version(getVersionResponse.Version.SettingsVersion);
                // Every branch below either overwrites this or returns. GetConflictResolution can
                // return null, and GetValueOrDefault turns a null answer into
                // default(ConflictResolution), whichever member that is.
                ConflictResolution? resolution = ConflictResolution.Canceled;

                JustCodeLastSyncStatusState lastJCSyncStatusState = this.ApplicationStateService.Get<JustCodeLastSyncStatusState>();
                // Checked before the change tests. Both change tests also return true when no
                // state exists, so without this branch a first sync would prompt the user instead
                // of taking the cloud copy.
                if (!lastJCSyncStatusState.Exists)
                {
                    resolution = ConflictResolution.UseRemote;
                    Logger.LogVerbose("Settings Sync -> using cloud settings due to no previous sync state exists.");
                }
                else if (this.HaveJCLocalSettingsChanged() && this.HaveJCCloudSettingsChanged(cloudJCSettingsVersion, getVersionResponse.Version.SettingsTimestamp))
                {
                    // Only this case asks the context, because only here would either direction
                    // overwrite changes on the other side.
                    resolution = syncContext.GetConflictResolution();
                    Logger.LogVerbose("Settings Sync -> Using resolution {0} since both local and cloud settings have changed.", resolution.ToString());
                }
                else if (this.HaveJCLocalSettingsChanged())
                {
                    resolution = ConflictResolution.UseLocal;
                    Logger.LogVerbose("Settings Sync -> Using local version since local settings have changed.");
                }
                else if (this.HaveJCCloudSettingsChanged(cloudJCSettingsVersion, getVersionResponse.Version.SettingsTimestamp))
                {
                    resolution = ConflictResolution.UseRemote;
                    Logger.LogVerbose("Settings Sync -> Using cloud version since cloud settings have changed.");
                }
                else
                {
                    Logger.LogVerbose("Settings Sync -> Sync not needed.");
                    syncOperationResult.CloudSyncResult = CloudSyncResult.NotNeeded;
                    return syncOperationResult;
                }

                // The default arm throws InvalidOperationException, which SyncSettings catches and
                // turns into Failed.
                switch (resolution.GetValueOrDefault())
                {
                    case ConflictResolution.Canceled:
                        Logger.LogVerbose("Settings Sync -> Sync has been canceled.");
                        syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                        result = syncOperationResult;
                        break;
                    case ConflictResolution.UseLocal:
                        result = this.UploadJustCodeSettings(cloudSyncService, token, syncContext.GetJustCodeVersion(), syncContext);
                        break;
                    case ConflictResolution.UseRemote:
                        result = this.DownloadJustCodeSettings(cloudSyncService, token, syncContext);
                        break;
                    default:
                        throw new InvalidOperationException("Unkown conflict resolution value");
                }
            }

            return result;
        }

        /// <summary>
        /// Compares the current local settings timestamp with the baseline recorded at the last
        /// sync. If the local timestamp is now T2 but the baseline still holds T1, local settings
        /// count as changed.
        /// </summary>
        private bool HaveJCLocalSettingsChanged()
        {
            JustCodeLastSyncStatusState state = this.ApplicationStateService.Get<JustCodeLastSyncStatusState>();
            if (!state.Exists)
                return true;

            if (this.SettingsService.SettingsTimestamp != state.LastSyncedJCSettingsTimestamp)
                return true;

            return false;
        }

        /// <summary>
        /// Either a different version or a different timestamp counts as changed. Cloud settings
        /// with the baseline timestamp but a newer version still return true.
        /// </summary>
        private bool HaveJCCloudSettingsChanged(Version cloudSettingsVersion, Guid cloudSettingsTimestamp)
        {
            JustCodeLastSyncStatusState state = this.ApplicationStateService.Get<JustCodeLastSyncStatusState>();
            if (!state.Exists)
                return true;

            if (state.LastSyncedJCSettingsVersion != cloudSettingsVersion || state.LastSyncedJCSettingsTimestamp != cloudSettingsTimestamp)
                return true;

            return false;
        }

        /// <summary>
        /// Returns null for cancellation or when no credentials were supplied; otherwise it returns
        /// the service answer, or a response carrying the logon result. A chosen backup is
        /// identified by name and id; without one, only the token and the VS major version identify
        /// what is queried.
        /// </summary>
        private GetSettingsVersionResponse GetJCCloudSettingsVersion(ICloudSyncService cloudSyncService, AuthenticationToken authToken, ISyncContext syncContext)
        {
            if (syncContext.IsCanceled)
            {
                return null;
            }

            IBackupSettings settingsToUse = syncContext.BackupSettingsToUse;
            GetSettingsVersionRequest request = new GetSettingsVersionRequest
            {
                AuthenticationToken = authToken,
                EnvironmentData = new EnvironmentData { VsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion }
            };

            if (settingsToUse != null)
            {
                request.SettingsName = settingsToUse.Name;
                request.SettingsId = settingsToUse.SettingsId;
            }

            GetSettingsVersionResponse response = cloudSyncService.GetJustCodeBackupSettingsVersion(request);

            if (response.Result == OperationResult.Failed)
            {
                // A Failed answer is replaced by a new response that carries only Failed. Callers
                // read Version only after seeing Success.
                return new GetSettingsVersionResponse(OperationResult.Failed);
            }

            // One re-logon and one retry are made, and the retry's answer is returned as-is even
            // if it is AuthenticationFailed again. The new token is placed only in this request;
            // the caller still holds its earlier token, and later calls handle
            // AuthenticationFailed on their own.
            if (response.Result == OperationResult.AuthenticationFailed)
            {
                LogonResponse logonResponse = this.GetCredentialsAndLogon(syncContext);
                if (logonResponse == null)
                {
                    return null;
                }
                else if (logonResponse.Result != OperationResult.Success)
                {
                    return new GetSettingsVersionResponse(logonResponse.Result);
                }

                if (syncContext.IsCanceled)
                {
                    return null;
                }

                request.AuthenticationToken = logonResponse.AuthenticationToken;
                response = cloudSyncService.GetJustCodeBackupSettingsVersion(request);
            }

            return response;
        }

        /// <summary>
        /// This path only ever downloads. NoCloudSettings gives SettingsNotFound with no upload,
        /// unlike the JC path, and local VS changes are not checked. After the major-version check,
        /// only the cloud timestamp against the stored baseline decides between download and
        /// NotNeeded.
        /// </summary>
        private SyncOperationResult SyncVsSettingsAutomatically(GetVsSettingsVersionResponse getVersionResponse, ICloudSyncService cloudSyncService, AuthenticationToken token, ISyncContext syncContext, SyncOperationResult syncOperationResult)
        {
            SyncOperationResult result = new SyncOperationResult(CloudSyncResult.Failed);
            if (getVersionResponse.Result == OperationResult.NoCloudSettings)
            {
                result = new SyncOperationResult(CloudSyncResult.SettingsNotFound);
            }
            else if (getVersionResponse.Result == OperationResult.Success)
            {
                if (JCEnvironment.VisualStudioVersion.MajorVersion < getVersionResponse.Version.VsMajorVersion)
                {
                    Logger.LogVerbose("Settings Sync -> Can't sync with older VS version.");
                    syncOperationResult.CloudSyncResult = CloudSyncResult.LocalVsVersionTooOld;
                    return syncOperationResult;
                }

                ConflictResolution? resolution = ConflictResolution.Canceled;

                if (this.HaveVsCloudSettingsChanged(getVersionResponse.Version.SettingsTimestamp))
                {
                    resolution = ConflictResolution.UseRemote;
                    Logger.LogVerbose("Settings Sync -> Using vs cloud version since cloud settings have changed.");
                }
                else
                {
                    Logger.LogVerbose("Settings Sync -> VS Sync not needed.");
                    syncOperationResult.CloudSyncResult = CloudSyncResult.NotNeeded;
                    return syncOperationResult;
                }

                // At this point resolution is always UseRemote, because the else branch above
                // returned. Any value outside the listed cases throws, and SyncSettings turns that
                // into Failed.
                switch (resolution.GetValueOrDefault())
                {
                    case ConflictResolution.Canceled:
                        Logger.LogVerbose("Settings Sync -> Sync has been canceled.");
                        syncOperationResult.CloudSyncResult = CloudSyncResult.Canceled;
                        result = syncOperationResult;
                        break;
                    case ConflictResolution.UseRemote:
                        result = this.DownloadVisualStudioSettings(cloudSyncService, token, syncContext, getVersionResponse.Version.SettingsTimestamp);
                        break;
                    default:
                        throw new InvalidOperationException("Unkown conflict resolution value");
                }
            }

            return result;
        }

        /// <summary>
        /// Compares the cloud timestamp with the baseline stored for the running VS major version.
        /// No stored state, or a different timestamp, counts as changed.
        /// </summary>
        private bool HaveVsCloudSettingsChanged(Guid cloudSettingsTimestamp)
        {
            VisualStudioLastSyncStatusState state = this.ApplicationStateService.Get<VisualStudioLastSyncStatusState>();
            int vsVersion = JCEnvironment.VisualStudioVersion.MajorVersion;
            // Seeds a missing key so the lookup below finds an entry. The change is made to the
            // in-memory state object and is persisted only when a later UpdateLastSyncedStatus
            // calls Save.
            if (!state.VsVersionToLastSyncedVsSettingsTimestamp.ContainsKey(vsVersion))
            {
                state.VsVersionToLastSyncedVsSettingsTimestamp.Add(vsVersion, Guid.Empty);
            }

            if (!state.Exists || state.VsVersionToLastSyncedVsSettingsTimestamp[JCEnvironment.VisualStudioVersion.MajorVersion] != cloudSettingsTimestamp)
                return true;

            return false;
        }

        /// <summary>
        /// Works like the JC query, but without EnvironmentData. When no backup is chosen,
        /// MajorVersion selects the settings stored for the running VS version. Null and
        /// logon-result responses have the same meaning as in GetJCCloudSettingsVersion.
        /// </summary>
        private GetVsSettingsVersionResponse GetVSCloudSettingsVersion(ICloudSyncService cloudSyncService, AuthenticationToken authToken, ISyncContext syncContext)
        {
            if (syncContext.IsCanceled)
            {
                return null;
            }

            IBackupSettings settingsToUse = syncContext.BackupSettingsToUse;
            GetSettingsVersionRequest request = new GetSettingsVersionRequest
            {
                AuthenticationToken = authToken
            };

            if (settingsToUse != null)
            {
                request.SettingsName = settingsToUse.Name;
                request.SettingsId = settingsToUse.SettingsId;
            }
            else
            {
                request.MajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion;
            }

            GetVsSettingsVersionResponse response = cloudSyncService.GetVisualStudioSettingsVersion(request);

            if (response.Result == OperationResult.Failed)
            {
                return new GetVsSettingsVersionResponse(OperationResult.Failed);
            }

            if (response.Result == OperationResult.AuthenticationFailed)
            {
                LogonResponse logonResponse = this.GetCredentialsAndLogon(syncContext);
                if (logonResponse == null)
                {
                    return null;
                }
                else if (logonResponse.Result != OperationResult.Success)
                {
                    return new GetVsSettingsVersionResponse(logonResponse.Result);
                }

                if (syncContext.IsCanceled)
                {
                    return null;
                }

                request.AuthenticationToken = logonResponse.AuthenticationToken;
                response = cloudSyncService.GetVisualStudioSettingsVersion(request);
            }

            return response;
        }

        /// <summary>
        /// Asks the context for credentials repeatedly until a logon ends in something other than
        /// AuthenticationFailed or Failed, or until the context returns no credentials, in which
        /// case it returns null. An exception during authentication counts as Failed and leads to
        /// another prompt.
        /// </summary>
        private LogonResponse GetCredentialsAndLogon(ICloudLoginContext syncContext)
        {
            OperationResult? lastLogonResult = null;
            LogonResponse response = null;

            do
            {
                // Null on the first pass. After a rejected attempt it holds AuthenticationFailed
                // or Failed, so the context can tell the user why it is asking again.
                NetworkCredential credentials = syncContext.GetUserCredentials(lastLogonResult);
                if (credentials == null)
                {
                    return null;
                }

                try
                {
                    // Task.Result blocks until the asynchronous authentication finishes. An
                    // exception inside the task reaches the catch below wrapped in an
                    // AggregateException.
                    AuthenticationResult authResult = this.AuthenticationService.AuthenticateAsync(credentials.UserName, credentials.Password).Result;
                    response = new LogonResponse();

                    // On success the token comes from authResult.State, the same Mail and Token
                    // fields that GetAuthenticationToken reads from the saved state.
                    if (authResult.IsSuccessfull)
                    {
                        response.Result = OperationResult.Success;
                        response.AuthenticationToken = new AuthenticationToken();
                        response.AuthenticationToken.Email = authResult.State.Mail;
                        response.AuthenticationToken.Token = authResult.State.Token;
                    }
                    else if (authResult.Result == AuthenticationResultEnum.MailOrPasswordBad)
                    {
                        response.Result = OperationResult.AuthenticationFailed;
                    }
                    else if (authResult.Result == AuthenticationResultEnum.Offline)
                    {
                        response.Result = OperationResult.Failed;
                    }
                }
                catch (Exception ex)
                {
                    // Logged, then turned into Failed so the loop asks for credentials again
                    // instead of ending the sync.
                    Logger.LogException(ex, "Cloud Service Logon Failed");
                    response = new LogonResponse { Result = OperationResult.Failed };
                }

                if (response == null)
                {
                    return null;
                }

                // Passed to the next GetUserCredentials call. The loop condition below repeats for
                // bad credentials, for an offline result and for exceptions.
                lastLogonResult = response.Result;
            }
            while (response != null && (response.Result == OperationResult.AuthenticationFailed || response.Result == OperationResult.Failed));

            return response;
        }

        /// <summary>
        /// Reads and compresses the raw local settings and sends them with the JC version, the
        /// settings version and timestamp, and the SyncWithJustCodeFree flag. The using block
        /// disposes the compressed stream after the service call returns. Without a chosen backup,
        /// the name stays null, the id stays -1 and IsBackupUsed stays false, so a successful
        /// upload moves the baseline.
        /// </summary>
        private SyncOperationResult UploadJustCodeSettings(ICloudSyncService cloudSyncService, AuthenticationToken authToken, Version justCodeVersion, ISyncContext syncContext)
        {
            using (Stream compressedSettings = SettingsStreamHelper.GetCompressedStream(this.SettingsService.ReadRawUserSettings()))
            {
                SyncOperationResult result = new SyncOperationResult();
                string settingsName = null;
                int settingsId = -1;

                IBackupSettings settingsToUse = syncContext.BackupSettingsToUse;
                if (settingsToUse != null)
                {
                    settingsName = settingsToUse.Name;
                    settingsId = settingsToUse.SettingsId;
                    result.IsBackupUsed = true;
                }

                SaveSettingsRequest saveSettingsRequest = new SaveSettingsRequest
                 {
                     AuthenticationToken = authToken,
                     JustCodeSettings = new JustCodeSettings
                     {
                         Version = new JustCodeSettingsVersion
                         {
                             JustCodeVersion = justCodeVersion.ToString(),
                             SettingsVersion = this.SettingsService.SettingsVersion.ToString(),
                             SettingsTimestamp = this.SettingsService.SettingsTimestamp,
                             SyncWithJustCodeFree = JCEnvironment.VisualStudioVersion.MajorVersion <= lastSupportedByJcFreeVisualStudioVersion
                         },
                         SettingsName = settingsName,
                         SettingsId = settingsId
                     },
                     RawSettingsData = compressedSettings
                 };

                // Cancellation is checked after the settings have been read and compressed but
                // before anything is sent.
                if (syncContext.IsCanceled)
                {
                    result.CloudSyncResult = CloudSyncResult.Canceled;
                    return result;
                }

                var uploadResponse = cloudSyncService.SaveSettings(saveSettingsRequest);

                if (uploadResponse.Result == SaveOperationResult.Success)
                {
                    result.CloudSyncResult = CloudSyncResult.JustCodeSettingsSavedToCloud;
                }
                else if (uploadResponse.Result == SaveOperationResult.SettingsWithSameSettingsNameExists)
                {
                    result.CloudSyncResult = CloudSyncResult.BackupSettingsWithSameNameExist;
                }
                else if (uploadResponse.Result == SaveOperationResult.AuthenticationFailed)
                {
                    // LogUser returns true after a successful logon; the upload then recurses with
                    // the newly saved token, reading and compressing the settings again. A null
                    // answer (no credentials) maps to LogonFailed, and false maps to Failed.
                    bool? logged = this.LogUser(syncContext);
                    if (logged.HasValue && logged.Value)
                    {
                        result = this.UploadJustCodeSettings(cloudSyncService, this.GetAuthenticationToken(), justCodeVersion, syncContext);
                    }
                    else if (!logged.HasValue)
                    {
                        result.CloudSyncResult = CloudSyncResult.LogonFailed;
                    }
                    else
                    {
                        result.CloudSyncResult = CloudSyncResult.Failed;
                    }
                }
                else
                {
                    result.CloudSyncResult = CloudSyncResult.Failed;
                }

                return result;
            }
        }

        /// <summary>
        /// Checks cancellation before the request and again after a successful response, so a
        /// cancel during the network call still stops the settings from being written. Named-backup
        /// downloads set IsBackupUsed, which keeps them from moving the baseline.
        /// </summary>
        private SyncOperationResult DownloadJustCodeSettings(ICloudSyncService cloudSyncService, AuthenticationToken token, ISyncContext syncContext)
        {
            SyncOperationResult result = new SyncOperationResult();

            if (syncContext.IsCanceled)
            {
                result.CloudSyncResult = CloudSyncResult.Canceled;
                return result;
            }

            IBackupSettings settingsToUse = syncContext.BackupSettingsToUse;
            GetSettingsRequest request = new GetSettingsRequest
                {
                    AuthenticationToken = token,
                    EnvironmentData = new EnvironmentData { VsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion }
                };

            if (settingsToUse != null)
            {
                request.SettingsName = settingsToUse.Name;
                request.SettingsId = settingsToUse.SettingsId;
                result.IsBackupUsed = true;
            }

            var response = cloudSyncService.GetSettings(request);
            if (response.Result == OperationResult.Success)
            {
                if (syncContext.IsCanceled)
                {
                    result.CloudSyncResult = CloudSyncResult.Canceled;
                    return result;
                }

                IUserSettings downloadedSettingsObject = null;
                using (Stream inputStream = SettingsStreamHelper.GetUnCompressedStream(response.RawSettingsData))
                {
                    // With OverwriteSettingsFile set, the downloaded data replaces the local
                    // settings and DownloadedSettingsInMemory stays null. Otherwise the settings
                    // are only parsed, the caller receives the object, and the InMemory result
                    // leaves last-sync state untouched.
                    if (syncContext.OverwriteSettingsFile)
                    {
                        this.SettingsService.WriteRawUserSettings(inputStream);
                        result.CloudSyncResult = CloudSyncResult.JustCodeCloudSettingsSaved;
                    }
                    else
                    {
                        downloadedSettingsObject = this.SettingsService.GetSettingsFromStream(inputStream);
                        result.CloudSyncResult = CloudSyncResult.JustCodeCloudSettingsSavedInMemory;
                    }
                }

                result.DownloadedSettingsInMemory = downloadedSettingsObject;
            }
            else if (response.Result == OperationResult.AuthenticationFailed)
            {
                // Same logon mapping as in UploadJustCodeSettings; a successful logon repeats the
                // download with the newly saved token.
                bool? logged = this.LogUser(syncContext);
                if (logged.HasValue && logged.Value)
                {
                    result = this.DownloadJustCodeSettings(cloudSyncService, this.GetAuthenticationToken(), syncContext);
                }
                else if (!logged.HasValue)
                {
                    result.CloudSyncResult = CloudSyncResult.LogonFailed;
                }
                else
                {
                    result.CloudSyncResult = CloudSyncResult.Failed;
                }
            }
            else
            {
                result.CloudSyncResult = CloudSyncResult.Failed;
            }

            return result;
        }

        /// <summary>
        /// Deletion requires a chosen backup, otherwise an ArgumentException is thrown and
        /// DeleteBackupSettings reports Failed. The request carries the VS major version in
        /// EnvironmentData. A cancel noticed after a successful response returns Canceled even
        /// though the service has already deleted the backup.
        /// </summary>
        private CloudSyncResult DeleteJustCodeBackupSettings(ICloudSyncService cloudSyncService, AuthenticationToken token, IDeleteBackupContext deleteContext)
        {
            if (deleteContext.IsCanceled)
            {
                return CloudSyncResult.Canceled;
            }

            IBackupSettings settingsToUse = deleteContext.BackupSettingsToUse;
            if (settingsToUse == null)
            {
                throw new ArgumentException("Must specify backup settings for deletion");
            }

            DeleteBackupSettingsRequest request = new DeleteBackupSettingsRequest
            {
                AuthenticationToken = token,
                SettingsId = settingsToUse.SettingsId,
                SettingsName = settingsToUse.Name,
                EnvironmentData = new EnvironmentData { VsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion }
            };

            var response = cloudSyncService.DeleteJustCodeBackupSettings(request);

            if (response.Result == DeleteOperationResult.Success)
            {
                if (deleteContext.IsCanceled)
                {
                    return CloudSyncResult.Canceled;
                }

                return CloudSyncResult.Deleted;
            }
            else if (response.Result == DeleteOperationResult.AuthenticationFailed)
            {
                // A logon with no credentials gives LogonFailed here, and a successful logon
                // retries the deletion with the newly saved token.
                bool? logged = this.LogUser(deleteContext);
                if (logged.HasValue && logged.Value)
                {
                    return this.DeleteJustCodeBackupSettings(cloudSyncService, this.GetAuthenticationToken(), deleteContext);
                }
                else if (!logged.HasValue)
                {
                    return CloudSyncResult.LogonFailed;
                }
                else
                {
                    return CloudSyncResult.Failed;
                }
            }

            return CloudSyncResult.Failed;
        }

        /// <summary>
        /// Serializes the given tree, which the caller takes from SelectedSettingsForUpload, then
        /// compresses it and sends it with the VS major and minor version, the edition and the
        /// manager's current timestamp. Backup name and id handling, the cancel check and the logon
        /// retry work as in UploadJustCodeSettings.
        /// </summary>
        private SyncOperationResult UploadVisualStudioSettings(ICloudSyncService cloudSyncService, AuthenticationToken authToken, IVsSettingsTree settingsTree, ISyncContext syncContext)
        {
            using (Stream compressedSettings = SettingsStreamHelper.GetCompressedStream(this.VsSettingsManager.GetSettingsStream(settingsTree)))
            {
                SyncOperationResult result = new SyncOperationResult();
                string settingsName = null;
                int settingsId = -1;

                IBackupSettings settingsToUse = syncContext.BackupSettingsToUse;
                if (settingsToUse != null)
                {
                    settingsName = settingsToUse.Name;
                    settingsId = settingsToUse.SettingsId;
                    result.IsBackupUsed = true;
                }

                SaveVisualStudioSettingsRequest saveSettingsRequest = new SaveVisualStudioSettingsRequest
                {
                    AuthenticationToken = authToken,
                    VisualStudioSettings = new VisualStudioSettings
                    {
                        Version = new VisualStudioSettingsVersion
                        {
                            VsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion,
                            VsMinorVersion = JCEnvironment.VisualStudioVersion.MinorVersion,
                            VsEdition = JCEnvironment.VisualStudioEdition,
                            SettingsTimestamp = this.VsSettingsManager.SettingsTimestamp
                        },
                        SettingsName = settingsName,
                        SettingsId = settingsId
                    },
                    RawSettingsData = compressedSettings
                };

                if (syncContext.IsCanceled)
                {
                    result.CloudSyncResult = CloudSyncResult.Canceled;
                    return result;
                }

                var uploadResponse = cloudSyncService.SaveVisualStudioSettings(saveSettingsRequest);
                if (uploadResponse.Result == SaveOperationResult.Success)
                {
                    result.CloudSyncResult = CloudSyncResult.VisualStudioSettingsSavedToCloud;
                }
                else if (uploadResponse.Result == SaveOperationResult.SettingsWithSameSettingsNameExists)
                {
                    result.CloudSyncResult = CloudSyncResult.BackupSettingsWithSameNameExist;
                }
                else if (uploadResponse.Result == SaveOperationResult.AuthenticationFailed)
                {
                    bool? logged = this.LogUser(syncContext);
                    if (logged.HasValue && logged.Value)
                    {
                        result = this.UploadVisualStudioSettings(cloudSyncService, this.GetAuthenticationToken(), settingsTree, syncContext);
                    }
                    else if (!logged.HasValue)
                    {
                        result.CloudSyncResult = CloudSyncResult.LogonFailed;
                    }
                    else
                    {
                        result.CloudSyncResult = CloudSyncResult.Failed;
                    }
                }
                else
                {
                    result.CloudSyncResult = CloudSyncResult.Failed;
                }

                return result;
            }
        }

        /// <summary>
        /// Checks cancellation before and after the request, as in DownloadJustCodeSettings. An
        /// Auto sync imports the downloaded tree right away, after passing it through
        /// DisableChildrenWithSecurityRisk, and keeps the import information in
        /// SettingsErrorInformation. Other actions only parse the tree and hand it back in memory.
        /// </summary>
        private SyncOperationResult DownloadVisualStudioSettings(ICloudSyncService cloudSyncService, AuthenticationToken authToken, ISyncContext syncContext, Guid settingsTimestamp)
        {
            SyncOperationResult result = new SyncOperationResult();

            if (syncContext.IsCanceled)
            {
                result.CloudSyncResult = CloudSyncResult.Canceled;
                return result;
            }

            IBackupSettings settingsToUse = syncContext.BackupSettingsToUse;
            GetSettingsRequest request = new GetSettingsRequest
            {
                AuthenticationToken = authToken
            };

            if (settingsToUse != null)
            {
                request.SettingsName = settingsToUse.Name;
                request.SettingsId = settingsToUse.SettingsId;
                result.IsBackupUsed = true;
            }
            else
            {
                // Without a chosen backup, the request asks for the settings stored for the
                // running VS major version.
                request.MajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion;
            }

            var response = cloudSyncService.GetVisualStudioSettings(request);
            if (response.Result == OperationResult.Success)
            {
                if (syncContext.IsCanceled)
                {
                    result.CloudSyncResult = CloudSyncResult.Canceled;
                    return result;
                }

                IVsSettingsTree downloadedSettingsObject = null;
                using (Stream inputStream = SettingsStreamHelper.GetUnCompressedStream(response.RawSettingsData))
                {
                    if (syncContext.SyncAction == SyncAction.Auto)
                    {
                        IVsSettingsTree downloadedSettings = this.VsSettingsManager.GetSettingsFromStream(inputStream);
                        ISettingsImportExportInformation importResult = this.VsSettingsManager.ImportSettings(downloadedSettings.DisableChildrenWithSecurityRisk());
                        result.SettingsErrorInformation = importResult;
                        result.CloudSyncResult = CloudSyncResult.VisualStudioCloudSettingsSaved;
                    }
                    else
                    {
                        downloadedSettingsObject = this.VsSettingsManager.GetSettingsFromStream(inputStream);
                        result.CloudSyncResult = CloudSyncResult.VisualStudioCloudSettingsSavedInMemory;
                    }
                }

                // DownloadedVsSettings is null after an Auto import. The timestamp is set in both
                // cases, but only the saved result makes UpdateLastSyncedStatus store it as the
                // baseline.
                result.DownloadedVsSettings = downloadedSettingsObject;
                result.DownloadedVsSettingsTimeStamp = settingsTimestamp;
            }
            else if (response.Result == OperationResult.AuthenticationFailed)
            {
                bool? logged = this.LogUser(syncContext);
                if (logged.HasValue && logged.Value)
                {
                    result = this.DownloadVisualStudioSettings(cloudSyncService, this.GetAuthenticationToken(), syncContext, settingsTimestamp);
                }
                else if (!logged.HasValue)
                {
                    result.CloudSyncResult = CloudSyncResult.LogonFailed;
                }
                else
                {
                    result.CloudSyncResult = CloudSyncResult.Failed;
                }
            }
            else
            {
                result.CloudSyncResult = CloudSyncResult.Failed;
            }

            return result;
        }

        /// <summary>
        /// Like DeleteJustCodeBackupSettings, but the request has no EnvironmentData, and a logon
        /// with no credentials returns Canceled instead of LogonFailed.
        /// </summary>
        private CloudSyncResult DeleteVisualStudioBackupSettings(ICloudSyncService cloudSyncService, AuthenticationToken token, IDeleteBackupContext deleteContext)
        {
            if (deleteContext.IsCanceled)
            {
                return CloudSyncResult.Canceled;
            }

            IBackupSettings settingsToUse = deleteContext.BackupSettingsToUse;
            if (settingsToUse == null)
            {
                throw new ArgumentException("Must specify backup settings for deletion");
            }

            DeleteBackupSettingsRequest request = new DeleteBackupSettingsRequest
            {
                AuthenticationToken = token,
                SettingsId = settingsToUse.SettingsId,
                SettingsName = settingsToUse.Name
            };

            var response = cloudSyncService.DeleteVisualStudioBackupSettings(request);

            if (response.Result == DeleteOperationResult.Success)
            {
                if (deleteContext.IsCanceled)
                {
                    return CloudSyncResult.Canceled;
                }

                return CloudSyncResult.Deleted;
            }
            else if (response.Result == DeleteOperationResult.AuthenticationFailed)
            {
                bool? logged = this.LogUser(deleteContext);
                if (logged.HasValue && logged.Value)
                {
                    return this.DeleteVisualStudioBackupSettings(cloudSyncService, this.GetAuthenticationToken(), deleteContext);
                }
                else if (!logged.HasValue)
                {
                    return CloudSyncResult.Canceled;
                }
                else
                {
                    return CloudSyncResult.Failed;
                }
            }

            return CloudSyncResult.Failed;
        }

        /// <summary>
        /// Tri-state logon result: null when the user gave no credentials, true when the logon
        /// succeeded, false when it ended with any other result. Callers map null and false to
        /// different CloudSyncResult values.
        /// </summary>
        private bool? LogUser(ICloudLoginContext loginContext)
        {
            LogonResponse logonResponse = this.GetCredentialsAndLogon(loginContext);
            if (logonResponse == null)
            {
                return null;
            }

            return logonResponse.Result == OperationResult.Success;
        }
        #endregion Sync service methods

        #region Cloud service methods
        /// <summary>
        /// Virtual, so a derived class can supply another channel factory. Every entry point
        /// obtains its factory only through this method.
        /// </summary>
        protected virtual IChannelFactory<ICloudSyncService> CreateChannelFactory()
        {
            return CloudServiceChannelFactory.CreateChannelFactory();
        }
        #endregion Cloud service methods

        /// <summary>
        /// Goes on only when the user has accepted the terms of service. Asking for them needs a dialog
        /// (ThreadSyncronizedCloudSyncPolicyManager, on the IDE side); this side reads the stored answer.
        /// </summary>
        protected virtual bool EnsurePrivacyPolicyConfirmed()
        {
            // A null value, meaning the question was never answered, is treated as not confirmed,
            // and every entry point then returns Canceled.
            var result = this.ApplicationStateService.Get<CommonSettings.ApplicationState>().CloudSyncPrivacyPolicyConfirmed;
            return result != null && result.Value;
        }
    }
}
