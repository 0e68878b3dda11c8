using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree under the names of the declaration formatters; ViewStateMemberDeclaration names no construct of C#.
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
        ConstructorInitializer = CSTags.ConstructorInitializer,
        GlobalAttribute = CSTags.AttributeList,
        Checked = CSTags.CheckedStatement,
        UnChecked = CSTags.UncheckedStatement,
        DelegateDeclaration = CSTags.Delegate,
        StructDeclaration = CSTags.Struct,
        ExternAliasDirective = CSTags.ExternAlias,
        ObjectCreationExpression = CSTags.ObjectCreation,
    }
}
