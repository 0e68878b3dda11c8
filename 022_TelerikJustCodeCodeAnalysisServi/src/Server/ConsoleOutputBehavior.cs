/*
 * Hooks message inspectors into both directions of a WCF endpoint so that each request and each
 * reply is logged silently, along with a count of calls that are still waiting. On the service
 * side, incoming calls get a dispatch inspector and outgoing callbacks get a client inspector
 * prefixed "Callback: ". On the client side the two roles are swapped. Each inspector keeps its
 * own counter, which is raised on a request and lowered on the reply with Interlocked so that
 * concurrent calls count correctly.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CodeAnalysisService.Server
{
	public class ConsoleOutputBehavior : IEndpointBehavior
	{
		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			Logger.LogSilently("Applying client behavior");
			var inspector = new ConsoleOutputMessageInspector2();
			clientRuntime.MessageInspectors.Add(inspector);

			clientRuntime.CallbackDispatchRuntime.MessageInspectors.Add(new ConsoleOutputMessageInspector("Callback: "));
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
			Logger.LogSilently("Applying dispatch behavior");

			var inspector = new ConsoleOutputMessageInspector();
			endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);

			endpointDispatcher.DispatchRuntime.CallbackClientRuntime.MessageInspectors.Add(new ConsoleOutputMessageInspector2("Callback: "));
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}
	}

	public class ConsoleOutputMessageInspector : IDispatchMessageInspector
	{
		private string prefix;
		/// <summary>
		/// Changed only through Interlocked, because requests on several threads can be in flight
		/// at once.
		/// </summary>
		private int pending;

		public ConsoleOutputMessageInspector(string prefix)
		{
			this.prefix = prefix;
		}

		public ConsoleOutputMessageInspector() : this("")
		{
		}

		#region IDispatchMessageInspector Members

		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			// The value after the increment: 1 means this is the only outstanding request, so the
			// plain message is logged, while 3 logs "pending: 3".
			int msgs = System.Threading.Interlocked.Increment(ref pending);
			if (msgs > 1)
			{
				Logger.LogSilently(prefix + "AfterReceiveRequest pending: " + msgs);
			}
			else
			{
				Logger.LogSilently(prefix + "AfterReceiveRequest");
			}
			// Returns null because nothing is handed on to BeforeSendReply; only the shared
			// counter ties the two calls together.
			return null;
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
			// Mirrors the increment: 0 after the decrement means nothing else is waiting, while 2
			// logs "pending: 2".
			int msgs = System.Threading.Interlocked.Decrement(ref pending);
			if (msgs > 0)
			{
				Logger.LogSilently(prefix + "BeforeSendReply pending: " + msgs);
			}
			else
			{
				Logger.LogSilently(prefix + "BeforeSendReply");
			}
		}

		#endregion
	}

	public class ConsoleOutputMessageInspector2 : IClientMessageInspector
	{
		private string prefix;
		private int pending;

		public ConsoleOutputMessageInspector2(string prefix)
		{
			this.prefix = prefix;
		}

		public ConsoleOutputMessageInspector2() : this("")
		{
		}

		#region IClientMessageInspector Members

		public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
		{
			// Same counting as the dispatch inspector, but for outgoing calls: 1 means no other
			// request is awaiting its reply.
			int msgs = System.Threading.Interlocked.Increment(ref pending);
			if (msgs > 1)
			{
				Logger.LogSilently(prefix + "BeforeSendRequest pending: " + msgs);
			}
			else
			{
				Logger.LogSilently(prefix + "BeforeSendRequest");
			}
			return null;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			// Lowered once per reply, so the logged value is the number of requests from this
			// inspector that are still unanswered.
			int msgs = System.Threading.Interlocked.Decrement(ref pending);
			if (msgs > 0)
			{
				Logger.LogSilently(prefix + "AfterReceiveReply pending: " + msgs);
			}
			else
			{
				Logger.LogSilently(prefix + "AfterReceiveReply");
			}
		}

		#endregion
	}
}
