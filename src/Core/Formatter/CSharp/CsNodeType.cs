namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the parameters wrapping provider.
    /// </summary>
    internal enum CsNodeType
    {
        CommaToken = 157,
        CloseBracketToken = 34,
        OpenParenthesisToken = 154,
        CloseParenthesisToken = 155,
        MethodDeclarationSegment = 213,
        DestructorDeclarationSegment = 215,
        ConstructorInitializerSegment = 247,
        ParameterDeclarationSegment = 263,
        OperatorDeclarationSegment = 315,
        AnonymousMethodExpressionSegment = 319,
        AnonymousObjectMemberExpressionSegment = 361,
    }
}
