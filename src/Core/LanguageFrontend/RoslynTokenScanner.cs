using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend
{
    /// <summary>
    /// What the token scanners of the languages that the compiler packages lex share: the tokens of a text, each
    /// with its scanner's token number (the number of its kind in the scanner's table, else 1000 and the compiler's
    /// kind), and its comments, with 1-based spans whose end is exclusive.
    /// </summary>
    public abstract class RoslynTokenScanner
    {
        private const int OtherToken = 1000;

        private readonly IdentifierSpace space;
        private SourceText text;
        private IEnumerator<SyntaxToken> tokens;
        private TokenList comments;

        protected RoslynTokenScanner(IdentifierSpace space)
        {
            this.space = space;
        }

        protected abstract IEnumerable<SyntaxToken> Lex(string text);

        /// <summary>
        /// The scanner's number for a token that is not "other"; 0 when it has none.
        /// </summary>
        protected abstract int Number(SyntaxToken token);

        protected abstract bool IsIdentifier(SyntaxToken token);

        protected abstract bool IsComment(SyntaxTrivia trivia);

        /// <summary>
        /// Starts reading the text; the comments go to the comment list as the tokens around them are read.
        /// </summary>
        protected void Start(TextReader reader, TokenList commentTokenList)
        {
            this.text = SourceText.From(reader.ReadToEnd());
            this.tokens = this.Lex(this.text.ToString()).GetEnumerator();
            this.comments = commentTokenList;
        }

        /// <summary>
        /// Reads the next token: its number (0 at the end of the text), its start and end line and column and
        /// the offset after it.
        /// </summary>
        protected void Next(ref int token, ref int startLine, ref int startColumn, ref int endLine, ref int endColumn, ref int endOffset)
        {
            token = 0;
            while (token == 0 && this.tokens.MoveNext())
            {
                SyntaxToken current = this.tokens.Current;
                this.AppendComments(current.LeadingTrivia);
                this.AppendComments(current.TrailingTrivia);
                if (current.Span.Length == 0)
                {
                    continue;
                }

                if (this.IsIdentifier(current) && this.space != null)
                {
                    this.space.Get(current.ValueText);
                }

                int number = this.Number(current);
                token = number != 0 ? number : OtherToken + current.RawKind;
                this.Position(current.Span, ref startLine, ref startColumn, ref endLine, ref endColumn);
                endOffset = current.Span.End;
                return;
            }

            this.Position(new TextSpan(this.text.Length, 0), ref startLine, ref startColumn, ref endLine, ref endColumn);
            endOffset = this.text.Length;
        }

        /// <summary>
        /// Reads all tokens into the token list.
        /// </summary>
        protected void ReadAll(TextReader reader, TokenList tokenList, TokenList commentTokenList)
        {
            this.Start(reader, commentTokenList);
            int token = -1, startLine = 0, startColumn = 0, endLine = 0, endColumn = 0, endOffset = 0;
            while (true)
            {
                this.Next(ref token, ref startLine, ref startColumn, ref endLine, ref endColumn, ref endOffset);
                if (token == 0)
                {
                    return;
                }

                tokenList.AppendToken(token, startLine, startColumn, endLine, endColumn, endOffset);
            }
        }

        private void AppendComments(SyntaxTriviaList trivia)
        {
            foreach (SyntaxTrivia item in trivia)
            {
                if (this.comments != null && this.IsComment(item))
                {
                    int startLine = 0, startColumn = 0, endLine = 0, endColumn = 0;
                    this.Position(item.Span, ref startLine, ref startColumn, ref endLine, ref endColumn);
                    this.comments.AppendToken(OtherToken + item.RawKind, startLine, startColumn, endLine, endColumn, item.Span.End);
                }
            }
        }

        private void Position(TextSpan span, ref int startLine, ref int startColumn, ref int endLine, ref int endColumn)
        {
            LinePositionSpan position = this.text.Lines.GetLinePositionSpan(span);
            startLine = position.Start.Line + 1;
            startColumn = position.Start.Character + 1;
            endLine = position.End.Line + 1;
            endColumn = position.End.Character + 1;
        }
    }
}
