using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Gives the code marker groups of a language or a module.
    /// </summary>
    public interface ICodeMarkerGroupDefinition
    {
        IEnumerable<CodeMarkerGroup> CodeMarkerGroups { get; }
    }
}
