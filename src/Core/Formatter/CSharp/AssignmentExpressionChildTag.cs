using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the parts of an assignment in the C# code tree.
    /// </summary>
    internal enum AssignmentExpressionChildTag
    {
        OpenSquare = CSTags.OpenBracket,
        CloseSquare = CSTags.CloseBracket,
        Infix = CSTags.Binary,
    }
}
