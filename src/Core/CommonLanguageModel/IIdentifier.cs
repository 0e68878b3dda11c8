namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A name.
    /// </summary>
    public interface IIdentifier : IConstruct
    {
        string Name { get; }

        /// <summary>
        /// Marks the name as one the user edits with its other uses after the command; the name itself.
        /// </summary>
        IIdentifier Chain();
    }
}
