using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Constructs of one language.
    /// </summary>
    public interface IConstructEnumerable<T> : IEnumerable<T>
    {
        IConstructLanguage Language { get; }
    }
}
