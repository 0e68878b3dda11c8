/*
 * Copies the given constructs into a list that reports the C# construct language as its language.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// Constructs of the C# construct model.
    /// </summary>
    internal class ConstructList<T> : List<T>, IConstructEnumerable<T>
    {
        public ConstructList(IEnumerable<T> constructs)
            : base(constructs)
        {
        }

        public IConstructLanguage Language
        {
            get { return CSConstructLanguage.Instance; }
        }
    }
}
