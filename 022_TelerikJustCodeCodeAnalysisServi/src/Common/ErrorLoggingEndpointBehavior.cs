using System;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Logging;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	public class ErrorLoggingEndpointBehavior : IEndpointBehavior
	{
		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			Logger.LogSilently("Applying client error handler behavior");
			clientRuntime.CallbackDispatchRuntime.ChannelDispatcher.ErrorHandlers.Add(new ErrorLoggingErrorHandler("Client"));
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
			Logger.LogSilently("Applying dispatch error handler behavior");
			endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new ErrorLoggingErrorHandler("Dispatch"));
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}
	}

	class ErrorLoggingErrorHandler : IErrorHandler
	{
		private string prefix;

		public ErrorLoggingErrorHandler(string prefix)
		{
			this.prefix = prefix;
		}

		#region IErrorHandler Members

		public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
		{
		}

		/// <summary>
		/// Handle a channel exception
		/// </summary>
		/// <remarks>
		/// This exception is also used to handle remote exception on the client side, which should not
		/// be logged since they are logged at the server side, so we skip the FaultException.
		/// </remarks>
		public bool HandleError(Exception ex)
		{
			if (ex is FaultException<ExceptionInfo>)
			{
				Logger.LogSilently(ex, prefix + " - Channel fault exception");
			}
			else
			{
				Logger.LogException(ex, prefix + " - Channel exception");
			}
			return false;
		}

		#endregion
	}
}
