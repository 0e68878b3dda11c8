using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telerik.JustCode.CloudSync.Interface.Service;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// Makes the channels to the cloud sync service: plain SOAP over HTTP (BasicHttpBinding) to the
    /// address that the "CloudSyncServiceAddress" application setting of the host's .config gives.
    /// A run or a test may set the address instead; without either, the service on this machine's
    /// default port is used.
    /// </summary>
    public static class CloudServiceChannelFactory
    {
        public const string AddressSettingName = "CloudSyncServiceAddress";

        public const string DefaultWebServiceAddress = "http://localhost:8733/CloudSyncService";

        /// <summary>
        /// Settings bodies travel whole in one message, so the quotas allow large settings files.
        /// </summary>
        private const int MaxMessageSize = 64 * 1024 * 1024;

        private static string webServiceAddress;

        public static string WebServiceAddress
        {
            get { return webServiceAddress ?? ConfigurationManager.AppSettings[AddressSettingName] ?? DefaultWebServiceAddress; }
            set { webServiceAddress = value; }
        }

        public static IChannelFactory<ICloudSyncService> CreateChannelFactory()
        {
            var factory = new ChannelFactory<ICloudSyncService>(CreateBinding());
            factory.Open();
            return factory;
        }

        /// <summary>
        /// The binding both ends of the channel use.
        /// </summary>
        public static Binding CreateBinding()
        {
            var binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = MaxMessageSize;
            binding.MaxBufferSize = MaxMessageSize;
            binding.ReaderQuotas.MaxArrayLength = MaxMessageSize;
            binding.ReaderQuotas.MaxStringContentLength = MaxMessageSize;
            return binding;
        }
    }
}
