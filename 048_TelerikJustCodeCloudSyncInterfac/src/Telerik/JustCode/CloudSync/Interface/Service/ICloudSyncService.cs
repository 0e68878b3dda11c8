/*
 * Defines the service operations: sign in, read settings versions, download, save and delete
 * settings, and list backups, for both the add-in and the IDE. Every operation except Logon takes
 * an AuthenticationToken, either directly or inside its request. Each operation declares
 * CloudSyncServiceFault, so failures reach clients as typed faults with a message and an id.
 * Operations built on message contracts move settings bytes as a stream, while version and list
 * calls return only metadata and a result code.
 */
namespace Telerik.JustCode.CloudSync.Interface.Service
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.ServiceModel;
    using Telerik.JustCode.CloudSync.Interface.Data;

    [ServiceContract]
    public interface ICloudSyncService
    {
        /// <summary>
        /// Marked Obsolete, so callers get a warning, but it is still exposed. Its reply carries
        /// the token that the other operations expect.
        /// </summary>
        [Obsolete("The logging will be done in JustCode")]
        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        LogonResponse Logon(string email, string password);

        /// <summary>
        /// Takes a bare token with no settings id, name or environment, unlike
        /// GetJustCodeBackupSettingsVersion, which takes a full request.
        /// </summary>
        [Obsolete("Use GetJustCodeBackupSettingsVersion instead")]
        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetSettingsVersionResponse GetSettingsVersion(AuthenticationToken authenticationToken);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetVsSettingsVersionResponse GetVisualStudioSettingsVersion(GetSettingsVersionRequest authenticationToken);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetSettingsVersionResponse GetJustCodeBackupSettingsVersion(GetSettingsVersionRequest request);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetSettingsResponse GetSettings(GetSettingsRequest request);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetVisualStudioSettingsResponse GetVisualStudioSettings(GetSettingsRequest request);

        /// <summary>
        /// Both save operations return SaveSettingsResponse and take message contracts, whose
        /// stream body holds the settings bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        SaveSettingsResponse SaveSettings(SaveSettingsRequest request);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        DeleteBackupSettingsResponse DeleteJustCodeBackupSettings(DeleteBackupSettingsRequest request);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        SaveSettingsResponse SaveVisualStudioSettings(SaveVisualStudioSettingsRequest request);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        DeleteBackupSettingsResponse DeleteVisualStudioBackupSettings(DeleteBackupSettingsRequest request);

        [Obsolete("Use GetAllJustCodeBackupSettingsAccordingToEnvironment instead")]
        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetJustCodeBackupSettingsResponse GetAllJustCodeBackupSettings(AuthenticationToken authenticationToken);

        /// <summary>
        /// Because it has two parameters, WCF wraps both in one request message, unlike the
        /// message-contract operations, which each take exactly one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetJustCodeBackupSettingsResponse GetAllJustCodeBackupSettingsAccordingToEnvironment(
            AuthenticationToken authenticationToken,
            EnvironmentData environmentData);

        [OperationContract]
        [FaultContract(typeof(CloudSyncServiceFault))]
        GetVisualStudioBackupSettingsResponse GetAllVisualStudioBackupSettings(AuthenticationToken authenticationToken);
    }
}
