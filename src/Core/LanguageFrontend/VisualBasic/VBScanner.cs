using System.Collections.Generic;
using System.IO;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// Reads the tokens and comments of VB.NET text one at a time with the compiler package's lexer, numbered as
    /// the typing assistance's token manager reads them: 1 identifier, 2 string, 3 character, 4 integer, 6 real
    /// and 7 date literal, braces 150/151, parentheses 154/155, and 1000 plus the compiler's kind for every other
    /// token; 0 at the end of the text.
    /// </summary>
    public class VBScanner : RoslynTokenScanner
    {
        public enum ScannerMode
        {
            Normal
        }

        private static readonly Dictionary<SyntaxKind, int> numbers = new Dictionary<SyntaxKind, int>
        {
            { SyntaxKind.IdentifierToken, 1 }, { SyntaxKind.StringLiteralToken, 2 }, { SyntaxKind.CharacterLiteralToken, 3 },
            { SyntaxKind.IntegerLiteralToken, 4 }, { SyntaxKind.FloatingLiteralToken, 6 }, { SyntaxKind.DecimalLiteralToken, 6 },
            { SyntaxKind.DateLiteralToken, 7 }, { SyntaxKind.OpenBraceToken, 150 }, { SyntaxKind.CloseBraceToken, 151 },
            { SyntaxKind.OpenParenToken, 154 }, { SyntaxKind.CloseParenToken, 155 },
        };

        public VBScanner(IdentifierSpace space, object errorHandler, object fileEntry, object language)
            : base(space)
        {
        }

        /// <summary>
        /// Starts reading the text; its comments go to the comment list as the tokens around them are read. The
        /// source, the four options and the token list are not read: comments are always listed.
        /// </summary>
        public void Init(object source, TextReader reader, bool parseRegEx, bool parseComments, bool option3, bool option4, TokenList tokenList, TokenList commentTokenList)
        {
            this.Start(reader, commentTokenList);
        }

        /// <summary>
        /// Reads the next token: its number (0 at the end), its start and end line and column and the offset after it.
        /// </summary>
        public void ReadToken(ScannerMode mode, ref int token, ref int line, ref int column, ref int endLine, ref int endColumn, ref int endOffset)
        {
            this.Next(ref token, ref line, ref column, ref endLine, ref endColumn, ref endOffset);
        }

        protected override IEnumerable<SyntaxToken> Lex(string text)
        {
            return SyntaxFactory.ParseTokens(text);
        }

        protected override int Number(SyntaxToken token)
        {
            int number;
            return numbers.TryGetValue(token.Kind(), out number) ? number : 0;
        }

        protected override bool IsIdentifier(SyntaxToken token)
        {
            return token.IsKind(SyntaxKind.IdentifierToken);
        }

        protected override bool IsComment(SyntaxTrivia trivia)
        {
            return trivia.IsKind(SyntaxKind.CommentTrivia) || trivia.IsKind(SyntaxKind.DocumentationCommentTrivia);
        }
    }
}
