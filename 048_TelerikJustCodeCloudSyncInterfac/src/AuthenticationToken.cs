/*
 * Carries the signed-in user's id and token string, which every service call presents. Members
 * from newer senders that this type lacks are kept in ExtensionData and written back on
 * reserialization.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System;
    using System.Runtime.Serialization;
    using Telerik.JustCode.CloudSync.Interface;

    [DataContract]
    public class AuthenticationToken : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        /// <summary>
        /// Order fixes the element sequence on the wire as UserId (1), Token (2), ExpirationDate
        /// (3), Email (4), whatever the declaration order.
        /// </summary>
        [DataMember(Name = "UserId", IsRequired = false, Order = 1)]
        public System.Guid UserId { get; set; }

        [DataMember(Name = "Email", IsRequired = false, Order = 4)]
        public string Email { get; set; }

        /// <summary>
        /// Because IsRequired is true, deserialization throws if the Token element is missing.
        /// </summary>
        [DataMember(Name = "Token", IsRequired = true, Order = 2)]
        public string Token { get; set; }

        [DataMember(Name = "ExpirationDate", IsRequired = false, Order = 3)]
        [Obsolete("Do not use")]
        public DateTime ExpirationDate { get; set; }

        public AuthenticationToken(Guid userId, string token)
        {
            this.UserId = userId;
            this.Token = token;
        }

        public AuthenticationToken()
        {
        }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
