namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the array formatters and the new-line providers. Whitespace is the
    /// comma that follows an enum member on its line, which the field new-line provider counts to the member.
    /// </summary>
    internal static class Tag
    {
        public const int Whitespace = 157;

        public const int ElseBlockStatement = 55;

        public const int WhileHeadStatement = 57;

        public const int IfHeadStatement = 155;

        public const int Comma = 157;

        public const int FieldDeclaration = 214;

        public const int IfStatement = 222;

        public const int IfElseStatement = 222;

        public const int DoStatement = 231;

        public const int ArrayInitializerExpr = 267;

        public const int ArrayTypeExpr = 303;

        public const int ArrayInitRank = 305;

        public const int EventDeclaration = 339;

        public const int ArrayInitializerImpicitCreationExpr = 362;
    }
}
