namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The base of the engine's command modules.
    /// </summary>
    public abstract class CommandModuleBase : ICommandDefinition, IEngineModule
    {
        public abstract string CommandIdentifier { get; }

        public virtual int VSCommandId
        {
            get { return -1; }
        }

        public abstract string Text { get; }

        public abstract bool CanExecute(SolutionModel solutionModel, SelectionContext context);

        public abstract void Execute(SolutionModel solutionModel, SelectionContext context);
    }
}
