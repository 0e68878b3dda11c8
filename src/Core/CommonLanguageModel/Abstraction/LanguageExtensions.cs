using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    public static class LanguageExtensions
    {
        /// <summary>
        /// The type system of the language; null for a language without types (comments, markup...).
        /// </summary>
        public static ITypeSystem GetTypeSystem(this ILanguage language)
        {
            return language as ITypeSystem;
        }
    }
}
