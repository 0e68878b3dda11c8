using System.IO;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Less
{
    /// <summary>
    /// Reads the tokens of LESS text with its lexer into a token list, with 1-based lines and columns whose end
    /// is exclusive; whitespace is a token, comments go to the comment list.
    /// </summary>
    public class LessFlexScanner
    {
        private readonly IdentifierSpace space;
        private readonly LessLexer lexer;

        /// <summary>
        /// The error handler, the language and the token list pool are not read: the lexer reports no errors,
        /// and the lists come from the caller.
        /// </summary>
        public LessFlexScanner(IdentifierSpace space, object errorHandler, ILanguage language, LessLexer lexer, TokenListPool pool)
        {
            this.space = space;
            this.lexer = lexer;
        }

        /// <summary>
        /// Reads all tokens of the text. The source and the options are not read: comments are always listed,
        /// and LESS has no regular expressions.
        /// </summary>
        public void ReadTokens(object source, TextReader reader, bool parseRegEx, bool parseComments, TokenList tokenList, TokenList commentTokenList)
        {
            string text = reader.ReadToEnd();
            this.lexer.Reset(text);
            int token, start, end, line = 1, lineStart = 0, offset = 0;
            while (this.lexer.Next(out token, out start, out end))
            {
                int startLine = line, startColumn = start - lineStart + 1;
                for (offset = start; offset < end; offset++)
                {
                    if (text[offset] == '\n')
                    {
                        line++;
                        lineStart = offset + 1;
                    }
                }

                if (token == 1 && this.space != null)
                {
                    this.space.Get(text.Substring(start, end - start));
                }

                TokenList list = token == LessLexer.Comment ? commentTokenList : tokenList;
                if (list != null)
                {
                    list.AppendToken(token, startLine, startColumn, line, end - lineStart + 1, end);
                }
            }
        }
    }
}
