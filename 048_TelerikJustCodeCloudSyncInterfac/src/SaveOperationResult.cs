/*
 * Outcome codes for saves: the five shared codes plus two that only saves use. Values serialize by
 * name, so a reader that lacks a name fails to deserialize it.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum SaveOperationResult
    {
        [EnumMember]
        Failed,

        [EnumMember]
        TokenExpired,

        [EnumMember]
        InvalidUserCredentials,

        [EnumMember]
        NotFound,

        [EnumMember]
        Success,

        [EnumMember]
        BackupMaximumReached,

        [EnumMember]
        BackupSettingsWithSameNameExist,

        // The names the client reads; they are not sent.
        AuthenticationFailed = InvalidUserCredentials,
        SettingsWithSameSettingsNameExists = BackupSettingsWithSameNameExist,
    }
}
