/*
 * Asks the user-interface process for arrange data. When the data comes back, it calls the
 * callback with the returned solution model and data, plus the file model and variable captured
 * here; Init must run first.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System;

	using Telerik.JustCode.CommonLanguageModel;

	public class ArrangeMockWidget : IUIProcessComponent
	{
		private UIProcess uiProcess;

		public void Init(UIProcess uiProcess)
		{
			this.uiProcess = uiProcess;
		}

		public void QueryArrangeMock(ArrangeMockData data, FileModel fileModel, IVariableDeclaration variable, Action<SolutionModel, FileModel, IVariableDeclaration, ArrangeMockData> callback)
		{
			this.uiProcess.QueryUserData<ArrangeMockData>(data, (sModel, sData) => callback(sModel, fileModel, variable, sData));
		}
	}
}
