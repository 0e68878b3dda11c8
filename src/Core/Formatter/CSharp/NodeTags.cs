namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the constraint clause wrapping provider.
    /// </summary>
    internal static class NodeTags
    {
        public const int ColonToken = 31;

        public const int CommaToken = 157;

        public const int ClassDeclarationStatement = 205;

        public const int InterfaceDeclarationStatement = 206;

        public const int EnumDeclarationStatement = 207;

        public const int MethodDeclarationStatement = 213;

        public const int DestructorDeclarationStatement = 215;

        public const int OperatorDeclaration = 315;

        public const int StructDeclarationStatement = 321;
    }
}
