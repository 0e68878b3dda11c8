namespace Telerik.JustCode.CommonLanguageModel.ProjectContexts
{
    /// <summary>
    /// Makes the contexts in which the engine understands a kind of project; the engine of this
    /// product gets none.
    /// </summary>
    public interface IProjectContextFactory
    {
    }
}
