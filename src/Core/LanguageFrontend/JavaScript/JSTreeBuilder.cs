/*
 * Parses JavaScript with Acornima, recording every token and comment through parser callbacks,
 * then walks the parser's nodes to build a code tree and a separate flat tree of comments. Parse
 * makes one builder per file. ParseProgram fills the token and comment lists, then Fill and Build
 * recurse over the parser nodes. Between the parts of each construct, Tokens adds the tokens that
 * lie in the gaps, so children always follow text order. Tokens are located by binary search over
 * the list ordered by start offset. Offsets become 1-based line and column through a lazily built
 * table of line starts, and tokenTags lets a construct override the tag AddToken would choose.
 */
using System.Collections.Generic;
using System.Linq;
using Acornima;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Acornima.Ast;
using EsNode = Acornima.Ast.Node;
using Node = Telerik.JustCode.CommonLanguageModel.Core.Node;
using SyntaxTree = Telerik.JustCode.CommonLanguageModel.Core.SyntaxTree;
using NodeType = Acornima.Ast.NodeType;

namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// Builds the trees of a JavaScript file from the syntax tree of the Acornima parser package: the code
    /// tree, whose constructs hold their tokens as children between their parts (an absent part that the
    /// formatter reads by its position is a synthetic node placed, empty, where it would be), and the tree
    /// of the comments. A file that does not parse has no trees, so it is left as it is.
    /// </summary>
    internal class JSTreeBuilder
    {
        /// <summary>
        /// Language objects shared by every tree this class builds.
        /// </summary>
        private static readonly ILanguage codeLanguage = new JavaScriptLanguage();
        private static readonly ILanguage commentsLanguage = new JavaScriptCommentsLanguage();

        /// <summary>
        /// Punctuators missing from this table get CompoundAssign or OtherToken in AddToken.
        /// </summary>
        private static readonly Dictionary<string, int> punctuators = new Dictionary<string, int>
        {
            { ".", JSTags.Dot }, { ";", JSTags.Semicolon }, { ",", JSTags.Comma }, { "(", JSTags.OpenParenthesis },
            { ")", JSTags.CloseParenthesis }, { "{", JSTags.OpenBrace }, { "}", JSTags.CloseBrace }, { "...", JSTags.Ellipsis },
            { "=", JSTags.Assign }, { "==", JSTags.Equal }, { "*", JSTags.Asterisk }, { "===", JSTags.StrictEqual },
            { "+", JSTags.Plus }, { "!", JSTags.Exclamation }, { "~", JSTags.Tilde }, { "++", JSTags.PlusPlus },
            { "--", JSTags.MinusMinus }, { "?", JSTags.Question }, { "-", JSTags.Minus }, { "!==", JSTags.StrictNotEqual },
            { "=>", JSTags.Arrow }, { "/", JSTags.Slash }, { ":", JSTags.Colon }, { "%", JSTags.Percent },
            { "[", JSTags.OpenBracket }, { "]", JSTags.CloseBracket }, { "!=", JSTags.NotEqual }, { "&", JSTags.Ampersand },
            { "*=", JSTags.MultiplyAssign }, { "|", JSTags.Bar }, { "&&", JSTags.AmpersandAmpersand }, { "^", JSTags.Caret },
            { "||", JSTags.BarBar }, { ">>>", JSTags.UnsignedRightShift }, { "<", JSTags.LessThan }, { "<=", JSTags.LessThanEqual },
            { "<<", JSTags.LeftShift }, { "??", JSTags.QuestionQuestion }, { ">", JSTags.GreaterThan }, { ">=", JSTags.GreaterThanEqual },
            { ">>", JSTags.RightShift },
        };

        /// <summary>
        /// Keywords missing from this table get OtherKeyword.
        /// </summary>
        private static readonly Dictionary<string, int> keywords = new Dictionary<string, int>
        {
            { "if", JSTags.IfKeyword }, { "else", JSTags.ElseKeyword }, { "do", JSTags.DoKeyword }, { "while", JSTags.WhileKeyword },
            { "for", JSTags.ForKeyword }, { "in", JSTags.InKeyword }, { "switch", JSTags.SwitchKeyword }, { "case", JSTags.CaseKeyword },
            { "default", JSTags.DefaultKeyword }, { "break", JSTags.BreakKeyword }, { "var", JSTags.VarKeyword }, { "let", JSTags.VarKeyword },
            { "const", JSTags.VarKeyword }, { "function", JSTags.FunctionKeyword }, { "try", JSTags.TryKeyword },
            { "catch", JSTags.CatchKeyword }, { "finally", JSTags.FinallyKeyword }, { "with", JSTags.WithKeyword },
        };

        private readonly Model model;
        private readonly string content;
        /// <summary>
        /// Filled in text order by the parser callback. FirstTokenAt's binary search relies on this
        /// order by start offset.
        /// </summary>
        private readonly List<Token> tokens = new List<Token>();
        private readonly List<Comment> comments = new List<Comment>();
        /// <summary>
        /// Tag overrides keyed by token start offset. Build writes an entry before the token is
        /// added, and AddToken checks it first.
        /// </summary>
        private readonly Dictionary<int, int> tokenTags = new Dictionary<int, int>();
        /// <summary>
        /// Set in Parse before the first Fill. Open, Synthetic and AddToken all write to this tree.
        /// </summary>
        private SyntaxTree tree;
        /// <summary>
        /// Built on first use by LineStarts.
        /// </summary>
        private List<int> lineStartsList;

        private JSTreeBuilder(Model model, string content)
        {
            this.model = model;
            this.content = content;
        }

        /// <summary>
        /// The code and comments trees of the content.
        /// </summary>
        public static List<SyntaxTree> Parse(Model model, FileEntry file, string content)
        {
            // Null content is treated as empty text.
            var builder = new JSTreeBuilder(model, content ?? string.Empty);
            var program = builder.ParseProgram();
            if (program == null)
            {
                // A file that does not parse yields an empty list, not null.
                return new List<SyntaxTree>();
            }

            // Both roots span the whole content from offset 0, even when the program node starts
            // later, for example after leading comments.
            var whole = builder.Span(0, builder.content.Length);
            builder.tree = new SyntaxTree(model, file, codeLanguage, JSTags.CompilationUnit, whole);
            var code = builder.tree;
            // The root is filled with the program's statements and the tokens between them.
            builder.Fill(code.GetRootNode(), program.Start, program.End, program.ChildNodes);

            var commentsTree = new SyntaxTree(model, file, commentsLanguage, JSTags.CommentsRoot, whole);
            // Comments become direct children of the comments root, in the order the parser
            // reported them.
            foreach (var comment in builder.comments)
            {
                int tag = comment.Kind == CommentKind.Line ? JSTags.LineComment : JSTags.BlockComment;
                commentsTree.AddNode(commentsTree.GetRootNode(), tag, builder.Span(comment.Start, comment.End));
            }

            return new List<SyntaxTree> { code, commentsTree };
        }

        /// <summary>
        /// Parses the content as a script, else as a module, collecting its tokens and comments.
        /// </summary>
        private EsNode ParseProgram()
        {
            // The options' setters are init-only, which this language version cannot call.
            var options = new ParserOptions();
            // The callbacks fill the builder's lists as a side effect of parsing.
            SetOption(options, "OnToken", (OnTokenHandler)((in Token token) => this.tokens.Add(token)));
            SetOption(options, "OnComment", (OnCommentHandler)((in Comment comment) => this.comments.Add(comment)));
            // Keeps parentheses as ParenthesizedExpression nodes, which Tag maps to their own
            // construct.
            SetOption(options, "PreserveParens", true);
            // The content is tried as a script first, then as a module. A file that uses import,
            // for example, fails as a script and parses as a module.
            foreach (var module in new[] { false, true })
            {
                // Clearing the lists drops tokens and comments left by a failed first attempt.
                this.tokens.Clear();
                this.comments.Clear();
                try
                {
                    var parser = new Parser(options);
                    return module ? (EsNode)parser.ParseModule(this.content) : parser.ParseScript(this.content);
                }
                catch (ParseErrorException)
                {
                }
            }

            return null;
        }

        private static void SetOption(ParserOptions options, string name, object value)
        {
            // Sets the property by name through reflection.
            typeof(ParserOptions).GetProperty(name).SetValue(options, value);
        }

        #region Positions

        private CodeSpan Span(int start, int end)
        {
            var startLocation = this.Location(start);
            var endLocation = this.Location(end);
            return new CodeSpan(startLocation.Key, startLocation.Value, endLocation.Key, endLocation.Value);
        }

        /// <summary>
        /// The 1-based line and column of an offset.
        /// </summary>
        private KeyValuePair<int, int> Location(int offset)
        {
            int line = 1, lineStart = 0;
            int index = this.LineStarts.BinarySearch(offset);
            if (index < 0)
            {
                index = ~index - 1;
            }

            if (index >= 0)
            {
                line = index + 2;
                lineStart = this.LineStarts[index];
            }

            return new KeyValuePair<int, int>(line, offset - lineStart + 1);
        }

        /// <summary>
        /// The offsets where the lines after the first start.
        /// </summary>
        private List<int> LineStarts
        {
            get
            {
                if (this.lineStartsList == null)
                {
                    this.lineStartsList = new List<int>();
                    for (int i = 0; i < this.content.Length; i++)
                    {
                        char c = this.content[i];
                        // These are JavaScript's line terminators. A CR directly followed by LF is
                        // skipped, so "\r\n" is counted once, at the LF.
                        if (c == '\n' || (c == '\r' && (i + 1 >= this.content.Length || this.content[i + 1] != '\n')) || c == '\u2028' || c == '\u2029')
                        {
                            this.lineStartsList.Add(i + 1);
                        }
                    }
                }

                return this.lineStartsList;
            }
        }

        #endregion

        #region Building blocks

        /// <summary>
        /// Lower-bound binary search: returns the index of the first token whose start is at or
        /// after the offset, or the token count when there is none.
        /// </summary>
        private int FirstTokenAt(int offset)
        {
            int low = 0, high = this.tokens.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (this.tokens[middle].Start < offset)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            return low;
        }

        /// <summary>
        /// The first token with the text in the range, or -1.
        /// </summary>
        private int FindToken(string text, int start, int end)
        {
            // Scans only tokens that begin at or after start and end by end.
            for (int i = this.FirstTokenAt(start); i < this.tokens.Count && this.tokens[i].End <= end; i++)
            {
                if (this.TokenText(i) == text)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The last token with the text in the range, or -1.
        /// </summary>
        private int FindLastToken(string text, int start, int end)
        {
            int found = -1;
            // Scans the whole range, keeping the last match.
            for (int i = this.FirstTokenAt(start); i < this.tokens.Count && this.tokens[i].End <= end; i++)
            {
                if (this.TokenText(i) == text)
                {
                    found = i;
                }
            }

            return found;
        }

        private string TokenText(int index)
        {
            var token = this.tokens[index];
            return this.content.Substring(token.Start, token.End - token.Start);
        }

        /// <summary>
        /// Appends a child to the parent, so the order of Open calls decides the order of children.
        /// </summary>
        private Node Open(Node parent, int tag, int start, int end, NodeKinds kinds = NodeKinds.None)
        {
            return this.tree.AddNode(parent, tag, this.Span(start, end), kinds);
        }

        /// <summary>
        /// A part that is absent, placed empty after its left sister.
        /// </summary>
        private void Synthetic(Node parent, int tag)
        {
            // Makes a zero-width node at the end of its left sister, or at the parent's start when
            // it is the first child, so the formatter finds the part by position.
            var node = this.tree.AddSyntheticNode(parent, tag);
            var sister = this.tree.GetLeftSisterNode(node);
            var location = sister != Node.None ? this.tree.GetEndLocation(sister) : this.tree.GetStartLocation(parent);
            this.tree.SetCodeSpan(node, new CodeSpan(location, location));
        }

        private void AddToken(Node parent, int index)
        {
            var token = this.tokens[index];
            int tag;
            var kinds = NodeKinds.None;
            string text = this.TokenText(index);
            // An override recorded in tokenTags wins, and the token keeps no kind flags.
            if (this.tokenTags.TryGetValue(token.Start, out tag))
            {
            }
            else if (token.Kind == TokenKind.Punctuator)
            {
                if (!punctuators.TryGetValue(text, out tag))
                {
                    // For example, "+=" and "**=" become CompoundAssign, while "**" and "?."
                    // become OtherToken.
                    tag = text.Length > 1 && text.EndsWith("=") ? JSTags.CompoundAssign : JSTags.OtherToken;
                }
            }
            else if (token.Kind == TokenKind.Keyword)
            {
                kinds = NodeKinds.Keyword;
                if (!keywords.TryGetValue(text, out tag))
                {
                    tag = JSTags.OtherKeyword;
                }
            }
            else if (token.Kind == TokenKind.Identifier)
            {
                tag = JSTags.Identifier;
            }
            else
            {
                kinds = NodeKinds.Literal;
                tag = LiteralTag(token.Kind);
            }

            var node = this.Open(parent, tag, token.Start, token.End, kinds);
            // Without a model, identifiers carry no identifier value.
            if (tag == JSTags.Identifier && this.model != null)
            {
                this.tree.SetIdentifier(node, this.model.identifiers.Get(text));
            }
        }

        private static int LiteralTag(TokenKind kind)
        {
            switch (kind)
            {
                case TokenKind.StringLiteral:
                    return JSTags.StringLiteral;
                case TokenKind.NumericLiteral:
                case TokenKind.BigIntLiteral:
                    return JSTags.NumericLiteral;
                case TokenKind.RegExpLiteral:
                    return JSTags.RegexLiteral;
                case TokenKind.Template:
                    return JSTags.TemplateLiteral;
                default:
                    return JSTags.KeywordLiteral;
            }
        }

        /// <summary>
        /// Adds the parts in the range to the node in the order of the text: the constructs, and the tokens
        /// between them as leaves.
        /// </summary>
        private void Fill(Node node, int start, int end, IEnumerable<EsNode> parts)
        {
            int position = start;
            foreach (var part in parts.Where(part => part != null).OrderBy(part => part.Start))
            {
                if (part.Start < position)
                {
                    // the value of a shorthand property is its key
                    continue;
                }

                // Tokens in the gap before the part come first, then the part itself. Advancing
                // position to the part's end keeps the part's own tokens from being added again
                // here.
                this.Tokens(node, position, part.Start);
                this.Build(node, part);
                position = part.End;
            }

            // Trailing tokens up to the range end, such as a closing brace or semicolon.
            this.Tokens(node, position, end);
        }

        private void Tokens(Node node, int start, int end)
        {
            // Adds only tokens wholly inside the range.
            for (int i = this.FirstTokenAt(start); i < this.tokens.Count && this.tokens[i].End <= end; i++)
            {
                this.AddToken(node, i);
            }
        }

        #endregion

        private void Build(Node parent, EsNode es)
        {
            switch (es.Type)
            {
                case NodeType.Identifier:
                case NodeType.PrivateIdentifier:
                    // An identifier gets no construct node, only its token added straight to the
                    // parent.
                    this.Tokens(parent, es.Start, es.End);
                    return;
                case NodeType.Literal:
                case NodeType.TemplateLiteral:
                case NodeType.ThisExpression:
                case NodeType.Super:
                    // Becomes one leaf spanning the whole node. Tokens inside it, such as the
                    // pieces of a template, are never added, because the caller's Fill then moves
                    // past its end.
                    this.Leaf(parent, es);
                    return;
                case NodeType.BlockStatement:
                case NodeType.StaticBlock:
                case NodeType.ClassBody:
                    this.Fill(this.Open(parent, JSTags.Block, es.Start, es.End, NodeKinds.Block), es.Start, es.End, es.ChildNodes);
                    return;
                case NodeType.FunctionDeclaration:
                case NodeType.FunctionExpression:
                case NodeType.ArrowFunctionExpression:
                    this.Function(parent, es);
                    return;
                case NodeType.IfStatement:
                    var ifStatement = (Acornima.Ast.IfStatement)es;
                    var ifNode = this.Open(parent, JSTags.IfStatement, es.Start, es.End);
                    this.Fill(ifNode, es.Start, es.End, es.ChildNodes);
                    // An if without else still gets else and statement slots, both synthetic and
                    // empty after the last child.
                    if (ifStatement.Alternate == null)
                    {
                        this.Synthetic(ifNode, JSTags.ElseKeyword);
                        this.Synthetic(ifNode, JSTags.OtherStatement);
                    }

                    return;
                case NodeType.ForStatement:
                    this.For(parent, (Acornima.Ast.ForStatement)es);
                    return;
                case NodeType.ForInStatement:
                case NodeType.ForOfStatement:
                    // The first child is the loop's left side, and "of" is searched for only after
                    // it.
                    var left = es.ChildNodes.First();
                    int of = this.FindToken("of", left.End, es.End);
                    if (es.Type == NodeType.ForOfStatement && of >= 0)
                    {
                        // Tags the "of" token as InKeyword.
                        this.tokenTags[this.tokens[of].Start] = JSTags.InKeyword;
                    }

                    this.Construct(parent, JSTags.ForeachStatement, es);
                    return;
                case NodeType.SwitchStatement:
                    this.Switch(parent, (Acornima.Ast.SwitchStatement)es);
                    return;
                case NodeType.TryStatement:
                    this.Try(parent, (Acornima.Ast.TryStatement)es);
                    return;
                case NodeType.CallExpression:
                    var call = (Acornima.Ast.CallExpression)es;
                    this.Call(parent, es, call.Callee, call.Arguments);
                    return;
                case NodeType.NewExpression:
                    var creation = (Acornima.Ast.NewExpression)es;
                    this.Call(parent, es, creation.Callee, creation.Arguments);
                    return;
                case NodeType.AssignmentExpression:
                case NodeType.VariableDeclarator:
                    // an assignment holds the infix expression of its operator; a compound assignment is an infix expression
                    if (es.Type == NodeType.AssignmentExpression && ((Acornima.Ast.AssignmentExpression)es).Operator != Acornima.Operator.Assignment)
                    {
                        this.Construct(parent, JSTags.InfixExpression, es);
                        return;
                    }

                    var assignment = this.Open(parent, JSTags.Assignment, es.Start, es.End);
                    // The inner node has the same span as the Assignment. It is InfixExpression
                    // when an "=" is present, and OtherExpression for a declarator like "x" in
                    // "var x;".
                    bool operation = es.Type == NodeType.AssignmentExpression || ((Acornima.Ast.VariableDeclarator)es).Init != null;
                    this.Construct(assignment, operation ? JSTags.InfixExpression : JSTags.OtherExpression, es);
                    return;
                case NodeType.MemberExpression:
                    // a[b] is tagged ArrayArguments and a.b is tagged MemberAccess.
                    this.Construct(parent, ((Acornima.Ast.MemberExpression)es).Computed ? JSTags.ArrayArguments : JSTags.MemberAccess, es);
                    return;
                default:
                    this.Construct(parent, Tag(es.Type), es);
                    return;
            }
        }

        private void Construct(Node parent, int tag, EsNode es)
        {
            // A generic construct: one node over the span, filled with the child nodes and the
            // tokens between them.
            this.Fill(this.Open(parent, tag, es.Start, es.End), es.Start, es.End, es.ChildNodes);
        }

        private void Leaf(Node parent, EsNode es)
        {
            // Apart from literals and templates, only this and super reach here, and they become
            // OtherKeyword with the keyword kind.
            int tag = JSTags.OtherToken;
            var kinds = NodeKinds.Literal;
            if (es.Type == NodeType.Literal)
            {
                tag = LiteralTag(((Acornima.Ast.Literal)es).Kind);
            }
            else if (es.Type == NodeType.TemplateLiteral)
            {
                tag = JSTags.TemplateLiteral;
            }
            else
            {
                tag = JSTags.OtherKeyword;
                kinds = NodeKinds.Keyword;
            }

            this.Open(parent, tag, es.Start, es.End, kinds);
        }

        private static int Tag(NodeType type)
        {
            switch (type)
            {
                case NodeType.WhileStatement:
                    return JSTags.WhileStatement;
                case NodeType.DoWhileStatement:
                    return JSTags.DoWhileStatement;
                case NodeType.WithStatement:
                    return JSTags.WithStatement;
                case NodeType.CatchClause:
                    return JSTags.CatchClause;
                case NodeType.ExpressionStatement:
                    return JSTags.ExpressionStatement;
                case NodeType.VariableDeclaration:
                    return JSTags.VariableStatement;
                case NodeType.BinaryExpression:
                case NodeType.LogicalExpression:
                    return JSTags.InfixExpression;
                case NodeType.ConditionalExpression:
                    return JSTags.TernaryExpression;
                case NodeType.ParenthesizedExpression:
                    return JSTags.ParenthesizedExpression;
                case NodeType.ArrayExpression:
                case NodeType.ArrayPattern:
                    return JSTags.ArrayInitializer;
                case NodeType.ObjectExpression:
                case NodeType.ObjectPattern:
                    return JSTags.ObjectInitializer;
                case NodeType.Property:
                    return JSTags.ObjectProperty;
                case NodeType.LabeledStatement:
                    return JSTags.LabeledStatement;
                case NodeType.BreakStatement:
                    return JSTags.BreakStatement;
                case NodeType.ReturnStatement:
                    return JSTags.ReturnStatement;
                case NodeType.UnaryExpression:
                case NodeType.UpdateExpression:
                    return JSTags.UnaryExpression;
                case NodeType.SequenceExpression:
                    return JSTags.CommaExpression;
                default:
                    // Unmapped nodes are classed by their type name. ThrowStatement and
                    // ClassDeclaration become OtherStatement, and AwaitExpression becomes
                    // OtherExpression.
                    return type.ToString().EndsWith("Statement") || type.ToString().EndsWith("Declaration") ? JSTags.OtherStatement : JSTags.OtherExpression;
            }
        }

        /// <summary>
        /// A function: its keyword and name, its parameter list <c>( a , b )</c> and its body.
        /// </summary>
        private void Function(Node parent, EsNode es)
        {
            var function = (Acornima.Ast.IFunction)es;
            var node = this.Open(parent, JSTags.Function, es.Start, es.End);
            var body = function.Body;
            // Looks for the parameter list's '(' before the body starts. Tokens ending after
            // body.Start are excluded, so a parenthesized arrow body is not taken for it.
            int open = this.FindToken("(", es.Start, body.Start);
            if (function.Id != null && open >= 0 && this.tokens[open].Start < function.Id.End)
            {
                // When the first '(' found lies before the end of the name, the search restarts
                // after the name.
                open = this.FindToken("(", function.Id.End, body.Start);
            }

            int close = this.FindLastToken(")", es.Start, body.Start);
            // With no parentheses, as in "x => x", the function is filled plainly without a
            // ParametersList.
            if (open < 0 || close < open)
            {
                this.Fill(node, es.Start, es.End, es.ChildNodes);
                return;
            }

            var head = function.Id != null ? new EsNode[] { function.Id } : new EsNode[0];
            // Covers everything before '(': keyword tokens such as "function" or "async" and the
            // name, if any.
            this.Fill(node, es.Start, this.tokens[open].Start, head);
            var parameters = this.Open(node, JSTags.ParametersList, this.tokens[open].Start, this.tokens[close].End);
            // Holds '(' and ')', the parameters with their defaults, and the commas between them.
            this.Fill(parameters, this.tokens[open].Start, this.tokens[close].End, function.Params);
            // Adds the tokens between ')' and the body, such as "=>", and then the body.
            this.Fill(node, this.tokens[close].End, es.End, new[] { (EsNode)body });
        }

        /// <summary>
        /// A call or creation: the callee, then the arguments <c>( a , b )</c>.
        /// </summary>
        private void Call(Node parent, EsNode es, EsNode callee, IEnumerable<EsNode> arguments)
        {
            var node = this.Open(parent, JSTags.Call, es.Start, es.End);
            // The '(' is searched for after the callee, so parentheses inside the callee are
            // ignored.
            int open = this.FindToken("(", callee.End, es.End);
            if (open < 0)
            {
                // A "new Foo" without parentheses has no argument list and is filled plainly.
                this.Fill(node, es.Start, es.End, es.ChildNodes);
                return;
            }

            this.Fill(node, es.Start, this.tokens[open].Start, new[] { callee });
            // The argument list runs from '(' to the end of the call, so the closing ')' belongs
            // to it.
            var list = this.Open(node, JSTags.Arguments, this.tokens[open].Start, es.End);
            this.Fill(list, this.tokens[open].Start, es.End, arguments);
        }

        /// <summary>
        /// <c>for ( init-clause test-clause update-clause ) body</c>: the first two clauses end with their
        /// semicolons.
        /// </summary>
        private void For(Node parent, Acornima.Ast.ForStatement es)
        {
            var node = this.Open(parent, JSTags.ForStatement, es.Start, es.End);
            int open = this.FindToken("(", es.Start, es.End);
            // The first ';' is searched for after the init, or right after '(' when there is no
            // init. The second is searched for after the test, or after the first ';'. In "for
            // (;;)" both are the two semicolons themselves.
            int first = this.FindToken(";", es.Init != null ? es.Init.End : this.tokens[open].End, es.Body.Start);
            int second = this.FindToken(";", es.Test != null ? es.Test.End : this.tokens[first].End, es.Body.Start);
            // Takes the last ')' before the body, which skips any parentheses inside the clauses.
            int close = this.FindLastToken(")", this.tokens[second].End, es.Body.Start);

            // The "for" and "(" tokens.
            this.Tokens(node, es.Start, this.tokens[open].End);
            int initTag = es.Init != null && es.Init.Type == NodeType.VariableDeclaration ? JSTags.VariableStatement : JSTags.ExpressionStatement;
            int initStart = es.Init != null ? es.Init.Start : this.tokens[first].Start;
            // The init clause runs through its semicolon. A declaration's declarators go directly
            // under the VariableStatement, with no separate VariableDeclaration node.
            var init = this.Open(node, initTag, initStart, this.tokens[first].End);
            if (initTag == JSTags.VariableStatement)
            {
                this.Fill(init, initStart, this.tokens[first].End, es.Init.ChildNodes);
            }
            else
            {
                this.Fill(init, initStart, this.tokens[first].End, new[] { (EsNode)es.Init });
            }

            int testStart = es.Test != null ? es.Test.Start : this.tokens[second].Start;
            // Fill skips a null test, so an empty test clause holds only its ';'.
            this.Fill(this.Open(node, JSTags.ExpressionStatement, testStart, this.tokens[second].End), testStart, this.tokens[second].End, new[] { (EsNode)es.Test });
            if (es.Update != null)
            {
                // The update clause has no semicolon, so it spans only the update expression.
                this.Fill(this.Open(node, JSTags.ExpressionStatement, es.Update.Start, es.Update.End), es.Update.Start, es.Update.End, new[] { (EsNode)es.Update });
            }
            else
            {
                // Keeps three clause nodes even when the update is missing.
                this.Synthetic(node, JSTags.ExpressionStatement);
            }

            // Starts at ')', so that token goes in before the body.
            this.Fill(node, this.tokens[close].Start, es.End, new[] { (EsNode)es.Body });
        }

        /// <summary>
        /// <c>switch ( value ) { case-label statements … default-label statements }</c>: the labels and the
        /// statements that follow them are sisters in the block.
        /// </summary>
        private void Switch(Node parent, Acornima.Ast.SwitchStatement es)
        {
            var node = this.Open(parent, JSTags.SwitchStatement, es.Start, es.End);
            // The block's '{' is searched for after the discriminant.
            int brace = this.FindToken("{", es.Discriminant.End, es.End);
            // Adds "switch", "(", the discriminant and ")".
            this.Fill(node, es.Start, this.tokens[brace].Start, new[] { es.Discriminant });
            var block = this.Open(node, JSTags.Block, this.tokens[brace].Start, es.End, NodeKinds.Block);
            int position = this.tokens[brace].Start;
            foreach (var clause in es.Cases)
            {
                // Adds the tokens before the clause: the '{' first, then anything between clauses.
                this.Tokens(block, position, clause.Start);
                // The label's ':' comes after a case's test. A default clause has no test, so the
                // search starts at the clause.
                int colon = this.FindToken(":", clause.Test != null ? clause.Test.End : clause.Start, clause.End);
                int labelEnd = this.tokens[colon].End;
                var label = this.Open(block, clause.Test != null ? JSTags.CaseLabel : JSTags.DefaultLabel, clause.Start, labelEnd);
                this.Fill(label, clause.Start, labelEnd, clause.Test != null ? new EsNode[] { clause.Test } : new EsNode[0]);
                // The clause's statements become sisters of its label inside the block, not
                // children of it.
                this.Fill(block, labelEnd, clause.End, clause.Consequent);
                position = clause.End;
            }

            // Adds the closing '}'.
            this.Tokens(block, position, es.End);
        }

        /// <summary>
        /// <c>try block catch-clause finally-clause</c>, where the finally clause holds its keyword and block.
        /// </summary>
        private void Try(Node parent, Acornima.Ast.TryStatement es)
        {
            var node = this.Open(parent, JSTags.TryStatement, es.Start, es.End);
            var parts = new List<EsNode> { es.Block };
            if (es.Handler != null)
            {
                parts.Add(es.Handler);
            }

            // The last "finally" before the finalizer block is its keyword. A catch clause is
            // built through Build's default path as CatchClause.
            int end = es.Finalizer != null ? es.Finalizer.Start : es.End;
            int keyword = es.Finalizer != null ? this.FindLastToken("finally", es.Start, end) : -1;
            // The try node holds "try", the block and the catch clause directly. Only the finally
            // part is wrapped in its own clause node.
            this.Fill(node, es.Start, keyword >= 0 ? this.tokens[keyword].Start : end, parts);
            if (keyword >= 0)
            {
                var clause = this.Open(node, JSTags.FinallyClause, this.tokens[keyword].Start, es.End);
                // The finally clause holds its keyword token and then its block.
                this.Fill(clause, this.tokens[keyword].Start, es.End, new[] { (EsNode)es.Finalizer });
            }
        }
    }
}
