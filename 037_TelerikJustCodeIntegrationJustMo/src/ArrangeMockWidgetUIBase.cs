/*
 * Receives engine data, stores the engine's continuation and lets a subclass show its interface.
 * The subclass later calls ContinueMockArrange to pass the result back through the continuation
 * stored by the latest HandleData call.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System;

	using Telerik.JustCode.CommonLanguageModel;

	public abstract class ArrangeMockWidgetUIBase : IEngineDataHandler<ArrangeMockData>
	{
		private Action<IContinuableEngineData> continueInEngine;

		void IEngineDataHandler<ArrangeMockData>.HandleData(ArrangeMockData data, Action<IContinuableEngineData> continueInEngine)
		{
			this.continueInEngine = continueInEngine;
			this.ShowArrangeMock(data);
		}

		protected abstract void ShowArrangeMock(ArrangeMockData data);

		protected void ContinueMockArrange(IContinuableEngineData data)
		{
			this.continueInEngine(data);
		}
	}
}
