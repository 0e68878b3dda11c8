/*
 * Outcome codes for deletes, with the same names as OperationResult but as a separate type, so
 * converting between them needs a cast or mapping.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CloudSync.Interface.Data
{
    [DataContract]
    public enum DeleteOperationResult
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

        // The name the client reads; it is not sent.
        AuthenticationFailed = InvalidUserCredentials,
    }
}
