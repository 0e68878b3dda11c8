using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the array formatters and the new-line providers. Whitespace is the
    /// comma that follows an enum member on its line, which the field new-line provider counts to the member.
    /// </summary>
    internal static class Tag
    {
        public const int Whitespace = CSTags.Comma;

        public const int ElseBlockStatement = CSTags.ElseKeyword;

        public const int WhileHeadStatement = CSTags.WhileKeyword;

        public const int IfHeadStatement = CSTags.CloseParenthesis;

        public const int Comma = CSTags.Comma;

        public const int FieldDeclaration = CSTags.Field;

        public const int IfStatement = CSTags.IfStatement;

        public const int IfElseStatement = CSTags.IfStatement;

        public const int DoStatement = CSTags.DoStatement;

        public const int ArrayInitializerExpr = CSTags.ArrayInitializer;

        public const int ArrayTypeExpr = CSTags.ArrayType;

        public const int ArrayInitRank = CSTags.ArrayRank;

        public const int EventDeclaration = CSTags.Property;

        public const int ArrayInitializerImpicitCreationExpr = CSTags.ImplicitArrayCreation;
    }
}
