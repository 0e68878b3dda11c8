using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Razor
{
    /// <summary>
    /// Scans a Razor file into its tree: the markup as text, and the code blocks `@{ … }`, `@functions { … }`,
    /// `@section Name { … }` and `@helper Name(…) { … }` as blocks of `@`, the opening text up to the brace, the
    /// body and the closing brace (see RazorSyntaxTag). The body of a section or helper is scanned as markup, so
    /// blocks in it nest. The body of
    /// a code block ends at the brace that balances its opening one, outside strings, characters and comments.
    /// Razor comments `@* … *@`, `@@` and an `@` inside a word (an e-mail address) are markup.
    /// </summary>
    internal class RazorTreeBuilder
    {
        private static readonly ILanguage language = new RazorLanguage();

        private readonly string text;
        private readonly List<int> lineStarts = new List<int> { 0 };
        private SyntaxTree tree;

        private RazorTreeBuilder(string text)
        {
            this.text = text;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    this.lineStarts.Add(i + 1);
                }
            }
        }

        public static SyntaxTree Parse(Model model, FileEntry file, string content)
        {
            var builder = new RazorTreeBuilder(content ?? string.Empty);
            builder.tree = new SyntaxTree(model, file, language, RazorSyntaxTag.DOCUMENT, builder.Span(0, builder.text.Length));
            builder.Markup(builder.tree.GetRootNode(), 0, builder.text.Length);
            return builder.tree;
        }

        private CodeSpan Span(int start, int end)
        {
            return new CodeSpan(this.At(start), this.At(end));
        }

        private Location At(int offset)
        {
            int line = this.lineStarts.BinarySearch(offset);
            if (line < 0)
            {
                line = ~line - 1;
            }

            return new Location(line + 1, offset - this.lineStarts[line] + 1);
        }

        private void Add(Node parent, int tag, int start, int end)
        {
            if (end > start)
            {
                this.tree.AddNode(parent, tag, this.Span(start, end));
            }
        }

        /// <summary>
        /// Adds the markup between start and end to the parent: text, and a block for each code block in it.
        /// </summary>
        private void Markup(Node parent, int start, int end)
        {
            int textStart = start;
            int i = start;
            while (i < end)
            {
                if (this.text[i] != '@')
                {
                    i++;
                    continue;
                }

                if (this.At(i, "@*"))
                {
                    i = this.SkipPast(i + 2, "*@", end);
                    continue;
                }

                if (this.At(i, "@@") || (i > 0 && char.IsLetterOrDigit(this.text[i - 1])))
                {
                    i += 2;
                    continue;
                }

                int bodyTag;
                int bodyStart = this.BlockBodyStart(i + 1, end, out bodyTag);
                int close = bodyStart < 0 ? -1 : this.FindCloseBrace(bodyStart, end, bodyTag != RazorSyntaxTag.TEXT);
                if (close < 0)
                {
                    i++;
                    continue;
                }

                this.Add(parent, RazorSyntaxTag.TEXT, textStart, i);
                Node block = this.tree.AddNode(parent, RazorSyntaxTag.BLOCK, this.Span(i, close + 1));
                this.Add(block, RazorSyntaxTag.TEXT, i, i + 1);
                this.Add(block, RazorSyntaxTag.TEXT, i + 1, bodyStart);
                if (bodyTag == RazorSyntaxTag.TEXT)
                {
                    this.Markup(block, bodyStart, close);
                }
                else
                {
                    this.Add(block, bodyTag, bodyStart, close);
                }

                this.Add(block, RazorSyntaxTag.TEXT, close, close + 1);
                i = textStart = close + 1;
            }

            this.Add(parent, RazorSyntaxTag.TEXT, textStart, end);
        }

        /// <summary>
        /// After an `@`: the offset just past the opening brace of a code block and the tag of its body; -1 when
        /// no code block opens here.
        /// </summary>
        private int BlockBodyStart(int i, int end, out int bodyTag)
        {
            bodyTag = RazorSyntaxTag.STATEMENT;
            if (i < end && this.text[i] == '{')
            {
                return i + 1;
            }

            int brace;
            if (this.Keyword(i, end, "functions", out brace))
            {
                bodyTag = RazorSyntaxTag.MEMBERDECLARATION;
                return this.Brace(brace, end);
            }

            if (this.Keyword(i, end, "section", out brace))
            {
                int name = brace;
                while (name < end && (char.IsLetterOrDigit(this.text[name]) || this.text[name] == '_'))
                {
                    name++;
                }

                bodyTag = RazorSyntaxTag.TEXT;
                return name > brace ? this.Brace(name, end) : -1;
            }

            if (this.Keyword(i, end, "helper", out brace))
            {
                int parameters = this.text.IndexOf(')', brace, end - brace);
                bodyTag = RazorSyntaxTag.TEXT;
                return parameters < 0 ? -1 : this.Brace(parameters + 1, end);
            }

            return -1;
        }

        /// <summary>
        /// True when the keyword stands at i, followed by whitespace; after is where the whitespace ends.
        /// </summary>
        private bool Keyword(int i, int end, string keyword, out int after)
        {
            after = i + keyword.Length;
            if (!this.At(i, keyword) || after >= end || !char.IsWhiteSpace(this.text[after]))
            {
                return false;
            }

            after = this.SkipWhiteSpace(after, end);
            return true;
        }

        private int Brace(int i, int end)
        {
            i = this.SkipWhiteSpace(i, end);
            return i < end && this.text[i] == '{' ? i + 1 : -1;
        }

        private int SkipWhiteSpace(int i, int end)
        {
            while (i < end && char.IsWhiteSpace(this.text[i]))
            {
                i++;
            }

            return i;
        }

        /// <summary>
        /// The offset of the brace that closes a body starting at i; -1 when there is none. In code, braces in
        /// strings, characters and comments do not count.
        /// </summary>
        private int FindCloseBrace(int i, int end, bool code)
        {
            int depth = 0;
            while (i < end)
            {
                char c = this.text[i];
                if (this.At(i, "@*"))
                {
                    i = this.SkipPast(i + 2, "*@", end);
                    continue;
                }

                if (code)
                {
                    if (this.At(i, "//"))
                    {
                        i = this.SkipPast(i, "\n", end);
                        continue;
                    }

                    if (this.At(i, "/*"))
                    {
                        i = this.SkipPast(i + 2, "*/", end);
                        continue;
                    }

                    if (this.At(i, "@\""))
                    {
                        i = this.SkipVerbatimString(i + 2, end);
                        continue;
                    }

                    if (c == '"' || (c == '\'' && this.IsCharacter(i, end)))
                    {
                        i = this.SkipQuoted(i + 1, end, c);
                        continue;
                    }
                }

                if (c == '{')
                {
                    depth++;
                }
                else if (c == '}')
                {
                    if (depth == 0)
                    {
                        return i;
                    }

                    depth--;
                }

                i++;
            }

            return -1;
        }

        /// <summary>
        /// True when a character literal starts at i; an apostrophe of markup text does not.
        /// </summary>
        private bool IsCharacter(int i, int end)
        {
            if (i + 2 >= end)
            {
                return false;
            }

            int close = this.text[i + 1] == '\\' ? i + 3 : i + 2;
            return close < end && this.text[close] == '\'' && this.text[i + 1] != '\n';
        }

        private int SkipQuoted(int i, int end, char quote)
        {
            while (i < end && this.text[i] != quote && this.text[i] != '\n')
            {
                i += this.text[i] == '\\' ? 2 : 1;
            }

            return i + 1;
        }

        private int SkipVerbatimString(int i, int end)
        {
            while (i < end)
            {
                if (this.text[i] == '"')
                {
                    if (!this.At(i, "\"\""))
                    {
                        return i + 1;
                    }

                    i++;
                }

                i++;
            }

            return end;
        }

        private int SkipPast(int i, string terminator, int end)
        {
            int found = this.text.IndexOf(terminator, i, end - i, System.StringComparison.Ordinal);
            return found < 0 ? end : found + terminator.Length;
        }

        private bool At(int i, string value)
        {
            return string.CompareOrdinal(this.text, i, value, 0, value.Length) == 0;
        }
    }
}
