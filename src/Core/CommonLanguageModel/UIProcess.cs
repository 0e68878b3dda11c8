using System;
using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The user interface as a command sees it: it sends data for the user to answer, and when the
    /// answer comes back runs the command's continuation with it on the same solution model, whose
    /// changes it then sends.
    /// </summary>
    public class UIProcess
    {
        private readonly SolutionModel solutionModel;
        private readonly Dictionary<Type, IUIProcessComponent> components = new Dictionary<Type, IUIProcessComponent>();

        public UIProcess(SolutionModel solutionModel)
        {
            this.solutionModel = solutionModel;
        }

        public T Get<T>() where T : IUIProcessComponent, new()
        {
            IUIProcessComponent component;
            if (!this.components.TryGetValue(typeof(T), out component))
            {
                component = new T();
                component.Init(this);
                this.components.Add(typeof(T), component);
            }

            return (T)component;
        }

        public void QueryUserData<T>(T data, Action<SolutionModel, T> callback) where T : IContinuableEngineData, IEngineData
        {
            this.solutionModel.Model.userinterface.SendUserData(data, answer =>
            {
                callback(this.solutionModel, (T)answer);
                this.solutionModel.SendModifications();
            });
        }

        /// <summary>
        /// Sends data to the user interface, which shows it and answers nothing.
        /// </summary>
        public void SendUserData<T>(T data) where T : IEngineData
        {
            this.solutionModel.Model.userinterface.SendUserData<T>(data);
        }
    }
}
