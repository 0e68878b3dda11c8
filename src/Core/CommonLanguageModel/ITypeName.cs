namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The name of a type in code.
    /// </summary>
    public interface ITypeName : IConstruct
    {
        IType Type { get; }

        /// <summary>
        /// Marks the type name as one the user edits with its other uses after the command.
        /// </summary>
        void Chain();
    }
}
