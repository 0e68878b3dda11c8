namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The documentation comment of a declaration.
    /// </summary>
    public interface IDocComment : IConstruct
    {    }
}
