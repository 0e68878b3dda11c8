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
    }
}
