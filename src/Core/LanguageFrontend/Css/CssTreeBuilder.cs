/*
 * Turns CSS or LESS text into one syntax tree in three passes started by Parse: line starts are
 * collected, the text is split into tokens, and rule methods then walk the tokens through the
 * shared index pos while adding nodes. Values are first built as CssValuePart trees by List,
 * Sequence, Expression and Term without touching the syntax tree, so a failed operator match can
 * move pos back; Emit then writes them out as nodes. Constructs are opened with an empty span and
 * receive their real span from Close once their tokens are read. Items makes a leaf of any token
 * that no rule consumed, so parsing always advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Css
{
    /// <summary>
    /// Reads a CSS or LESS file into its code tree. Every token is a leaf; whitespace and comments are
    /// skipped. The constructs keep their parts in order:
    /// a rule set holds its selector (or the selector list), in LESS the mixin parameters and the guard,
    /// then "{", its declarations, variables, mixin calls and nested rules, and "}";
    /// a media rule holds "@media", the media list (synthetic when empty) and "{" at index 2;
    /// a page rule holds "@page", its selector (synthetic when absent) and "{" at index 2;
    /// a declaration holds its property, ":", the value (an assignment) and ";";
    /// a value is a comma expression of sequences of infix expressions of terms (functions,
    /// parenthesized operations and tokens), each level present only when it holds more than one part;
    /// the value of a declaration or of a mixin's parameter or argument is an assignment that holds the
    /// values separated by spaces itself, and each value of its comma expression is an assignment too.
    /// </summary>
    internal class CssTreeBuilder
    {
        // What, besides the ends of declarations and blocks, ends a value.
        private const int StopComma = 1;
        /// <summary>
        /// The stops are bit flags combined with |; the mixin parameters pass StopComma | StopParen
        /// | StopSemicolon, which is 7.
        /// </summary>
        private const int StopParen = 2;
        private const int StopSemicolon = 4;

        private readonly string text;
        private readonly bool less;
        /// <summary>
        /// Offset of the first character of each line, ascending and starting with 0; LocationOf
        /// searches it to turn offsets into positions.
        /// </summary>
        private readonly List<int> lineStarts = new List<int>();
        private readonly List<CssToken> tokens = new List<CssToken>();
        private SyntaxTree tree;
        /// <summary>
        /// Index of the next token to read, shared by all rule methods; each Leaf moves it forward
        /// by one.
        /// </summary>
        private int pos;

        private CssTreeBuilder(string text, bool less)
        {
            this.text = text;
            this.less = less;
        }

        /// <summary>
        /// The code tree of the content; less selects the LESS syntax (variables, mixins, guards,
        /// operations, nested rules and line comments).
        /// </summary>
        public static List<SyntaxTree> Parse(Model model, FileEntry file, ILanguage language, string content, bool less)
        {
            // Null content is read as empty text, which gives a tree with only the style sheet
            // root.
            var builder = new CssTreeBuilder(content ?? string.Empty, less);
            // Lines must be found before any span is made, since Span converts offsets through
            // lineStarts.
            builder.FindLines();
            builder.Tokenize();
            builder.tree = new SyntaxTree(model, file, language, CssTags.StyleSheet, builder.Span(0, builder.text.Length));
            // inBlock false makes a stray "}" at top level a leaf instead of ending the sheet.
            builder.Items(builder.tree.GetRootNode(), false);

            return new List<SyntaxTree> { builder.tree };
        }

        #region Positions

        private void FindLines()
        {
            this.lineStarts.Add(0);
            for (int i = 0; i < this.text.Length; i++)
            {
                char c = this.text[i];
                // A "\r\n" pair counts as one break at its "\n", and a lone "\r" as a break of its
                // own: "a\r\nb" gives line starts 0 and 3.
                if (c == '\n' || (c == '\r' && (i + 1 == this.text.Length || this.text[i + 1] != '\n')))
                {
                    this.lineStarts.Add(i + 1);
                }
            }
        }

        private Location LocationOf(int offset)
        {
            // For an offset that is not a line start, ~line is the index of the first larger
            // start, so one less is the line holding it: starts 0 and 3 with offset 4 give line
            // index 1 and Location(2, 2).
            int line = this.lineStarts.BinarySearch(offset);
            if (line < 0)
            {
                line = ~line - 1;
            }

            return new Location(line + 1, offset - this.lineStarts[line] + 1);
        }

        private CodeSpan Span(int start, int end)
        {
            return new CodeSpan(this.LocationOf(start), this.LocationOf(end));
        }

        #endregion

        #region Tokens

        private char At(int i)
        {
            // Returns '\0' past the end, so look-ahead needs no bounds checks.
            return i < this.text.Length ? this.text[i] : '\0';
        }

        private static bool IsNameStart(char c)
        {
            // Characters above 127 count as name characters, and a backslash starts an escape.
            return char.IsLetter(c) || c == '_' || c == '\\' || c > 127;
        }

        private static bool IsNameChar(char c)
        {
            return IsNameStart(c) || char.IsDigit(c) || c == '-';
        }

        private int NameEnd(int i)
        {
            while (i < this.text.Length && IsNameChar(this.text[i]))
            {
                // A backslash also takes the next character; the step can go one past the end,
                // which the Math.Min below clamps.
                i += this.text[i] == '\\' ? 2 : 1;
            }

            return Math.Min(i, this.text.Length);
        }

        private bool IsOperand(int tag)
        {
            switch (tag)
            {
                case CssTags.Number:
                case CssTags.Identifier:
                case CssTags.AtKeyword:
                case CssTags.Hash:
                case CssTags.String:
                case CssTags.Url:
                // A closing parenthesis counts as an operand, so in "(1)-2" the minus is an
                // operator.
                case CssTags.RightParen:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A sign belongs to the number after it unless it follows an operand without whitespace
        /// ("2px-1px" is an operation, "0 -1px" two values).
        /// </summary>
        private bool IsSignedNumber(int i, bool spaceBefore)
        {
            char next = this.At(i + 1);
            // Only a sign followed by a digit, or by "." and a digit, can begin a number.
            if (!char.IsDigit(next) && !(next == '.' && char.IsDigit(this.At(i + 2))))
            {
                return false;
            }

            // "0 -1px" has whitespace before the sign, giving the number -1px; in "2px-1px" the
            // sign follows the operand 2px, giving a Minus token.
            return spaceBefore || this.tokens.Count == 0 || !this.IsOperand(this.tokens[this.tokens.Count - 1].Tag);
        }

        private void Tokenize()
        {
            int n = this.text.Length;
            int i = 0;
            // Starts true so the first token is marked as preceded by space.
            bool space = true;
            while (i < n)
            {
                char c = this.text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    space = true;
                    continue;
                }

                if (c == '/' && this.At(i + 1) == '*')
                {
                    int close = this.text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    // An unclosed comment runs to the end of the text.
                    i = close < 0 ? n : close + 2;
                    space = true;
                    continue;
                }

                // Line comments exist only in LESS; in CSS "//" is read as two Divide tokens.
                if (this.less && c == '/' && this.At(i + 1) == '/')
                {
                    // Stops on the line break without taking it; the whitespace branch takes it
                    // next round.
                    while (i < n && this.text[i] != '\n' && this.text[i] != '\r')
                    {
                        i++;
                    }

                    space = true;
                    continue;
                }

                int start = i;
                // ReadToken moves i past the token by at least one character, so this loop always
                // ends.
                int tag = this.ReadToken(ref i, space);
                this.tokens.Add(new CssToken { Tag = tag, Start = start, End = i, SpaceBefore = space });
                space = false;
            }
        }

        private int ReadToken(ref int i, bool space)
        {
            char c = this.text[i];
            char next = this.At(i + 1);

            if (c == '"' || c == '\'')
            {
                i++;
                // The string ends at the matching quote or at a line break, and i + 1 takes the
                // character that stopped it, clamped to the text length.
                while (i < this.text.Length && this.text[i] != c && this.text[i] != '\n')
                {
                    i += this.text[i] == '\\' ? 2 : 1;
                }

                i = Math.Min(i + 1, this.text.Length);
                return CssTags.String;
            }

            // Matched without regard to case; the whole call up to the first ")" is one Url token,
            // so quotes and spaces inside it are not split.
            if (string.Compare(this.text, i, "url(", 0, 4, StringComparison.OrdinalIgnoreCase) == 0)
            {
                int close = this.text.IndexOf(')', i);
                i = close < 0 ? this.text.Length : close + 1;
                return CssTags.Url;
            }

            if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)) || ((c == '-' || c == '+') && this.IsSignedNumber(i, space)))
            {
                i++;
                // "12.5px" reads "12.5" here, then the unit "px" through NameEnd; "50%" takes the
                // percent sign instead.
                while (char.IsDigit(this.At(i)) || (this.At(i) == '.' && char.IsDigit(this.At(i + 1))))
                {
                    i++;
                }

                i = this.At(i) == '%' ? i + 1 : this.NameEnd(i);
                return CssTags.Number;
            }

            if (c == '@')
            {
                // "@@" starts a LESS variable variable, and "@{" is taken through the next "}", so
                // "@{prefix}-item" is one token.
                i += next == '@' ? 2 : 1;
                if (this.At(i) == '{')
                {
                    int close = this.text.IndexOf('}', i);
                    i = close < 0 ? this.text.Length : close + 1;
                }

                i = this.NameEnd(i);
                return CssTags.AtKeyword;
            }

            // "#fff" is a Hash and ".btn" a ClassName; "#" or "." before a non-name character
            // falls through to the single-character tokens.
            if ((c == '#' || c == '.') && IsNameChar(next))
            {
                i = this.NameEnd(i + 1);
                return c == '#' ? CssTags.Hash : CssTags.ClassName;
            }

            // A leading "-" is allowed before a letter or a second "-", as in "-webkit-box" or
            // "--x".
            if (IsNameStart(c) || (c == '-' && (IsNameStart(next) || next == '-')))
            {
                i = this.NameEnd(i + 1);
                return CssTags.Identifier;
            }

            // i is moved past the first character before the switch, so two-character operators
            // only add one more.
            i++;
            switch (c)
            {
                case '{': return CssTags.OpenBrace;
                case '}': return CssTags.CloseBrace;
                case '(': return CssTags.LeftParen;
                case ')': return CssTags.RightParen;
                case ':': return CssTags.Colon;
                case ';': return CssTags.Semicolon;
                case ',': return CssTags.Comma;
                case '+': return CssTags.Plus;
                case '-': return CssTags.Minus;
                case '*': return CssTags.Multiply;
                case '/': return CssTags.Divide;
                case '%': return CssTags.Modulus;
                case '<':
                case '>':
                    if (next == '=')
                    {
                        i++;
                        return c == '<' ? CssTags.LessThanEqual : CssTags.GreaterThanEqual;
                    }

                    return c == '<' ? CssTags.LessThan : CssTags.GreaterThan;
                case '=':
                    // "=<" and "=>" are read as <= and >=, and "==" as a single Equal.
                    if (next == '<' || next == '>')
                    {
                        i++;
                        return next == '<' ? CssTags.LessThanEqual : CssTags.GreaterThanEqual;
                    }

                    if (next == '=')
                    {
                        i++;
                    }

                    return CssTags.Equal;
                case '!':
                    if (next == '=')
                    {
                        i++;
                        return CssTags.NotEqual;
                    }

                    // Spaces and tabs may stand between "!" and "important", and the whole run
                    // becomes one Important token; any other "!" is Other.
                    int word = i;
                    while (word < this.text.Length && (this.text[word] == ' ' || this.text[word] == '\t'))
                    {
                        word++;
                    }

                    if (string.Compare(this.text, word, "important", 0, 9, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        i = word + 9;
                        return CssTags.Important;
                    }

                    return CssTags.Other;
            }

            return CssTags.Other;
        }

        private int TagAt(int index)
        {
            // -1 marks the end of the tokens, which IsStop treats as a stop.
            return index < this.tokens.Count ? this.tokens[index].Tag : -1;
        }

        private string TextAt(int index)
        {
            if (index >= this.tokens.Count)
            {
                return string.Empty;
            }

            var token = this.tokens[index];
            return this.text.Substring(token.Start, token.End - token.Start);
        }

        private bool IsWord(int index, string word)
        {
            // Only identifiers match, without regard to case.
            return this.TagAt(index) == CssTags.Identifier && string.Equals(this.TextAt(index), word, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The index of the first "{", ";" or "}" outside parentheses from the index on, or the token count.
        /// </summary>
        private int ScanEnd(int index)
        {
            // A "{", ";" or "}" inside parentheses does not end the statement, and an unmatched
            // ")" is ignored; for "a:hover { }" the result is the index of "{".
            int depth = 0;
            for (; index < this.tokens.Count; index++)
            {
                int tag = this.tokens[index].Tag;
                if (tag == CssTags.LeftParen)
                {
                    depth++;
                }
                else if (tag == CssTags.RightParen && depth > 0)
                {
                    depth--;
                }
                else if (depth == 0 && (tag == CssTags.OpenBrace || tag == CssTags.Semicolon || tag == CssTags.CloseBrace))
                {
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// The index of the first token with the tag outside parentheses between the indexes, or -1.
        /// </summary>
        private int Find(int from, int end, int tag, string word = null)
        {
            int depth = 0;
            for (int index = from; index < end; index++)
            {
                int current = this.tokens[index].Tag;
                // The match test comes before the depth update, so a search for "(" finds the
                // first one at depth 0; tokens inside parentheses never match.
                if (depth == 0 && current == tag && (word == null || this.IsWord(index, word)))
                {
                    return index;
                }

                if (current == CssTags.LeftParen)
                {
                    depth++;
                }
                else if (current == CssTags.RightParen && depth > 0)
                {
                    depth--;
                }
            }

            return -1;
        }

        #endregion

        #region Tree

        private Node Leaf(Node parent, int tag)
        {
            // Takes the token at pos, so callers must make sure one is left; the tag can differ
            // from the token's own.
            var token = this.tokens[this.pos++];
            return this.tree.AddNode(parent, tag, this.Span(token.Start, token.End));
        }

        private Node Leaf(Node parent)
        {
            return this.Leaf(parent, this.tokens[this.pos].Tag);
        }

        private void Leaves(Node parent, int end)
        {
            while (this.pos < end)
            {
                this.Leaf(parent);
            }
        }

        private Node Open(Node parent, int tag)
        {
            // The zero span is a placeholder that Close replaces.
            return this.tree.AddNode(parent, tag, new CodeSpan(0, 0, 0, 0));
        }

        /// <summary>
        /// Gives the construct the span of the tokens read since the first.
        /// </summary>
        private void Close(Node node, int first)
        {
            // A construct that read no tokens keeps its zero span.
            if (this.pos > first)
            {
                this.tree.SetCodeSpan(node, this.Span(this.tokens[first].Start, this.tokens[this.pos - 1].End));
            }
        }

        private void Emit(Node parent, CssValuePart part)
        {
            // A part with no children is a single token at First.
            if (part.Children == null)
            {
                var token = this.tokens[part.First];
                this.tree.AddNode(parent, part.Tag, this.Span(token.Start, token.End));
                return;
            }

            // The node spans from the start of the first token to the end of the last.
            var node = this.tree.AddNode(parent, part.Tag, this.Span(this.tokens[part.First].Start, this.tokens[part.Last].End));
            foreach (var child in part.Children)
            {
                this.Emit(node, child);
            }
        }

        #endregion

        #region Rules

        /// <summary>
        /// The statements of the style sheet or of a block, up to the "}" that closes the block.
        /// </summary>
        private void Items(Node parent, bool inBlock)
        {
            while (this.pos < this.tokens.Count)
            {
                if (this.TagAt(this.pos) == CssTags.CloseBrace)
                {
                    if (inBlock)
                    {
                        return;
                    }

                    this.Leaf(parent);
                    continue;
                }

                int before = this.pos;
                this.Item(parent);
                // When Item consumed nothing, the token becomes a leaf so the loop always
                // advances.
                if (this.pos == before)
                {
                    this.Leaf(parent);
                }
            }
        }

        private void Item(Node parent)
        {
            int tag = this.TagAt(this.pos);
            if (tag == CssTags.Semicolon)
            {
                this.Leaf(parent);
                return;
            }

            // end is the first "{", ";" or "}" at depth 0; the statement has a block when that
            // token is "{".
            int end = this.ScanEnd(this.pos);
            bool block = this.TagAt(end) == CssTags.OpenBrace;
            if (tag == CssTags.AtKeyword)
            {
                string name = this.TextAt(this.pos).ToLowerInvariant();
                // A LESS variable is tested before any at-rule with a block, so "@name:" is always
                // read as a variable declaration.
                if (this.less && this.TagAt(this.pos + 1) == CssTags.Colon)
                {
                    this.Declaration(parent, CssTags.VariableDeclaration, end);
                }
                else if (block && name == "@media")
                {
                    this.BlockRule(parent, CssTags.MediaRule, CssTags.MediaList, end);
                }
                else if (block && name == "@page")
                {
                    this.BlockRule(parent, CssTags.PageRule, CssTags.Selector, end);
                }
                else if (block && name == "@font-face")
                {
                    this.BlockRule(parent, CssTags.FontFaceRule, 0, end);
                }
                else if (block && name.EndsWith("keyframes", StringComparison.Ordinal))
                {
                    this.BlockRule(parent, CssTags.KeyFramesRule, 0, end);
                }
                else
                {
                    this.Statement(parent, CssTags.AtRule, end);
                }

                return;
            }

            // The block test comes first, so "a:hover {" is a rule set even though it holds a
            // colon; without a block, a colon at depth 0 makes "color: red;" a declaration.
            if (block)
            {
                this.RuleSet(parent, end);
            }
            else if (this.Find(this.pos, end, CssTags.Colon) >= 0)
            {
                this.Declaration(parent, CssTags.Declaration, end);
            }
            else if (this.less && (tag == CssTags.ClassName || tag == CssTags.Hash))
            {
                // In LESS, a class or id statement without a colon or block, such as ".bordered;",
                // is a mixin call.
                this.MixinCall(parent, end);
            }
            else
            {
                this.Statement(parent, CssTags.AtRule, end);
            }
        }

        /// <summary>
        /// "{", the statements of the block and "}".
        /// </summary>
        private void Block(Node node)
        {
            // Without "{" nothing is added, so a rule cut off by the end of the text keeps only
            // what was read.
            if (this.TagAt(this.pos) != CssTags.OpenBrace)
            {
                return;
            }

            this.Leaf(node);
            // Items stops before the closing "}" without consuming it, and Block takes it here; at
            // the end of the text no "}" is added.
            this.Items(node, true);
            if (this.TagAt(this.pos) == CssTags.CloseBrace)
            {
                this.Leaf(node);
            }
        }

        /// <summary>
        /// An at-rule with a block: the keyword, the prelude up to the brace in one node (of preludeTag,
        /// synthetic when empty; for preludeTag 0 a selector, left out when empty), and the block.
        /// </summary>
        private void BlockRule(Node parent, int tag, int preludeTag, int brace)
        {
            int first = this.pos;
            var node = this.Open(parent, tag);
            // The at-keyword is child 0; the prelude, whether real or synthetic, is child 1, so
            // "{" sits at index 2 for media and page rules.
            this.Leaf(node);
            if (this.pos < brace)
            {
                int preludeFirst = this.pos;
                var prelude = this.Open(node, preludeTag == 0 ? CssTags.Selector : preludeTag);
                this.Leaves(prelude, brace);
                this.Close(prelude, preludeFirst);
            }
            else if (preludeTag != 0)
            {
                // "@media {" gets an empty synthetic media list; for preludeTag 0 nothing is
                // added, so "@font-face {" has "{" at index 1.
                this.tree.AddSyntheticNode(node, preludeTag);
            }

            this.Block(node);
            this.Close(node, first);
        }

        /// <summary>
        /// A statement the formatter does not lay out: its tokens, then its block or ";".
        /// </summary>
        private void Statement(Node parent, int tag, int end)
        {
            int first = this.pos;
            var node = this.Open(parent, tag);
            this.Leaves(node, end);
            // When end is a "}", neither a ";" nor a block follows, and that "}" is left for the
            // enclosing block.
            if (this.TagAt(this.pos) == CssTags.Semicolon)
            {
                this.Leaf(node);
            }
            else
            {
                this.Block(node);
            }

            this.Close(node, first);
        }

        private void RuleSet(Node parent, int brace)
        {
            int first = this.pos;
            var node = this.Open(parent, CssTags.RuleSet);
            // A LESS mixin definition needs "(" right after the class or id name; ".m (" with a
            // space is read as ordinary selectors.
            bool mixin = this.less
                && (this.TagAt(this.pos) == CssTags.ClassName || this.TagAt(this.pos) == CssTags.Hash)
                && this.TagAt(this.pos + 1) == CssTags.LeftParen
                && !this.tokens[this.pos + 1].SpaceBefore;

            // Only a "when" at depth 0 before the brace counts as the guard.
            int guard = this.less ? this.Find(this.pos, brace, CssTags.Identifier, "when") : -1;
            if (mixin)
            {
                // The selector is just the name token, and the parameters start at the "(" after
                // it.
                this.Selector(node, this.pos + 1);
                this.MixinParameters(node);
            }
            else
            {
                this.Selectors(node, guard < 0 ? brace : guard);
            }

            // Tokens between the selectors or parameters and "when" become leaves of the rule set
            // before the guard is read.
            if (guard >= this.pos)
            {
                this.Leaves(node, guard);
                this.Guard(node, brace);
            }

            // Takes any tokens left before the brace, such as those after a mixin's ")" when there
            // is no guard.
            this.Leaves(node, brace);
            this.Block(node);
            this.Close(node, first);
        }

        /// <summary>
        /// The selector, or the list of the selectors and the commas between them.
        /// </summary>
        private void Selectors(Node parent, int end)
        {
            // Commas inside parentheses, as in ":is(a, b)", do not count; without a comma at depth
            // 0 no list node is made.
            if (this.Find(this.pos, end, CssTags.Comma) < 0)
            {
                this.Selector(parent, end);
                return;
            }

            int first = this.pos;
            var list = this.Open(parent, CssTags.SelectorList);
            while (this.pos < end)
            {
                int comma = this.Find(this.pos, end, CssTags.Comma);
                // "a, b" gives a list of selector a, the comma as a leaf and selector b; an empty
                // piece between commas adds no selector.
                this.Selector(list, comma < 0 ? end : comma);
                if (comma >= 0)
                {
                    this.Leaf(list);
                }
            }

            this.Close(list, first);
        }

        private void Selector(Node parent, int end)
        {
            // An empty selector adds no node.
            if (this.pos >= end)
            {
                return;
            }

            int first = this.pos;
            var node = this.Open(parent, CssTags.Selector);
            this.Leaves(node, end);
            this.Close(node, first);
        }

        /// <summary>
        /// A declaration or a LESS variable: its name, ":", the value as an assignment and ";".
        /// </summary>
        private void Declaration(Node parent, int tag, int end)
        {
            int first = this.pos;
            var node = this.Open(parent, tag);
            // The name may take several tokens, as "*zoom" gives "*" and "zoom"; callers ensure a
            // colon lies before end, and the Leaf after this takes it.
            this.Leaves(node, this.Find(this.pos, end, CssTags.Colon));
            this.Leaf(node);

            int valueFirst = this.pos;
            var value = this.Open(node, CssTags.Assignment);
            // With no stops the value ends at ";", "{", "}" or the end of the tokens; top-level
            // commas stay inside the comma expression.
            var part = this.List(0);
            if (part != null)
            {
                // The children of the built assignment go straight under the Assignment node
                // opened here, so only one assignment level appears.
                foreach (var expression in Assignment(part).Children)
                {
                    this.Emit(value, expression);
                }
            }

            // Tokens from where the value parser stopped up to end become leaves of the
            // assignment.
            this.Leaves(value, end);
            this.Close(value, valueFirst);

            // The ";" is optional, since the last declaration before "}" may leave it out.
            if (this.TagAt(this.pos) == CssTags.Semicolon)
            {
                this.Leaf(node);
            }

            this.Close(node, first);
        }

        private void MixinCall(Node parent, int end)
        {
            int first = this.pos;
            var node = this.Open(parent, CssTags.MixinCall);
            // "#ns > .m(1);" gives leaves "#ns", ">", ".m", then the parameters; without "(", as
            // in ".m;", the call holds only leaves.
            int paren = this.Find(this.pos, end, CssTags.LeftParen);
            if (paren >= 0)
            {
                this.Leaves(node, paren);
                this.MixinParameters(node);
            }

            this.Leaves(node, end);
            if (this.TagAt(this.pos) == CssTags.Semicolon)
            {
                this.Leaf(node);
            }

            this.Close(node, first);
        }

        /// <summary>
        /// "(", the parameters or arguments separated by "," or ";" (a named one with its default value as a
        /// parameter expression), ")".
        /// </summary>
        private void MixinParameters(Node parent)
        {
            int first = this.pos;
            var node = this.Open(parent, CssTags.MixinParameters);
            // Callers leave pos on "(", which becomes the first leaf.
            this.Leaf(node);
            while (this.pos < this.tokens.Count)
            {
                int tag = this.TagAt(this.pos);
                // An unclosed list ends at a brace, leaving it to the enclosing rule.
                if (tag == CssTags.RightParen || tag == CssTags.OpenBrace || tag == CssTags.CloseBrace)
                {
                    break;
                }

                int before = this.pos;
                // "@a: 10px" becomes a parameter expression of the name, ":" and the value.
                if (tag == CssTags.AtKeyword && this.TagAt(this.pos + 1) == CssTags.Colon)
                {
                    int parameterFirst = this.pos;
                    var parameter = this.Open(node, CssTags.MixinParameterExpression);
                    this.Leaf(parameter);
                    this.Leaf(parameter);
                    // The value ends at the next ",", ";" or ")", since LESS separates mixin
                    // arguments with either "," or ";".
                    this.EmitAssignment(parameter, this.Sequence(StopComma | StopParen | StopSemicolon));
                    this.Close(parameter, parameterFirst);
                }
                else
                {
                    this.EmitAssignment(node, this.Sequence(StopComma | StopParen | StopSemicolon));
                }

                tag = this.TagAt(this.pos);
                // The separator becomes a leaf; the pos == before test makes each round read at
                // least one token.
                if (tag == CssTags.Comma || tag == CssTags.Semicolon || this.pos == before)
                {
                    this.Leaf(node);
                }
            }

            if (this.TagAt(this.pos) == CssTags.RightParen)
            {
                this.Leaf(node);
            }

            this.Close(node, first);
        }

        /// <summary>
        /// "when" and the conditions up to the brace: comma separated, each joined by "and" (then in a node of
        /// its own) of parenthesized comparisons, optionally after "not".
        /// </summary>
        private void Guard(Node parent, int brace)
        {
            int first = this.pos;
            var node = this.Open(parent, CssTags.MixinGuard);
            // "when (@a > 0), (@b) and not (@c)" gives the keyword, then a condition holding "(",
            // the value and ")", a ",", and an "and" node holding the second comparison, "and" and
            // a "not" node.
            this.Leaf(node);

            int conditionFirst = this.pos;
            var condition = this.Open(node, CssTags.GuardCondition);
            while (this.pos < brace)
            {
                int comma = this.Find(this.pos, brace, CssTags.Comma);
                int end = comma < 0 ? brace : comma;
                // Only an "and" at depth 0 before the next comma makes an and node; the
                // comparisons otherwise go straight under the condition.
                if (this.Find(this.pos, end, CssTags.Identifier, "and") >= 0)
                {
                    int andFirst = this.pos;
                    var and = this.Open(condition, CssTags.GuardConditionAnd);
                    this.Conditions(and, end);
                    this.Close(and, andFirst);
                }
                else
                {
                    this.Conditions(condition, end);
                }

                // The comma lies at end, where Conditions stopped, so it becomes a leaf of the
                // condition.
                if (comma >= 0)
                {
                    this.Leaf(condition);
                }
            }

            this.Close(condition, conditionFirst);
            this.Close(node, first);
        }

        private void Conditions(Node parent, int end)
        {
            while (this.pos < end)
            {
                if (this.IsWord(this.pos, "not"))
                {
                    int first = this.pos;
                    var not = this.Open(parent, CssTags.GuardConditionNot);
                    this.Leaf(not);
                    // A "not" without "(" keeps only the keyword in its node.
                    if (this.TagAt(this.pos) == CssTags.LeftParen)
                    {
                        this.Comparison(not);
                    }

                    this.Close(not, first);
                }
                else if (this.TagAt(this.pos) == CssTags.LeftParen)
                {
                    this.Comparison(parent);
                }
                else
                {
                    // Other words, such as "and", become plain leaves.
                    this.Leaf(parent);
                }
            }
        }

        private void Comparison(Node parent)
        {
            this.Leaf(parent);
            // Comparisons get no node of their own: "(", the value and ")" go straight under the
            // parent; "@a > 0" reads as one infix expression.
            this.EmitValue(parent, this.List(StopParen));
            if (this.TagAt(this.pos) == CssTags.RightParen)
            {
                this.Leaf(parent);
            }
        }

        #endregion

        #region Values

        private void EmitValue(Node parent, CssValuePart part)
        {
            if (part != null)
            {
                this.Emit(parent, part);
            }
        }

        private void EmitAssignment(Node parent, CssValuePart part)
        {
            if (part != null)
            {
                this.Emit(parent, Assignment(part));
            }
        }

        /// <summary>
        /// The value as an assignment, as the operator spacing reads it: its parts are the values separated by spaces,
        /// or the list separated by commas with each of its values an assignment, so each operation is right under one.
        /// </summary>
        private static CssValuePart Assignment(CssValuePart part)
        {
            // The children of a comma expression, other than its commas, are each turned into
            // assignments.
            if (part.Tag == CssTags.CommaExpression)
            {
                // A new part is built, so the children list of the input part is left as it was.
                part = new CssValuePart { Tag = part.Tag, First = part.First, Last = part.Last, Children = part.Children.Select(c => c.Tag == CssTags.Comma ? c : Assignment(c)).ToList() };
            }

            // A sequence passes on its children, so "1px solid" gives an assignment holding 1px
            // and solid; any other part becomes the only child.
            var parts = part.Tag == CssTags.SequenceExpression ? part.Children : new List<CssValuePart> { part };
            return new CssValuePart { Tag = CssTags.Assignment, First = part.First, Last = part.Last, Children = parts };
        }

        private bool IsStop(int tag, int stops)
        {
            switch (tag)
            {
                // The end of the tokens and either brace always end a value.
                case -1:
                case CssTags.OpenBrace:
                case CssTags.CloseBrace:
                    return true;
                case CssTags.Semicolon:
                    // With stops 0, as in a declaration, ";" ends the value; inside parentheses,
                    // where only StopParen is passed, ";" is read as a token.
                    return (stops & StopSemicolon) != 0 || (stops & StopParen) == 0;
                case CssTags.Comma:
                    return (stops & StopComma) != 0;
                case CssTags.RightParen:
                    // Without StopParen, as in a declaration value, a ")" is read as a token.
                    return (stops & StopParen) != 0;
            }

            return false;
        }

        private static bool IsOperator(int tag)
        {
            switch (tag)
            {
                case CssTags.Plus:
                case CssTags.Minus:
                case CssTags.Multiply:
                case CssTags.Divide:
                case CssTags.Modulus:
                case CssTags.LessThan:
                case CssTags.GreaterThan:
                case CssTags.LessThanEqual:
                case CssTags.GreaterThanEqual:
                case CssTags.Equal:
                case CssTags.NotEqual:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sequences separated by commas; the value ends at a stop token (a list always does).
        /// </summary>
        private CssValuePart List(int stops)
        {
            var parts = new List<CssValuePart>();
            while (true)
            {
                // StopComma makes each sequence end at a comma.
                var sequence = this.Sequence(stops | StopComma);
                if (sequence != null)
                {
                    parts.Add(sequence);
                }

                // A caller that stops at commas gets only the first sequence, and the comma is
                // left for it.
                if (this.TagAt(this.pos) != CssTags.Comma || (stops & StopComma) != 0)
                {
                    break;
                }

                parts.Add(CssValuePart.Token(this.pos++, CssTags.Comma));
            }

            // Null when nothing was read, as in "color: ;".
            return parts.Count == 0 ? null : CssValuePart.Construct(CssTags.CommaExpression, parts);
        }

        /// <summary>
        /// Expressions separated by spaces.
        /// </summary>
        private CssValuePart Sequence(int stops)
        {
            var parts = new List<CssValuePart>();
            CssValuePart expression;
            // Expression returns null only when Term meets a stop token, which ends the sequence.
            while ((expression = this.Expression(stops)) != null)
            {
                parts.Add(expression);
            }

            return parts.Count == 0 ? null : CssValuePart.Construct(CssTags.SequenceExpression, parts);
        }

        /// <summary>
        /// Terms joined by operators. A sign after whitespace and before a term starts the next value.
        /// </summary>
        private CssValuePart Expression(int stops)
        {
            var term = this.Term(stops);
            if (term == null)
            {
                return null;
            }

            var parts = new List<CssValuePart> { term };
            // An operator is only taken when a token follows it.
            while (IsOperator(this.TagAt(this.pos)) && this.pos + 1 < this.tokens.Count)
            {
                var op = this.tokens[this.pos];
                // In "@a -@b" the "-" has space before it but not after, so it starts the next
                // value instead of subtracting; "@a - @b" subtracts.
                if ((op.Tag == CssTags.Minus || op.Tag == CssTags.Plus) && op.SpaceBefore && !this.tokens[this.pos + 1].SpaceBefore)
                {
                    break;
                }

                int opIndex = this.pos++;
                var right = this.Term(stops);
                if (right == null)
                {
                    // With no term after the operator, as in "2 *" before ";", pos goes back so
                    // the operator is read next as a value of its own.
                    this.pos = opIndex;
                    break;
                }

                parts.Add(CssValuePart.Token(opIndex, op.Tag));
                parts.Add(right);
            }

            return CssValuePart.Construct(CssTags.InfixExpression, parts);
        }

        /// <summary>
        /// A function call, a parenthesized operation or a token.
        /// </summary>
        private CssValuePart Term(int stops)
        {
            int tag = this.TagAt(this.pos);
            if (this.IsStop(tag, stops))
            {
                return null;
            }

            // "rgb(" is a call, while "rgb (" is an identifier followed by a parenthesized
            // operation; url() never gets here, since the tokenizer takes it whole.
            bool call = tag == CssTags.Identifier && this.TagAt(this.pos + 1) == CssTags.LeftParen && !this.tokens[this.pos + 1].SpaceBefore;
            if (!call && tag != CssTags.LeftParen)
            {
                return CssValuePart.Token(this.pos++, tag);
            }

            var parts = new List<CssValuePart>();
            if (call)
            {
                parts.Add(CssValuePart.Token(this.pos++, tag));
            }

            // Call parentheses get their own tags so the tree tells them apart from grouping
            // parentheses.
            parts.Add(CssValuePart.Token(this.pos++, call ? CssTags.FunctionLeftParen : CssTags.LeftParen));
            // Inside parentheses, commas build a comma expression and ";" is read as a token; the
            // list ends at ")" or a brace.
            var inner = this.List(StopParen);
            if (inner != null)
            {
                parts.Add(inner);
            }

            // Without ")", the term ends with its last inner part and keeps the stop for its
            // caller.
            if (this.TagAt(this.pos) == CssTags.RightParen)
            {
                parts.Add(CssValuePart.Token(this.pos++, call ? CssTags.FunctionRightParen : CssTags.RightParen));
            }

            // First and Last come from the outer parts, so the span runs from the name or "("
            // through ")".
            return new CssValuePart
            {
                Tag = call ? CssTags.FunctionExpression : CssTags.Operation,
                First = parts[0].First,
                Last = parts[parts.Count - 1].Last,
                Children = parts,
            };
        }

        #endregion
    }
}
