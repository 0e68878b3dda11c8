using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.Common.LanguageElements
{
    /// <summary>
    /// Syntax tags of the array constructs of the C# code tree read by the array spacing provider.
    /// </summary>
    internal static class SyntaxTags
    {
        public const int INSTANCE_ARRAY_INITIALIZER = CSTags.ArrayRank;

        public const int INSTANCE_IMPLICIT_ARRAY_INITIALIZER = CSTags.ImplicitArrayCreation;
    }
}
