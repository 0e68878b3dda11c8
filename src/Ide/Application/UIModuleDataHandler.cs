using System;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// Hands the data that the engine sends to the user interface to the UI module that handles
    /// data of its type, on the UI thread.
    /// </summary>
    internal class UIModuleDataHandler : MultiplexingEngineDataHandlerBase
    {
        public override void Invoke(object handler, Action<IContinuableEngineData> continueInEngine, IEngineData data)
        {
            UIThreadHelper.Invoke(() => this.InvokeHandleDataMember(handler, continueInEngine, data));
        }
    }
}
