using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.CommonLanguageModel.Extensions
{
    /// <summary>
    /// Adds a using directive to the file of a construct.
    /// </summary>
    public static class UsingDirectiveHelper
    {
        /// <summary>
        /// Adds the using directive of the namespace name.name to the construct's file, unless the file
        /// or a namespace around the construct has it already.
        /// </summary>
        public static void AddUsingDirectiveIfNeeded(this IConstruct construct, string namespaceName, string name)
        {
            ((CSConstruct)construct).AddUsingDirectiveIfNeeded(namespaceName + "." + name);
        }
    }
}
