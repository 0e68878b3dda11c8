/*
 * Cuts JavaScript text into numbered tokens in one pass, sending comments to the comment list and
 * everything else to the token list. Each loop turn sorts the character at the cursor into a kind,
 * moves the cursor past the whole token, then appends it with its start and end lines and columns
 * and its end offset. The keyword and punctuator tables are shared by all instances. An instance
 * keeps only the identifier space, which gets each name that is not a keyword.
 */
using System.Collections.Generic;
using System.IO;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// Reads the tokens and comments of JavaScript text as it stands while it is typed (an unclosed string ends
    /// with its line), numbered as the typing assistance's token manager reads them: 1 identifier, 2 string,
    /// 4 integer and 6 real literal, the keywords of its table, "=" 17, ":" 26, braces 8/9, brackets 10/11,
    /// parentheses 12/13, ";" 14, and 1000 plus the character for every other punctuator (its first one).
    /// </summary>
    public class JavaScriptScanner
    {
        /// <summary>
        /// Tokens with no number of their own get 1000 plus their first character: "+" is 1043 and
        /// a comment is 1047.
        /// </summary>
        private const int OtherToken = 1000;

        private static readonly Dictionary<string, int> keywords = new Dictionary<string, int>
        {
            { "do", 54 }, { "if", 55 }, { "for", 56 }, { "try", 59 }, { "else", 63 }, { "catch", 71 }, { "while", 80 },
            { "switch", 87 }, { "finally", 92 }, { "function", 97 }, { "with", 106 }, { "in", 114 },
        };

        private static readonly Dictionary<char, int> punctuators = new Dictionary<char, int>
        {
            { '{', 8 }, { '}', 9 }, { '[', 10 }, { ']', 11 }, { '(', 12 }, { ')', 13 }, { ';', 14 }, { '=', 17 }, { ':', 26 },
        };

        /// <summary>
        /// Characters that run together into one operator token; "." and "," are listed but never
        /// join a run.
        /// </summary>
        private const string Operators = "=<>!+-*/%&|^~?.,";

        private readonly IdentifierSpace space;

        public JavaScriptScanner(IdentifierSpace space, object errorHandler, object fileEntry, object language)
        {
            this.space = space;
        }

        /// <summary>
        /// Reads all tokens of the text into the token list and its comments into the comment list. The source
        /// and the four options are not read: comments are always listed, and a slash is an operator.
        /// </summary>
        public void ReadTokens(object source, TextReader reader, bool parseRegEx, bool parseComments, bool option3, bool option4, TokenList tokenList, TokenList commentTokenList)
        {
            string text = reader.ReadToEnd();
            // Lines count from 1, and lineStart is the offset of the current line's first
            // character, so a column is i - lineStart + 1.
            int line = 1, lineStart = 0, i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i, startLine = line, startColumn = i - lineStart + 1, token;
                TokenList list = tokenList;
                // A newline is checked before the whitespace test so the line count moves; a lone
                // "\r" is skipped as whitespace.
                if (c == '\n')
                {
                    line++;
                    lineStart = ++i;
                    continue;
                }

                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }

                if (c == '/' && i + 1 < text.Length && (text[i + 1] == '/' || text[i + 1] == '*'))
                {
                    bool block = text[i + 1] == '*';
                    i += 2;
                    while (i < text.Length && (block ? !(text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/') : text[i] != '\n' && text[i] != '\r'))
                    {
                        if (text[i++] == '\n')
                        {
                            line++;
                            lineStart = i;
                        }
                    }

                    // An unclosed block comment ends at the end of the text. A line comment leaves
                    // its newline for the next turn.
                    i = block ? System.Math.Min(i + 2, text.Length) : i;
                    token = OtherToken + '/';
                    list = commentTokenList;
                }
                else if (c == '"' || c == '\'')
                {
                    i++;
                    while (i < text.Length && text[i] != c && text[i] != '\n' && text[i] != '\r')
                    {
                        // A backslash steps over the next character unless that is "\n", which
                        // still ends the string.
                        i += text[i] == '\\' && i + 1 < text.Length && text[i + 1] != '\n' ? 2 : 1;
                    }

                    i = i < text.Length && text[i] == c ? i + 1 : i;
                    token = 2;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    // The hex flag keeps "e" a digit: "0x1e" gives 4, while "1e3" and "1.5" give
                    // 6.
                    bool real = false, hex = c == '0' && i + 1 < text.Length && (text[i + 1] == 'x' || text[i + 1] == 'X');
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.'))
                    {
                        real |= text[i] == '.' || ((text[i] == 'e' || text[i] == 'E') && !hex);
                        i++;
                    }

                    token = real ? 6 : 4;
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$'))
                    {
                        i++;
                    }

                    string name = text.Substring(start, i - start);
                    // Keyword matching is case-sensitive, so "If" is an identifier.
                    if (!keywords.TryGetValue(name, out token))
                    {
                        token = 1;
                        if (this.space != null)
                        {
                            this.space.Get(name);
                        }
                    }
                }
                else
                {
                    i++;
                    // "=" keeps 17 only when no operator character follows it: "==" gives 1061.
                    if (!punctuators.TryGetValue(c, out token) || (c == '=' && i < text.Length && Operators.IndexOf(text[i]) >= 0))
                    {
                        token = OtherToken + c;
                    }

                    // Operator characters that follow are taken into the same token, so "===" and
                    // "+=" each become one token numbered by their first character.
                    while (Operators.IndexOf(c) >= 0 && c != '.' && c != ',' && i < text.Length && Operators.IndexOf(text[i]) >= 0 && text[i] != '.' && text[i] != ',')
                    {
                        i++;
                    }
                }

                if (list != null)
                {
                    // The end column and offset point just past the token, and a multi-line block
                    // comment ends on its last line.
                    list.AppendToken(token, startLine, startColumn, line, i - lineStart + 1, i);
                }
            }
        }
    }
}
