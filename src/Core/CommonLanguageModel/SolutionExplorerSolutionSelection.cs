using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A selection of the solution node itself in the solution explorer; it carries no data.
    /// </summary>
    [DataContract]
    public struct SolutionExplorerSolutionSelection : ISelection
    {
    }
}
