/*
 * Turns JavaScript source into a token list for the shared TokenManager logic. It runs
 * JavaScriptScanner over the file content and reports the integer token codes the base class and
 * JSTypingAssistant compare against. Besides the punctuation and literal codes the base class
 * requires, it exposes keyword codes used to classify braces. It also offers a backwards scan that
 * tells a for-in loop header from other parenthesised headers.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.JavaScript;
using System;
using System.Collections.Generic;
using System.IO;

namespace Telerik.JustCode.TypingAssistance.TokenManagers
{
    public class JavaScriptTokenManager : TokenManager
    {
        public JavaScriptTokenManager(FilePath filePath, string editorFileContent)
            : base(filePath, editorFileContent)
        {
        }

        /// <summary>
        /// These keyword and punctuation codes are compared with plain equality against the
        /// integers stored by the scanner. A value that differs from the scanner's code makes the
        /// related classification silently fail to match.
        /// </summary>
        public int ColonToken { get { return 26; } }

        public int CatchToken { get { return 71; } }

        public int DoToken { get { return 54; } }

        public int FinallyToken { get { return 92; } }

        public int ForToken { get { return 56; } }

        public int InToken { get { return 114; } }

        public int FunctionToken { get { return 97; } }

        public int IfToken { get { return 55; } }

        public int ElseToken { get { return 63; } }

        public int AssignToken { get { return 17; } }

        public int SwitchToken { get { return 87; } }

        public int TryToken { get { return 59; } }

        public int WithToken { get { return 106; } }

        public int WhileToken { get { return 80; } }

        /// <summary>
        /// The base class uses these bracket codes to match opening and closing pairs.
        /// </summary>
        public override int OpeningBraceToken { get { return 8; } }

        public override int ClosingBraceToken { get { return 9; } }

        public override int OpeningBracketToken { get { return 10; } }

        public override int ClosingBracketToken { get { return 11; } }

        public override int OpeningParanthesisToken { get { return 12; } }

        public override int ClosingParanthesisToken { get { return 13; } }

        /// <summary>
        /// Each call scans FileContent from the start with a fresh IdentifierSpace, with regex and
        /// comment parsing disabled as the inline notes show. Comment tokens go to commentsList,
        /// not tokenList.
        /// </summary>
        public override void FillTokeList(TokenList tokenList, TokenList commentsList)
        {
            var identifierSpace = new IdentifierSpace();

            var flexScanner = new JavaScriptScanner(identifierSpace, null, null, null);

            using (var reader = new StringReader(this.FileContent))
            {
                flexScanner.ReadTokens(
                    null,
                    reader,
                    false, // parseRegEx,
                    false, // parseComments,
                    false,
                    false,
                    tokenList,
                    commentsList);
            }
        }

        public override int StringLiteralToken { get { return 2; } }

        public override int CharacterLiteralToken { get { return 3; } }

        public override int IntLiteralToken { get { return 4; } }

        public override int? LongLiteralToken { get { return 5; } }

        public override int FloatLiteralToken { get { return 6; } }

        public override int? DoubleLiteralToken { get { return 7; } }

        /// <summary>
        /// No code is declared for date-time literals in JavaScript.
        /// </summary>
        public override int? DateTimeLiteralToken { get { return null; } }

        /// <summary>
        /// JavaScript strings may be delimited by single quotes as well as double quotes.
        /// </summary>
        public override bool SupportsSingleQuotes
        {
            get { return true; }
        }

        public override bool SupportsFormatOnSemicolon
        {
            get { return true; }
        }

        public override int SemicolonToken
        {
            get { return 14; }
        }

        /// <summary>
        /// Preconditions: the index must pass EnsureTokenIndex and must point at a ')'. Any other
        /// token raises ArgumentException.
        /// </summary>
        public bool IsClosingParanthesisOfForeachStatement(int closingParanthesisTokenIndex)
        {
            this.EnsureTokenIndex(closingParanthesisTokenIndex);

            var currentToken = this.GetTokenAt(closingParanthesisTokenIndex);

            if (currentToken != this.ClosingParanthesisToken)
            {
                throw new ArgumentException("The passed token index does not correspond to a closing paranthesis");
            }

            return this.ContainsInStatement(
                closingParanthesisTokenIndex,
                this.OpeningParanthesisToken,
                this.ClosingParanthesisToken);
        }

        /// <summary>
        /// The scan walks backwards from the closing token. It pushes on each closing token and
        /// pops on each opening one, and returns false once the outermost pair is balanced. It
        /// returns true as soon as an `in` token appears, even one inside nested parentheses. Trace
        /// for `for (k in o)`, tokens 0 to 5: the ')' at 5 is pushed, 'o' is skipped and `in` at 3
        /// returns true. For `if (a)`, the '(' pops the only entry and the result is false.
        /// </summary>
        private bool ContainsInStatement(int closingTokenIndex, int openingToken, int closingToken)
        {
            var stack = new Stack<int>();

            for (var currentIndex = closingTokenIndex; currentIndex >= 0; currentIndex--)
            {
                var currentToken = this.currentTokenList.tokens[currentIndex];

                if (currentToken == openingToken)
                {
                    stack.Pop();

                    if (stack.Count == 0)
                    {
                        return false;
                    }
                }
                else if (currentToken == closingToken)
                {
                    stack.Push(currentIndex);
                }
                else if (currentToken == this.InToken)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
