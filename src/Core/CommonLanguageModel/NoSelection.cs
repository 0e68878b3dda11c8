using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The selection of a command that ran while nothing was selected.
    /// </summary>
    [DataContract]
    public struct NoSelection : ISelection
    {
    }
}
