using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The parameter list of a method or lambda.
    /// </summary>
    public interface IParameters : IConstruct
    {
        IEnumerable<IParameter> Parameters { get; }
    }
}
