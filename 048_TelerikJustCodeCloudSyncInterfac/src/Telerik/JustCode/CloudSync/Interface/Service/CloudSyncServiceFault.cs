/*
 * Carries a failure's message and id as the typed detail of the faults every service operation
 * declares; ErrorMessage serializes first (Order 0), then ErrorId (Order 1).
 */
namespace Telerik.JustCode.CloudSync.Interface.Service
{
  using System;
  using System.Runtime.Serialization;


    [DataContract]
    public class CloudSyncServiceFault : IExtensibleDataObject
    {
        [DataMember(Order = 0)]
        public string ErrorMessage { get; set; }

        [DataMember(Order = 1)]
        public Guid ErrorId { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
