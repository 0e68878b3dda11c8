namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree under the names of the declaration formatters; ViewStateMemberDeclaration names no construct of C#.
    /// </summary>
    internal enum CSSyntaxTag
    {
        ViewStateMemberDeclaration = -1,
        TypeClosingBrace = 151,
        UsingDirective = 203,
        AliasedUsingDirective = 204,
        UsingAliasDirective = 204,
        NamespaceDeclaration = 201,
        ClassDeclaration = 205,
        InterfaceDeclaration = 206,
        EnumDeclaration = 207,
        InvocationExpression = 241,
        MemberAccess = 244,
        ConstructorInitializer = 247,
        GlobalAttribute = 282,
        Checked = 296,
        UnChecked = 297,
        DelegateDeclaration = 320,
        StructDeclaration = 321,
        ExternAliasDirective = 338,
        ObjectCreationExpression = 340,
    }
}
