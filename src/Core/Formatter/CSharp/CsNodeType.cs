/*
 * Names, as enum members, the token and declaration tags that the parameters wrapping provider
 * inspects. Each member's value is a CSTags number, so casting a node's tag to this enum gives the
 * matching name.
 */
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the parameters wrapping provider.
    /// </summary>
    internal enum CsNodeType
    {
        CommaToken = CSTags.Comma,
        CloseBracketToken = CSTags.CloseBracket,
        OpenParenthesisToken = CSTags.OpenParenthesis,
        CloseParenthesisToken = CSTags.CloseParenthesis,
        MethodDeclarationSegment = CSTags.Method,
        DestructorDeclarationSegment = CSTags.Destructor,
        /// <summary>
        /// Holds CSTags.ConstructorInitializer, whereas CSSyntaxTag.ConstructorInitializer holds
        /// the Colon tag.
        /// </summary>
        ConstructorInitializerSegment = CSTags.ConstructorInitializer,
        ParameterDeclarationSegment = CSTags.Parameter,
        OperatorDeclarationSegment = CSTags.Operator,
        AnonymousMethodExpressionSegment = CSTags.AnonymousMethod,
        AnonymousObjectMemberExpressionSegment = CSTags.AnonymousObjectMember,
    }
}
