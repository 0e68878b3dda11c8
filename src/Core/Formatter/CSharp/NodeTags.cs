using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the constraint clause wrapping provider.
    /// </summary>
    internal static class NodeTags
    {
        public const int ColonToken = CSTags.Colon;

        public const int CommaToken = CSTags.Comma;

        public const int ClassDeclarationStatement = CSTags.Class;

        public const int InterfaceDeclarationStatement = CSTags.Interface;

        public const int EnumDeclarationStatement = CSTags.Enum;

        public const int MethodDeclarationStatement = CSTags.Method;

        public const int DestructorDeclarationStatement = CSTags.Destructor;

        public const int OperatorDeclaration = CSTags.Operator;

        public const int StructDeclarationStatement = CSTags.Struct;
    }
}
