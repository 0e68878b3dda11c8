using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree under the names of the declaration formatters; ViewStateMemberDeclaration names no construct of C#.
    /// ConstructorInitializer is the colon that begins a constructor initializer: the initializer's new-line provider
    /// looks for it among the initializer's parts and places it, and the rest with it, on the line after the parameters.
    /// </summary>
    internal enum CSSyntaxTag
    {
        ViewStateMemberDeclaration = -1,
        TypeClosingBrace = CSTags.CloseBrace,
        UsingDirective = CSTags.UsingDirective,
        AliasedUsingDirective = CSTags.UsingAliasDirective,
        UsingAliasDirective = CSTags.UsingAliasDirective,
        NamespaceDeclaration = CSTags.Namespace,
        ClassDeclaration = CSTags.Class,
        InterfaceDeclaration = CSTags.Interface,
        EnumDeclaration = CSTags.Enum,
        InvocationExpression = CSTags.SimpleInvocation,
        MemberAccess = CSTags.MemberAccess,
        ConstructorInitializer = CSTags.Colon,
        GlobalAttribute = CSTags.AttributeList,
        Checked = CSTags.CheckedStatement,
        UnChecked = CSTags.UncheckedStatement,
        DelegateDeclaration = CSTags.Delegate,
        StructDeclaration = CSTags.Struct,
        ExternAliasDirective = CSTags.ExternAlias,
        ObjectCreationExpression = CSTags.ObjectCreation,
    }
}
