using System.Collections.Generic;
using System.IO;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// Reads the tokens and comments of C# text with the compiler package's lexer, numbered as the typing
    /// assistance's token manager reads them: 1 identifier, 2 string, 3 character, 4 integer and 6 real literal,
    /// the keywords and punctuation of its table, and 1000 plus the compiler's kind for every other token.
    /// </summary>
    public class CSScanner : RoslynTokenScanner
    {
        private static readonly Dictionary<SyntaxKind, int> numbers = new Dictionary<SyntaxKind, int>
        {
            { SyntaxKind.IdentifierToken, 1 }, { SyntaxKind.StringLiteralToken, 2 }, { SyntaxKind.InterpolatedStringToken, 2 },
            { SyntaxKind.SingleLineRawStringLiteralToken, 2 }, { SyntaxKind.MultiLineRawStringLiteralToken, 2 },
            { SyntaxKind.CharacterLiteralToken, 3 }, { SyntaxKind.ColonToken, 26 }, { SyntaxKind.EqualsGreaterThanToken, 53 },
            { SyntaxKind.IfKeyword, 55 }, { SyntaxKind.NewKeyword, 63 }, { SyntaxKind.ElseKeyword, 71 }, { SyntaxKind.ThisKeyword, 75 },
            { SyntaxKind.EnumKeyword, 78 }, { SyntaxKind.ClassKeyword, 85 }, { SyntaxKind.StructKeyword, 100 },
            { SyntaxKind.SwitchKeyword, 108 }, { SyntaxKind.OperatorKeyword, 118 }, { SyntaxKind.DelegateKeyword, 121 },
            { SyntaxKind.NamespaceKeyword, 126 }, { SyntaxKind.OpenBraceToken, 150 }, { SyntaxKind.CloseBraceToken, 151 },
            { SyntaxKind.OpenBracketToken, 152 }, { SyntaxKind.CloseBracketToken, 153 }, { SyntaxKind.OpenParenToken, 154 },
            { SyntaxKind.CloseParenToken, 155 }, { SyntaxKind.SemicolonToken, 156 },
        };

        public CSScanner(IdentifierSpace space, object errorHandler, object fileEntry, object language)
            : base(space)
        {
        }

        /// <summary>
        /// Reads all tokens of the text into the token list and its comments into the comment list. The
        /// source and the four options are not read: comments are always listed, and regular expressions
        /// are not C#.
        /// </summary>
        public void ReadTokens(object source, TextReader reader, bool parseRegEx, bool parseComments, bool option3, bool option4, TokenList tokenList, TokenList commentTokenList)
        {
            this.ReadAll(reader, tokenList, commentTokenList);
        }

        protected override IEnumerable<SyntaxToken> Lex(string text)
        {
            return SyntaxFactory.ParseTokens(text);
        }

        protected override int Number(SyntaxToken token)
        {
            if (token.IsKind(SyntaxKind.NumericLiteralToken))
            {
                return token.Value is int || token.Value is uint || token.Value is long || token.Value is ulong ? 4 : 6;
            }

            int number;
            return numbers.TryGetValue(token.Kind(), out number) ? number : 0;
        }

        protected override bool IsIdentifier(SyntaxToken token)
        {
            return token.IsKind(SyntaxKind.IdentifierToken);
        }

        protected override bool IsComment(SyntaxTrivia trivia)
        {
            return trivia.IsKind(SyntaxKind.SingleLineCommentTrivia) || trivia.IsKind(SyntaxKind.MultiLineCommentTrivia)
                || trivia.IsKind(SyntaxKind.SingleLineDocumentationCommentTrivia) || trivia.IsKind(SyntaxKind.MultiLineDocumentationCommentTrivia);
        }
    }
}
