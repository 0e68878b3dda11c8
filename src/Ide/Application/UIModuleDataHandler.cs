using System;
using System.Collections.Generic;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// Hands the data that the engine sends to the user interface to the UI module that handles
    /// data of its type, on the UI thread. An answer that the module gives during that call (a
    /// dialog's) is held and passed on to the engine from the thread that sent the data, once the
    /// call returns, while the command that asked still runs; a later answer goes on at once.
    /// </summary>
    internal class UIModuleDataHandler : MultiplexingEngineDataHandlerBase
    {
        public override void Invoke(object handler, Action<IContinuableEngineData> continueInEngine, IEngineData data)
        {
            var held = new List<IContinuableEngineData>();
            bool calling = true;
            Action<IContinuableEngineData> answer = delegate(IContinuableEngineData given)
            {
                lock (held)
                {
                    if (calling)
                    {
                        held.Add(given);
                        return;
                    }
                }

                continueInEngine(given);
            };

            UIThreadHelper.Invoke(() => this.InvokeHandleDataMember(handler, answer, data));
            lock (held)
            {
                calling = false;
            }

            held.ForEach(continueInEngine);
        }
    }
}
