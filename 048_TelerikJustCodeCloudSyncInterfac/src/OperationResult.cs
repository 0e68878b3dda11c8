/*
 * General outcome codes. Failed is the zero value, so a response whose Result is never set reports
 * Failed.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum OperationResult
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

        // The names the client and its logon pages read; they are not sent.
        AuthenticationFailed = InvalidUserCredentials,
        InvalidUsernameOrPassword = InvalidUserCredentials,
        InvalidCredentials = InvalidUserCredentials,
        NoCloudSettings = NotFound,
        Successful = Success,
        UnknownError = Failed,
        Canceled = Failed,
    }
}
