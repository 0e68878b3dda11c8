using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// An export that brings several engine modules at once.
    /// </summary>
    public interface IEngineModuleCollection
    {
        IEnumerable<IEngineModule> Modules { get; }
    }
}
