namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A command that the engine performs when the IDE asks for it by its identifier.
    /// </summary>
    public interface ICommandDefinition
    {
        string CommandIdentifier { get; }

        /// <summary>
        /// The id of the IDE command that performs this one; -1 when no IDE command does.
        /// </summary>
        int VSCommandId { get; }

        /// <summary>
        /// The label of the command in the IDE's menus.
        /// </summary>
        string Text { get; }

        bool CanExecute(SolutionModel solutionModel, SelectionContext context);

        void Execute(SolutionModel solutionModel, SelectionContext context);
    }
}
