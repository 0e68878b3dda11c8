/*
 * Routes engine data to handlers registered under the exact runtime type of the data. Handlers sit
 * in one dictionary keyed by data type and are called through reflection on the closed generic
 * handler interface. For each message, the no-UI-dispatch interface runs first if the handler
 * implements it, and then the subclass's Invoke runs.
 */
using System;
using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    public abstract class MultiplexingEngineDataHandlerBase : IEngineDataHandler<IEngineData>, IEngineDataHandlerMaintainer
    {
        Dictionary<Type, object> dataHandlers = new Dictionary<Type, object>();

        public abstract void Invoke(object handler, Action<IContinuableEngineData> continueInEngine, IEngineData data);

        public void AddDataHandler<T>(IEngineDataHandler<T> handler) where T : IEngineData
        {
            // Dictionary.Add throws if a handler for T is already registered, so each data type
            // has exactly one handler.
            dataHandlers.Add(typeof(T), handler);
        }

        /// <summary>
        /// Registers the object once for every IEngineDataHandler&lt;T&gt; it implements, keyed by
        /// T; generic definitions are matched by full name.
        /// </summary>
        public void AddDataHandler(object handler)
        {
            var handlerType = handler.GetType();
            var interfaces = handlerType.GetInterfaces();
            foreach (var @interface in interfaces)
            {
                if (@interface.IsGenericType && @interface.GetGenericTypeDefinition().FullName == typeof(IEngineDataHandler<>).FullName)
                {
                    var key = @interface.GetGenericArguments()[0];

                    dataHandlers.Add(key, handler);
                }
            }

        }

        /// <summary>
        /// Calls HandleData(data, continueInEngine) on the interface closed over the runtime type
        /// of data; subclasses can use it from Invoke.
        /// </summary>
        protected void InvokeHandleDataMember(object handler, Action<IContinuableEngineData> continueInEngine, IEngineData data)
        {
            var handlerType = typeof(IEngineDataHandler<>).MakeGenericType(data.GetType());
            handlerType.InvokeMember("HandleData", System.Reflection.BindingFlags.InvokeMethod, null, handler, new object[] { data, continueInEngine });
        }

        void IEngineDataHandler<IEngineData>.HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
        {
            // Lookup is by exact type, so data whose type is a subclass of a registered type is
            // dropped silently.
            if (this.dataHandlers.ContainsKey(data.GetType()))
            {
                this.InvokeHandleDataMemberNoUIDispatch(this.dataHandlers[data.GetType()], continueInEngine, data);
                this.Invoke(this.dataHandlers[data.GetType()], continueInEngine, data);
            }
        }

        void InvokeHandleDataMemberNoUIDispatch(object handler, Action<IContinuableEngineData> continueInEngine, IEngineData data)
        {
            var handlerType = typeof(IEngineDataHandlerNoUIDispatch<>).MakeGenericType(data.GetType());
            if (handlerType.IsInstanceOfType(handler))
            {
                handlerType.InvokeMember("HandleData", System.Reflection.BindingFlags.InvokeMethod, null, handler, new object[] { data, continueInEngine });
            }
        }
    }
}
