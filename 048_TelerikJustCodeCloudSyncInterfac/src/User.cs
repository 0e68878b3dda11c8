/*
 * Represents an account by id and email, and only those two members serialize. Its token and both
 * settings collections are marked IgnoreDataMember, so they never cross the wire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CloudSync.Interface.Data
{
    [DataContract]
    public class User : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public Guid Id { get; set; }

        [IgnoreDataMember]
        public AuthenticationToken AuthenticationToken { get; set; }

        [DataMember]
        public string Email { get; set; }

        [IgnoreDataMember]
        public virtual ICollection<JustCodeSettings> JustCodeSettings { get; set; }

        [IgnoreDataMember]
        public virtual ICollection<VisualStudioSettings> VisualStudioSettings { get; set; }

        public User()
        {
        }

        /// <summary>
        /// Creates a token bound to this id with a null token string and starts both settings
        /// collections as empty lists. The parameterless constructor leaves the token and both
        /// collections null, so adding to them then throws NullReferenceException.
        /// </summary>
        public User(Guid id, string email)
        {
            this.Id = id;
            this.Email = email;
            this.AuthenticationToken = new AuthenticationToken(this.Id, null);
            this.JustCodeSettings = new List<JustCodeSettings>();
            this.VisualStudioSettings = new List<VisualStudioSettings>();
        }

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return extensionData;
            }
            set
            {
                extensionData = value;
            }
        }
    }
}
