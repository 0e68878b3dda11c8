namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of an indexer.
    /// </summary>
    public interface IIndexerDeclaration : IMemberDeclaration
    {
    }
}
