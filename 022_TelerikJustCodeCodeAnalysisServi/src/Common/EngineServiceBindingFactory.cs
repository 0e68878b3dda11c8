/*
 * Builds the named-pipe binding for the engine service. The message size, depth and array quotas
 * are set to MaxObjectSize and strings to half of it (134,217,728 >> 1 = 67,108,864). Transport
 * security is off, and an unlimited receive timeout keeps idle sessions open.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	public static class EngineServiceBindingFactory
	{
		public static Binding CreateBinding()
		{
			var binding = new NetNamedPipeBinding();
			binding.MaxReceivedMessageSize = EngineServiceConstants.MaxObjectSize;
			binding.ReaderQuotas.MaxDepth = EngineServiceConstants.MaxObjectSize;
			binding.ReaderQuotas.MaxStringContentLength = EngineServiceConstants.MaxObjectSize >> 1;
			binding.ReaderQuotas.MaxArrayLength = EngineServiceConstants.MaxObjectSize;
			binding.Security.Mode = NetNamedPipeSecurityMode.None;
			binding.ReceiveTimeout = TimeSpan.MaxValue;
			return binding;
		}
	}
}
