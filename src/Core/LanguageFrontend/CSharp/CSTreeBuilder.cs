/*
 * Turns C# text into a code tree, a comments tree and a preprocessor tree of the common model.
 * Parse runs the compiler package's parser and walks the compilation unit's children through Any,
 * whose Construct dispatches on the syntax kind to a builder method for each construct. Each
 * builder adds its parts to the shared tree field in a fixed order of child slots and fills an
 * absent part with a synthetic or empty node. Tokens get their tags and kinds in Tok. After the
 * walk PlaceSyntheticNodes runs, then BuildTriviaTrees reads comments and directives from the same
 * syntax root.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using SyntaxTree = Telerik.JustCode.CommonLanguageModel.Core.SyntaxTree;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// Builds the trees of a C# file from the syntax tree of the C# compiler package: the code tree,
    /// whose constructs keep their parts at fixed child positions (an absent part is a synthetic node
    /// placed, empty, where it would be), the tree of the comments and the tree of the preprocessor lines.
    /// </summary>
    internal class CSTreeBuilder : RoslynTreeBuilder
    {
        /// <summary>
        /// One language instance per kind serves every file this builder parses. The single
        /// CSLanguage keeps one cached compilation, so all code trees share that cache.
        /// </summary>
        private static readonly ILanguage codeLanguage = new CSLanguage();
        private static readonly ILanguage commentsLanguage = new CSCommentsLanguage();
        private static readonly ILanguage preprocessorLanguage = new CSPreprocessorLanguage();

        /// <summary>
        /// Builders are created only inside Parse, one per call, so the tree field set there
        /// belongs to that one parse.
        /// </summary>
        private CSTreeBuilder(Model model, SourceText text)
            : base(model, text)
        {
        }

        /// <summary>
        /// The code, comments and preprocessor trees of the content, in the order in which they are
        /// formatted: the lines of a comment are aligned to the indentation of the code around them, and
        /// the blank lines around the regions follow the rules of the code's braces.
        /// </summary>
        public static List<SyntaxTree> Parse(Model model, FileEntry file, string content)
        {
            // A null content is parsed as empty text, giving three trees over an empty span.
            var text = SourceText.From(content ?? string.Empty);
            // The parser does not fail on broken code. It returns a tree with missing tokens,
            // which several construct methods below replace with synthetic nodes.
            var root = CSharpSyntaxTree.ParseText(text).GetCompilationUnitRoot();
            var builder = new CSTreeBuilder(model, text);
            // The same whole-text span roots all three trees.
            var whole = builder.Span(new TextSpan(0, text.Length));

            // The tree must be assigned before the walk, since every construct method adds its
            // nodes to this field.
            builder.tree = new SyntaxTree(model, file, codeLanguage, CSTags.CompilationUnit, whole);
            var code = builder.tree;
            var rootNode = code.GetRootNode();
            // The unit's children are its externs, usings, attribute lists and members in text
            // order, followed by the end-of-file token.
            foreach (var child in root.ChildNodesAndTokens())
            {
                // The end-of-file token gets no node, though comments and directives before it are
                // still read from the root's trivia later.
                if (!child.IsKind(SyntaxKind.EndOfFileToken))
                {
                    // Top-level statements arrive here as global statements and are unwrapped by
                    // Construct.
                    builder.Any(rootNode, child);
                }
            }

            // Runs once the code tree holds every real node, before the trivia trees are built.
            builder.PlaceSyntheticNodes();

            var comments = new SyntaxTree(model, file, commentsLanguage, CSTags.CommentsRoot, whole);
            var preprocessor = new SyntaxTree(model, file, preprocessorLanguage, CSTags.PreprocessorRoot, whole);
            // Comments and directives are read from the root's trivia into the other two trees.
            builder.BuildTriviaTrees(root, comments, preprocessor);

            // Callers get the trees in this fixed order: code, comments, preprocessor.
            return new List<SyntaxTree> { code, comments, preprocessor };
        }

        #region Positions

        /// <summary>
        /// The span without the line breaks it ends with.
        /// </summary>
        private TextSpan WithoutLineBreaks(TextSpan span)
        {
            // Walks back from the end over any mix of CR and LF. For '#region A\r\n' at 0 with
            // length 11, the end moves from 11 to 9. The end never passes the start, so a span of
            // only line breaks becomes empty.
            int end = span.End;
            while (end > span.Start && (this.text[end - 1] == '\n' || this.text[end - 1] == '\r'))
            {
                end--;
            }

            return TextSpan.FromBounds(span.Start, end);
        }

        #endregion

        #region Building blocks

        protected override Node Tok(Node parent, SyntaxToken token)
        {
            // The tag comes from TokenTag, and the kinds below are added on top of it.
            int tag = TokenTag(token);
            var kinds = NodeKinds.None;
            // Reserved and contextual keyword kinds both count, so true, false and null get both
            // the Keyword and the Literal kind.
            if (SyntaxFacts.IsKeywordKind(token.Kind()))
            {
                kinds |= NodeKinds.Keyword;
            }

            // Literal covers numeric, string (raw and UTF-8 included) and character tokens, plus
            // true, false and null. Interpolated strings are not single tokens and get their
            // Literal kind in Construct.
            if (tag == CSTags.NumericLiteral || tag == CSTags.StringLiteral || tag == CSTags.CharLiteral ||
                token.IsKind(SyntaxKind.TrueKeyword) || token.IsKind(SyntaxKind.FalseKeyword) || token.IsKind(SyntaxKind.NullKeyword))
            {
                kinds |= NodeKinds.Literal;
            }

            // The last argument is true only for identifier tokens.
            return this.Token(parent, token, tag, kinds, token.IsKind(SyntaxKind.IdentifierToken));
        }

        private void Opt(Node parent, SyntaxToken token, int tag)
        {
            // RawKind 0 is an absent optional token, and IsMissing marks one the parser inserted
            // for broken code. Both become a synthetic node with the given tag, so the slot still
            // exists.
            if (token.RawKind == 0 || token.IsMissing)
            {
                this.Syn(parent, tag);
            }
            else
            {
                this.Tok(parent, token);
            }
        }

        private void Modifiers(Node parent, SyntaxList<AttributeListSyntax> attributes, SyntaxTokenList modifiers, params SyntaxToken[] more)
        {
            // Attributes, modifiers and any extra keyword tokens (event, await, using) are
            // gathered into one list. Extras that are absent or missing are dropped.
            var items = new List<SyntaxNodeOrToken>();
            items.AddRange(attributes.Select(a => (SyntaxNodeOrToken)a));
            items.AddRange(modifiers.Select(m => (SyntaxNodeOrToken)m));
            items.AddRange(more.Where(m => m.RawKind != 0 && !m.IsMissing).Select(m => (SyntaxNodeOrToken)m));
            // With no attribute, modifier or extra keyword, the Modifiers slot is a synthetic
            // node.
            if (items.Count == 0)
            {
                this.Syn(parent, CSTags.Modifiers);
                return;
            }

            // Sorting by start restores text order. This matters for 'await using var s = ...;',
            // where await and using are passed last but stand first.
            items.Sort((a, b) => a.SpanStart.CompareTo(b.SpanStart));
            // The node spans from the first item's start to the last item's end, so whitespace and
            // comments between items fall inside. For example, '[A] public event' spans from '['
            // to the end of 'event'.
            var span = TextSpan.FromBounds(items[0].SpanStart, items[items.Count - 1].Span.End);
            var node = this.tree.AddNode(parent, CSTags.Modifiers, this.Span(span));
            this.All(node, items);
        }

        /// <summary>
        /// Braces and what they hold as a block node with the tag.
        /// </summary>
        private void Braced(Node parent, int tag, SyntaxNode owner, SyntaxToken open, IEnumerable<SyntaxNodeOrToken> inner, SyntaxToken close)
        {
            // A synthetic node stands in only when both braces are missing tokens. With one brace
            // present, a real node is built.
            if (open.IsMissing && close.IsMissing)
            {
                this.Syn(parent, tag);
                return;
            }

            // A missing brace borrows the owner's start or end. 'class C {' with no closing brace
            // gives a block running from '{' to the end of the class.
            int start = open.IsMissing ? owner.Span.Start : open.Span.Start;
            int end = close.IsMissing ? owner.Span.End : close.Span.End;
            // Whatever its tag, the node gets the Block kind and holds the open brace, the inner
            // items and the close brace, in that order.
            var node = this.tree.AddNode(parent, tag, this.Span(TextSpan.FromBounds(start, end)), NodeKinds.Block);
            this.Tok(node, open);
            this.All(node, inner);
            this.Tok(node, close);
        }

        private static IEnumerable<SyntaxNodeOrToken> Separated<T>(SeparatedSyntaxList<T> list) where T : SyntaxNode
        {
            // Keeps the separator tokens between the items in text order, so commas become
            // children: 'a, b' gives a, ',' and b.
            return list.GetWithSeparators();
        }

        private static IEnumerable<SyntaxNodeOrToken> Items<T>(SyntaxList<T> list) where T : SyntaxNode
        {
            // Only widens the type. A list without separators adds just its items.
            return list.Select(item => (SyntaxNodeOrToken)item);
        }

        #endregion

        #region Constructs

        /// <summary>
        /// The node of the construct; a statement is marked as one.
        /// </summary>
        protected override void Any(Node parent, SyntaxNode node)
        {
            // The child count before the build marks where the construct's first node lands. If
            // the construct adds nothing, as for a null node, the count is unchanged and nothing
            // is marked.
            int count = this.tree.GetChildCount(parent);
            this.Construct(parent, node);
            // Only the first new child gets the Statement kind, so a local function marks its
            // Method node. A global statement unwraps through a nested Any that marks the inner
            // statement, while this outer call sees no StatementSyntax.
            if (node is StatementSyntax && this.tree.GetChildCount(parent) > count)
            {
                this.tree.AddKinds(this.tree.GetChildNode(parent, count), NodeKinds.Statement);
            }
        }

        private void Construct(Node parent, SyntaxNode node)
        {
            if (node == null)
            {
                // A null node adds nothing, so Any may be given an optional part directly.
                return;
            }

            switch (node.Kind())
            {
                // A simple name collapses to its identifier token with no wrapper node, so 'x' is
                // one Identifier node.
                case SyntaxKind.IdentifierName:
                    this.Tok(parent, ((IdentifierNameSyntax)node).Identifier);
                    return;
                case SyntaxKind.PredefinedType:
                    this.Tok(parent, ((PredefinedTypeSyntax)node).Keyword);
                    return;
                // Single-token expressions collapse to that token: 'this', '42', 'true', 'null',
                // 'default' and '__arglist' are each added through Tok alone.
                case SyntaxKind.ThisExpression:
                case SyntaxKind.BaseExpression:
                case SyntaxKind.NumericLiteralExpression:
                case SyntaxKind.StringLiteralExpression:
                case SyntaxKind.CharacterLiteralExpression:
                case SyntaxKind.TrueLiteralExpression:
                case SyntaxKind.FalseLiteralExpression:
                case SyntaxKind.NullLiteralExpression:
                case SyntaxKind.DefaultLiteralExpression:
                case SyntaxKind.ArgListExpression:
                    this.Tok(parent, node.GetFirstToken());
                    return;
                // Interpolated and UTF-8 string expressions span several tokens, so they open one
                // StringLiteral node with the Literal kind. No children are added to it here.
                case SyntaxKind.InterpolatedStringExpression:
                case SyntaxKind.Utf8StringLiteralExpression:
                    this.Open(parent, CSTags.StringLiteral, node, NodeKinds.Literal);
                    return;
                // These parts have no text, as in 'new int[] { 1 }' or 'typeof(List<>)', so they
                // become synthetic OtherConstruct nodes.
                case SyntaxKind.OmittedArraySizeExpression:
                case SyntaxKind.OmittedTypeArgument:
                    this.Syn(parent, CSTags.OtherConstruct);
                    return;

                case SyntaxKind.ExternAliasDirective:
                    this.Generic(parent, CSTags.ExternAlias, node);
                    return;
                case SyntaxKind.UsingDirective:
                    this.Using(parent, (UsingDirectiveSyntax)node);
                    return;
                case SyntaxKind.NamespaceDeclaration:
                    this.Namespace(parent, (NamespaceDeclarationSyntax)node);
                    return;
                case SyntaxKind.FileScopedNamespaceDeclaration:
                    this.FileScopedNamespace(parent, (FileScopedNamespaceDeclarationSyntax)node);
                    return;
                case SyntaxKind.AttributeList:
                    this.AttributeList(parent, (AttributeListSyntax)node);
                    return;
                case SyntaxKind.Attribute:
                    this.Generic(parent, CSTags.Attribute, node);
                    return;
                case SyntaxKind.AttributeArgumentList:
                    this.Generic(parent, CSTags.ArgumentList, node);
                    return;
                case SyntaxKind.AttributeArgument:
                    this.AttributeArgument(parent, (AttributeArgumentSyntax)node);
                    return;
                // Class, struct, interface and both record kinds share one builder. The tag
                // depends on the kind and on whether the type is nested.
                case SyntaxKind.ClassDeclaration:
                case SyntaxKind.StructDeclaration:
                case SyntaxKind.InterfaceDeclaration:
                case SyntaxKind.RecordDeclaration:
                case SyntaxKind.RecordStructDeclaration:
                    this.Type(parent, (TypeDeclarationSyntax)node);
                    return;
                case SyntaxKind.EnumDeclaration:
                    this.Enum(parent, (EnumDeclarationSyntax)node);
                    return;
                case SyntaxKind.EnumMemberDeclaration:
                    this.EnumMember(parent, (EnumMemberDeclarationSyntax)node);
                    return;
                case SyntaxKind.DelegateDeclaration:
                    this.Delegate(parent, (DelegateDeclarationSyntax)node);
                    return;
                case SyntaxKind.MethodDeclaration:
                    this.Method(parent, (MethodDeclarationSyntax)node);
                    return;
                case SyntaxKind.LocalFunctionStatement:
                    this.LocalFunction(parent, (LocalFunctionStatementSyntax)node);
                    return;
                case SyntaxKind.ConstructorDeclaration:
                    this.Constructor(parent, (ConstructorDeclarationSyntax)node);
                    return;
                case SyntaxKind.BaseConstructorInitializer:
                case SyntaxKind.ThisConstructorInitializer:
                    this.Generic(parent, CSTags.ConstructorInitializer, node);
                    return;
                case SyntaxKind.DestructorDeclaration:
                    this.Destructor(parent, (DestructorDeclarationSyntax)node);
                    return;
                case SyntaxKind.OperatorDeclaration:
                    this.OperatorDeclaration(parent, (OperatorDeclarationSyntax)node);
                    return;
                case SyntaxKind.ConversionOperatorDeclaration:
                    this.ConversionOperator(parent, (ConversionOperatorDeclarationSyntax)node);
                    return;
                // Field and event-field declarations share the Field layout, with the event
                // keyword joining the modifiers.
                case SyntaxKind.FieldDeclaration:
                case SyntaxKind.EventFieldDeclaration:
                    this.Field(parent, (BaseFieldDeclarationSyntax)node);
                    return;
                // Properties, events and indexers share one builder that branches on the subclass.
                case SyntaxKind.PropertyDeclaration:
                case SyntaxKind.EventDeclaration:
                case SyntaxKind.IndexerDeclaration:
                    this.Property(parent, (BasePropertyDeclarationSyntax)node);
                    return;
                // An accessor list '{ get; set; }' is a braced AccessorList block with one child
                // per accessor.
                case SyntaxKind.AccessorList:
                    var accessors = (AccessorListSyntax)node;
                    this.Braced(parent, CSTags.AccessorList, node, accessors.OpenBraceToken, Items(accessors.Accessors), accessors.CloseBraceToken);
                    return;
                case SyntaxKind.GetAccessorDeclaration:
                case SyntaxKind.SetAccessorDeclaration:
                case SyntaxKind.InitAccessorDeclaration:
                case SyntaxKind.AddAccessorDeclaration:
                case SyntaxKind.RemoveAccessorDeclaration:
                case SyntaxKind.UnknownAccessorDeclaration:
                    this.Accessor(parent, (AccessorDeclarationSyntax)node);
                    return;
                case SyntaxKind.ArrowExpressionClause:
                    this.Generic(parent, CSTags.ArrowClause, node);
                    return;
                case SyntaxKind.ParameterList:
                    this.Generic(parent, CSTags.ParameterList, node);
                    return;
                case SyntaxKind.BracketedParameterList:
                    this.Generic(parent, CSTags.IndexerParameterList, node);
                    return;
                case SyntaxKind.Parameter:
                    this.Parameter(parent, (ParameterSyntax)node);
                    return;
                case SyntaxKind.TypeParameterList:
                    this.Generic(parent, CSTags.TypeParameterList, node);
                    return;
                case SyntaxKind.TypeParameter:
                    this.Generic(parent, CSTags.TypeParameter, node);
                    return;
                case SyntaxKind.TypeArgumentList:
                    this.Generic(parent, CSTags.TypeArgumentList, node);
                    return;
                case SyntaxKind.GenericName:
                    this.Generic(parent, CSTags.GenericName, node);
                    return;
                case SyntaxKind.QualifiedName:
                    this.Generic(parent, CSTags.QualifiedName, node);
                    return;
                case SyntaxKind.AliasQualifiedName:
                    this.Generic(parent, CSTags.AliasQualifiedName, node);
                    return;
                case SyntaxKind.ArrayType:
                    this.Generic(parent, CSTags.ArrayType, node);
                    return;
                case SyntaxKind.ArrayRankSpecifier:
                    this.Generic(parent, CSTags.ArrayRank, node);
                    return;
                case SyntaxKind.BaseList:
                    this.Generic(parent, CSTags.BaseList, node);
                    return;
                case SyntaxKind.SimpleBaseType:
                    this.Generic(parent, CSTags.SimpleBaseType, node);
                    return;
                case SyntaxKind.TypeParameterConstraintClause:
                    this.Generic(parent, CSTags.ConstraintClause, node);
                    return;
                // A bare variable declaration is reached here from a header walked generically,
                // such as that of a using or fixed statement. It gets no semicolon and a synthetic
                // Modifiers slot.
                case SyntaxKind.VariableDeclaration:
                    this.Declaration(parent, (VariableDeclarationSyntax)node, default(SyntaxToken), null);
                    return;
                case SyntaxKind.VariableDeclarator:
                    this.Declarator(parent, (VariableDeclaratorSyntax)node);
                    return;

                case SyntaxKind.Block:
                    var block = (BlockSyntax)node;
                    this.Braced(parent, CSTags.Block, node, block.OpenBraceToken, Items(block.Statements), block.CloseBraceToken);
                    return;
                // A local declaration statement passes its own semicolon and the statement itself,
                // so its modifiers and its await and using keywords are kept.
                case SyntaxKind.LocalDeclarationStatement:
                    var local = (LocalDeclarationStatementSyntax)node;
                    this.Declaration(parent, local.Declaration, local.SemicolonToken, local);
                    return;
                case SyntaxKind.ExpressionStatement:
                    this.Generic(parent, CSTags.ExpressionStatement, node);
                    return;
                case SyntaxKind.EmptyStatement:
                    this.Generic(parent, CSTags.EmptyStatement, node);
                    return;
                case SyntaxKind.IfStatement:
                    this.If(parent, (IfStatementSyntax)node);
                    return;
                case SyntaxKind.WhileStatement:
                    this.Generic(parent, CSTags.WhileStatement, node);
                    return;
                case SyntaxKind.LockStatement:
                    this.Generic(parent, CSTags.LockStatement, node);
                    return;
                case SyntaxKind.FixedStatement:
                    this.Generic(parent, CSTags.FixedStatement, node);
                    return;
                case SyntaxKind.UsingStatement:
                    this.Generic(parent, CSTags.UsingStatement, node);
                    return;
                case SyntaxKind.DoStatement:
                    this.Generic(parent, CSTags.DoStatement, node);
                    return;
                case SyntaxKind.ForStatement:
                    this.For(parent, (ForStatementSyntax)node);
                    return;
                case SyntaxKind.ForEachStatement:
                case SyntaxKind.ForEachVariableStatement:
                    this.ForEach(parent, (CommonForEachStatementSyntax)node);
                    return;
                case SyntaxKind.SwitchStatement:
                    this.Switch(parent, (SwitchStatementSyntax)node);
                    return;
                // Case labels with a constant and with a pattern share the CaseLabel tag.
                case SyntaxKind.CaseSwitchLabel:
                case SyntaxKind.CasePatternSwitchLabel:
                    this.Generic(parent, CSTags.CaseLabel, node);
                    return;
                case SyntaxKind.DefaultSwitchLabel:
                    this.Generic(parent, CSTags.DefaultLabel, node);
                    return;
                case SyntaxKind.TryStatement:
                    this.Generic(parent, CSTags.TryStatement, node);
                    return;
                case SyntaxKind.CatchClause:
                    this.Catch(parent, (CatchClauseSyntax)node);
                    return;
                case SyntaxKind.FinallyClause:
                    this.Generic(parent, CSTags.FinallyClause, node);
                    return;
                case SyntaxKind.CheckedStatement:
                    this.Generic(parent, CSTags.CheckedStatement, node);
                    return;
                case SyntaxKind.UncheckedStatement:
                    this.Generic(parent, CSTags.UncheckedStatement, node);
                    return;
                case SyntaxKind.ReturnStatement:
                    this.Generic(parent, CSTags.ReturnStatement, node);
                    return;
                case SyntaxKind.BreakStatement:
                    this.Generic(parent, CSTags.BreakStatement, node);
                    return;
                case SyntaxKind.ContinueStatement:
                    this.Generic(parent, CSTags.ContinueStatement, node);
                    return;
                case SyntaxKind.ThrowStatement:
                    this.Generic(parent, CSTags.ThrowStatement, node);
                    return;
                case SyntaxKind.GotoStatement:
                // Goto to a label, to a case and to default all share the GotoStatement tag.
                case SyntaxKind.GotoCaseStatement:
                case SyntaxKind.GotoDefaultStatement:
                    this.Generic(parent, CSTags.GotoStatement, node);
                    return;
                case SyntaxKind.YieldReturnStatement:
                case SyntaxKind.YieldBreakStatement:
                    this.Generic(parent, CSTags.YieldStatement, node);
                    return;
                case SyntaxKind.LabeledStatement:
                    this.Generic(parent, CSTags.LabeledStatement, node);
                    return;
                // Top-level statements lose their global wrapper. The inner statement goes
                // straight under the parent and is marked as a statement by the nested Any.
                case SyntaxKind.GlobalStatement:
                    this.Any(parent, ((GlobalStatementSyntax)node).Statement);
                    return;

                case SyntaxKind.ConditionalExpression:
                    this.Conditional(parent, (ConditionalExpressionSyntax)node);
                    return;
                case SyntaxKind.ParenthesizedExpression:
                    this.Generic(parent, CSTags.Parenthesized, node);
                    return;
                case SyntaxKind.CastExpression:
                    this.Generic(parent, CSTags.Cast, node);
                    return;
                case SyntaxKind.InvocationExpression:
                    this.Generic(parent, CSTags.SimpleInvocation, node);
                    return;
                case SyntaxKind.SimpleMemberAccessExpression:
                    this.Generic(parent, CSTags.MemberAccess, node);
                    return;
                case SyntaxKind.PointerMemberAccessExpression:
                    this.Generic(parent, CSTags.PointerMemberAccess, node);
                    return;
                case SyntaxKind.ElementAccessExpression:
                    this.Generic(parent, CSTags.ElementAccess, node);
                    return;
                case SyntaxKind.ArgumentList:
                    this.Generic(parent, CSTags.ArgumentList, node);
                    return;
                case SyntaxKind.BracketedArgumentList:
                    this.Generic(parent, CSTags.BracketedArgumentList, node);
                    return;
                case SyntaxKind.Argument:
                    var argument = (ArgumentSyntax)node;
                    // Plain positional arguments collapse into their expression. In 'f(a, ref b,
                    // n: c)', a is added directly, while 'ref b' and 'n: c' each keep an Argument
                    // node.
                    if (argument.NameColon == null && argument.RefKindKeyword.RawKind == 0)
                    {
                        this.Any(parent, argument.Expression);
                    }
                    else
                    {
                        this.Generic(parent, CSTags.Argument, node);
                    }

                    return;
                // Both 'new C(...)' and target-typed 'new(...)' go to ObjectCreation, which fills
                // the absent type slot itself.
                case SyntaxKind.ObjectCreationExpression:
                case SyntaxKind.ImplicitObjectCreationExpression:
                    this.ObjectCreation(parent, (BaseObjectCreationExpressionSyntax)node);
                    return;
                case SyntaxKind.AnonymousObjectCreationExpression:
                    this.Generic(parent, CSTags.AnonymousObject, node);
                    return;
                case SyntaxKind.AnonymousObjectMemberDeclarator:
                    // 'new { Name = x }' keeps the name, the equals sign and x, while 'new { x }'
                    // keeps only the expression.
                    var member = (AnonymousObjectMemberDeclaratorSyntax)node;
                    var memberNode = this.Open(parent, CSTags.AnonymousObjectMember, node);
                    if (member.NameEquals != null)
                    {
                        this.Any(memberNode, member.NameEquals.Name);
                        this.Tok(memberNode, member.NameEquals.EqualsToken);
                    }

                    this.Any(memberNode, member.Expression);
                    return;
                case SyntaxKind.ArrayCreationExpression:
                    this.Generic(parent, CSTags.ArrayCreation, node);
                    return;
                case SyntaxKind.ImplicitArrayCreationExpression:
                    this.Generic(parent, CSTags.ImplicitArrayCreation, node);
                    return;
                case SyntaxKind.ArrayInitializerExpression:
                    this.Generic(parent, CSTags.ArrayInitializer, node);
                    return;
                case SyntaxKind.ObjectInitializerExpression:
                case SyntaxKind.CollectionInitializerExpression:
                case SyntaxKind.WithInitializerExpression:
                    this.Generic(parent, CSTags.ObjectInitializer, node);
                    return;
                case SyntaxKind.ComplexElementInitializerExpression:
                    this.Generic(parent, CSTags.ComplexElementInitializer, node);
                    return;
                case SyntaxKind.SimpleLambdaExpression:
                    this.Generic(parent, CSTags.ImplicitLambda, node);
                    return;
                case SyntaxKind.ParenthesizedLambdaExpression:
                    var lambda = (ParenthesizedLambdaExpressionSyntax)node;
                    // A parenthesized lambda is explicit when any parameter has a type. '(int x)
                    // => x' is ExplicitLambda, while '(x, y) => x' and '() => 1' are
                    // ImplicitLambda. 'x => x' is always ImplicitLambda.
                    this.Generic(parent, lambda.ParameterList.Parameters.Any(p => p.Type != null) ? CSTags.ExplicitLambda : CSTags.ImplicitLambda, node);
                    return;
                case SyntaxKind.AnonymousMethodExpression:
                    var anonymous = (AnonymousMethodExpressionSyntax)node;
                    // An anonymous method lists its modifiers, such as async, then the delegate
                    // keyword, the parameter-list slot (which 'delegate { }' leaves absent) and
                    // the block.
                    var anonymousNode = this.Open(parent, CSTags.AnonymousMethod, node);
                    this.All(anonymousNode, anonymous.Modifiers.Select(m => (SyntaxNodeOrToken)m));
                    this.Tok(anonymousNode, anonymous.DelegateKeyword);
                    this.Opt(anonymousNode, anonymous.ParameterList, CSTags.ParameterList);
                    this.Any(anonymousNode, anonymous.Block);
                    return;
                case SyntaxKind.TypeOfExpression:
                    this.Generic(parent, CSTags.TypeOf, node);
                    return;
                case SyntaxKind.SizeOfExpression:
                    this.Generic(parent, CSTags.SizeOf, node);
                    return;
                case SyntaxKind.QueryExpression:
                    this.Query(parent, (QueryExpressionSyntax)node);
                    return;
            }

            // Kinds the switch does not name fall through to these type checks, so every
            // assignment operator, compound ones like '+=' and '??=' included, becomes an
            // Assignment.
            if (node is AssignmentExpressionSyntax)
            {
                this.Generic(parent, CSTags.Assignment, node);
                return;
            }

            // Binary operators, 'is' and 'as' with a type, and 'is' with a pattern all become
            // Binary nodes.
            if (node is BinaryExpressionSyntax || node.IsKind(SyntaxKind.IsPatternExpression))
            {
                this.Generic(parent, CSTags.Binary, node);
                return;
            }

            // The from clauses, the other clauses, the select or group clause and continuations
            // that reach Any all get the QueryClause tag.
            if (node is QueryClauseSyntax || node is SelectOrGroupClauseSyntax || node is QueryContinuationSyntax)
            {
                this.Generic(parent, CSTags.QueryClause, node);
                return;
            }

            // Anything else, such as a switch expression, an await or a tuple, is a Generic node
            // tagged OtherConstruct.
            this.Generic(parent, CSTags.OtherConstruct, node);
        }

        private void Using(Node parent, UsingDirectiveSyntax node)
        {
            // An alias directive 'using X = A.B;' gets its own tag and explicit children. The
            // global keyword is added only when written.
            var result = this.Open(parent, node.Alias != null ? CSTags.UsingAliasDirective : CSTags.UsingDirective, node);
            if (node.Alias != null)
            {
                if (node.GlobalKeyword.RawKind != 0)
                {
                    this.Tok(result, node.GlobalKeyword);
                }

                this.Tok(result, node.UsingKeyword);
                this.Any(result, node.Alias.Name);
                this.Tok(result, node.Alias.EqualsToken);
                this.Any(result, node.NamespaceOrType);
                this.Tok(result, node.SemicolonToken);
            }
            else
            {
                // Other using directives keep all their children in order, as in 'using static
                // System.Math;'.
                this.Children(result, node);
            }
        }

        private void Namespace(Node parent, NamespaceDeclarationSyntax node)
        {
            var result = this.Open(parent, CSTags.Namespace, node);
            this.Tok(result, node.NamespaceKeyword);
            this.Any(result, node.Name);
            // Externs, usings and members go into the braces in that order. The language requires
            // that order in the text, so for valid code the children stay in text order.
            var inner = new List<SyntaxNodeOrToken>();
            inner.AddRange(Items(node.Externs));
            inner.AddRange(Items(node.Usings));
            inner.AddRange(Items(node.Members));
            this.Braced(result, CSTags.NamespaceBody, node, node.OpenBraceToken, inner, node.CloseBraceToken);
            // A semicolon after the closing brace is allowed and is added only when written.
            if (node.SemicolonToken.RawKind != 0)
            {
                this.Tok(result, node.SemicolonToken);
            }
        }

        /// <summary>
        /// A namespace for the rest of the file: its members stay beside it, as they are not indented.
        /// </summary>
        private void FileScopedNamespace(Node parent, FileScopedNamespaceDeclarationSyntax node)
        {
            // The namespace node covers only 'namespace N;', not the rest of the file.
            var span = TextSpan.FromBounds(node.SpanStart, node.SemicolonToken.Span.End);
            var result = this.tree.AddNode(parent, CSTags.Namespace, this.Span(span));
            this.All(result, node.AttributeLists.Select(a => (SyntaxNodeOrToken)a));
            this.Tok(result, node.NamespaceKeyword);
            this.Any(result, node.Name);
            this.Tok(result, node.SemicolonToken);
            // The body slot is a synthetic node, so block and file-scoped namespaces have the same
            // slots.
            this.Syn(result, CSTags.NamespaceBody);
            // Externs, usings and members are added to the parent, beside the namespace node
            // rather than under it.
            this.All(parent, Items(node.Externs));
            this.All(parent, Items(node.Usings));
            this.All(parent, Items(node.Members));
        }

        private void AttributeList(Node parent, AttributeListSyntax node)
        {
            var result = this.Open(parent, CSTags.AttributeList, node);
            this.Tok(result, node.OpenBracketToken);
            // '[assembly: A]' has an AttributeTarget node. Without a target the slot is synthetic,
            // so the attributes always start at the third child.
            if (node.Target != null)
            {
                this.Generic(result, CSTags.AttributeTarget, node.Target);
            }
            else
            {
                this.Syn(result, CSTags.AttributeTarget);
            }

            this.All(result, Separated(node.Attributes));
            this.Tok(result, node.CloseBracketToken);
        }

        private void AttributeArgument(Node parent, AttributeArgumentSyntax node)
        {
            // A positional argument collapses into its expression, as in '[A(1)]'.
            if (node.NameEquals == null && node.NameColon == null)
            {
                this.Any(parent, node.Expression);
                return;
            }

            // 'Name = v' becomes a NamedAttributeArgument, and 'name: v' an Argument holding the
            // name and the colon.
            var result = this.Open(parent, node.NameEquals != null ? CSTags.NamedAttributeArgument : CSTags.Argument, node);
            if (node.NameEquals != null)
            {
                this.Any(result, node.NameEquals.Name);
                this.Tok(result, node.NameEquals.EqualsToken);
            }
            else
            {
                this.Children(result, node.NameColon);
            }

            this.Any(result, node.Expression);
        }

        private static bool IsTopLevel(SyntaxNode node)
        {
            // A type declared directly in the unit or in any namespace, block or file-scoped,
            // counts as top level; one inside another type does not. A type after 'namespace N;'
            // is top level even though its node sits beside the namespace node.
            return node.Parent == null || node.Parent is CompilationUnitSyntax || node.Parent is BaseNamespaceDeclarationSyntax;
        }

        private void Type(Node parent, TypeDeclarationSyntax node)
        {
            // Records fall under the default case and take the class tags unless they are record
            // structs.
            bool top = IsTopLevel(node);
            int tag;
            switch (node.Kind())
            {
                case SyntaxKind.InterfaceDeclaration:
                    tag = top ? CSTags.Interface : CSTags.NestedInterface;
                    break;
                case SyntaxKind.StructDeclaration:
                case SyntaxKind.RecordStructDeclaration:
                    tag = top ? CSTags.Struct : CSTags.NestedStruct;
                    break;
                default:
                    tag = top ? CSTags.Class : CSTags.NestedClass;
                    break;
            }

            // Slots are modifiers, the keyword, the extra keyword of 'record class' or 'record
            // struct', the name, type parameters, a record's parameter list when written, the base
            // list, constraints, the body and an optional semicolon.
            var result = this.Open(parent, tag, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.Keyword);
            var record = node as RecordDeclarationSyntax;
            if (record != null && record.ClassOrStructKeyword.RawKind != 0)
            {
                this.Tok(result, record.ClassOrStructKeyword);
            }

            this.Tok(result, node.Identifier);
            this.Opt(result, node.TypeParameterList, CSTags.TypeParameterList);
            if (node.ParameterList != null)
            {
                this.Any(result, node.ParameterList);
            }

            this.Opt(result, node.BaseList, CSTags.BaseList);
            this.Constraints(result, node.ConstraintClauses);
            this.Braced(result, CSTags.TypeBody, node, node.OpenBraceToken, Items(node.Members), node.CloseBraceToken);
            if (node.SemicolonToken.RawKind != 0)
            {
                this.Tok(result, node.SemicolonToken);
            }
        }

        private void Enum(Node parent, EnumDeclarationSyntax node)
        {
            // An enum fills the same slots as a type: its type-parameter slot is always synthetic
            // and its constraint slot is empty.
            var result = this.Open(parent, IsTopLevel(node) ? CSTags.Enum : CSTags.NestedEnum, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.EnumKeyword);
            this.Tok(result, node.Identifier);
            this.Syn(result, CSTags.TypeParameterList);
            this.Opt(result, node.BaseList, CSTags.BaseList);
            this.EmptyBefore(result, CSTags.ConstraintClauses);
            // Members go in with their commas, so 'enum E { A, B, }' gives A, ',', B, ','.
            this.Braced(result, CSTags.TypeBody, node, node.OpenBraceToken, Separated(node.Members), node.CloseBraceToken);
            if (node.SemicolonToken.RawKind != 0)
            {
                this.Tok(result, node.SemicolonToken);
            }
        }

        private void EnumMember(Node parent, EnumMemberDeclarationSyntax node)
        {
            // An enum member is laid out as a field: modifiers holding its attributes, a synthetic
            // type slot, then a VariableDeclarators node.
            var result = this.Open(parent, CSTags.Field, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Syn(result, CSTags.OtherConstruct);
            // The declarators span starts at the member name, leaving any attributes to the
            // Modifiers node.
            var declarators = this.tree.AddNode(result, CSTags.VariableDeclarators, this.Span(TextSpan.FromBounds(node.Identifier.SpanStart, node.Span.End)));
            // 'A' becomes a bare token under the declarators. 'A = 1' becomes a
            // VariableInitializer holding A, '=' and 1.
            if (node.EqualsValue == null)
            {
                this.Tok(declarators, node.Identifier);
            }
            else
            {
                var initialized = this.tree.AddNode(declarators, CSTags.VariableInitializer, this.Span(TextSpan.FromBounds(node.Identifier.SpanStart, node.Span.End)));
                this.Tok(initialized, node.Identifier);
                this.Tok(initialized, node.EqualsValue.EqualsToken);
                this.Any(initialized, node.EqualsValue.Value);
            }
        }

        /// <summary>
        /// An absent part right before a body: not synthetic but empty, at the end of the part before it,
        /// so that the brace of the body is placed with respect to the text before it.
        /// </summary>
        private void EmptyBefore(Node parent, int tag)
        {
            // Walks back from the last child past every node that does not textually exist, such
            // as synthetic ones.
            Node previous = this.tree.GetLastChildNode(parent);
            while (previous != Node.None && !this.tree.DoesTextuallyExist(previous, true))
            {
                previous = this.tree.GetLeftSisterNode(previous);
            }

            // When every earlier child is synthetic, or there are none, the part is synthetic too.
            if (previous == Node.None)
            {
                this.Syn(parent, tag);
                return;
            }

            // Otherwise a zero-width node sits where the last real part ends. In 'enum E { }' the
            // walk skips the synthetic type-parameter slot, and the base-list slot when that is
            // synthetic, and lands on E.
            var end = this.tree.GetEndLocation(previous);
            this.tree.AddNode(parent, tag, new CodeSpan(end, end));
        }

        /// <summary>
        /// The constraint clauses; when there are none, an empty part if placeholder is set (the part before
        /// a type's body), else nothing (a method's body then follows its parameters).
        /// </summary>
        private void Constraints(Node parent, SyntaxList<TypeParameterConstraintClauseSyntax> clauses, bool placeholder = true)
        {
            if (clauses.Count == 0)
            {
                // Types, enums and delegates take the default and get the empty part. Methods and
                // local functions pass false and get no slot at all.
                if (placeholder)
                {
                    this.EmptyBefore(parent, CSTags.ConstraintClauses);
                }

                return;
            }

            // Several 'where' clauses share one ConstraintClauses node, from the first clause's
            // start to the last one's end.
            var span = TextSpan.FromBounds(clauses.First().SpanStart, clauses.Last().Span.End);
            var result = this.tree.AddNode(parent, CSTags.ConstraintClauses, this.Span(span));
            this.All(result, Items(clauses));
        }

        private void Delegate(Node parent, DelegateDeclarationSyntax node)
        {
            // Slots are modifiers, the delegate keyword, the return type, the name, type
            // parameters, parameters, constraints and the semicolon.
            var result = this.Open(parent, IsTopLevel(node) ? CSTags.Delegate : CSTags.NestedDelegate, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.DelegateKeyword);
            this.Any(result, node.ReturnType);
            this.Tok(result, node.Identifier);
            this.Opt(result, node.TypeParameterList, CSTags.TypeParameterList);
            this.Any(result, node.ParameterList);
            this.Constraints(result, node.ConstraintClauses);
            this.Tok(result, node.SemicolonToken);
        }

        /// <summary>
        /// The name of a member, with the interface it implements explicitly.
        /// </summary>
        private void MemberName(Node parent, ExplicitInterfaceSpecifierSyntax explicitInterface, SyntaxToken name)
        {
            // A plain name is just its token.
            if (explicitInterface == null)
            {
                this.Tok(parent, name);
                return;
            }

            // 'void IDisposable.Dispose()' gives a QualifiedName from 'IDisposable' to 'Dispose',
            // holding the specifier's children (name and dot) and then the member name.
            var result = this.tree.AddNode(parent, CSTags.QualifiedName, this.Span(TextSpan.FromBounds(explicitInterface.SpanStart, name.Span.End)));
            this.Children(result, explicitInterface);
            this.Tok(result, name);
        }

        /// <summary>
        /// The body of a member: a block, or an expression body and its semicolon, or the semicolon.
        /// </summary>
        private void Body(Node parent, BlockSyntax body, ArrowExpressionClauseSyntax expressionBody, SyntaxToken semicolon)
        {
            // A block body takes precedence; an arrow body is added only when there is no block.
            if (body != null)
            {
                this.Any(parent, body);
            }
            else if (expressionBody != null)
            {
                this.Any(parent, expressionBody);
            }

            // A semicolon follows an arrow body ('=> x;') or stands alone for a member without a
            // body ('void M();').
            if (semicolon.RawKind != 0)
            {
                this.Tok(parent, semicolon);
            }
            else if (body == null && expressionBody == null)
            {
                // With neither a body nor a semicolon token, the body slot is a synthetic Block.
                this.Syn(parent, CSTags.Block);
            }
        }

        private void Method(Node parent, MethodDeclarationSyntax node)
        {
            // Slots are modifiers, the return type, the name (qualified for explicit
            // implementations), type parameters, parameters, constraints only when written, and
            // the body.
            var result = this.Open(parent, CSTags.Method, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Any(result, node.ReturnType);
            this.MemberName(result, node.ExplicitInterfaceSpecifier, node.Identifier);
            this.Opt(result, node.TypeParameterList, CSTags.TypeParameterList);
            this.Any(result, node.ParameterList);
            this.Constraints(result, node.ConstraintClauses, false);
            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void LocalFunction(Node parent, LocalFunctionStatementSyntax node)
        {
            // A local function uses the Method tag and slots but has no explicit interface. Any
            // marks its node as a statement.
            var result = this.Open(parent, CSTags.Method, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Any(result, node.ReturnType);
            this.Tok(result, node.Identifier);
            this.Opt(result, node.TypeParameterList, CSTags.TypeParameterList);
            this.Any(result, node.ParameterList);
            this.Constraints(result, node.ConstraintClauses, false);
            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void Constructor(Node parent, ConstructorDeclarationSyntax node)
        {
            // A static constructor gets its own tag and, since it cannot chain to base or this, no
            // initializer slot.
            bool isStatic = node.Modifiers.Any(SyntaxKind.StaticKeyword);
            var result = this.Open(parent, isStatic ? CSTags.StaticConstructor : CSTags.Constructor, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.Identifier);
            // The type-parameter slot is synthetic, since constructors take none, which keeps the
            // slot that methods have.
            this.Syn(result, CSTags.TypeParameterList);
            this.Any(result, node.ParameterList);
            if (node.Initializer != null)
            {
                this.Any(result, node.Initializer);
            }
            else if (!isStatic)
            {
                // An instance constructor without ': base(...)' or ': this(...)' gets a synthetic
                // initializer slot.
                this.Syn(result, CSTags.ConstructorInitializer);
            }

            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void Destructor(Node parent, DestructorDeclarationSyntax node)
        {
            // Slots are modifiers, '~', the name, parameters and the body.
            var result = this.Open(parent, CSTags.Destructor, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.TildeToken);
            this.Tok(result, node.Identifier);
            this.Any(result, node.ParameterList);
            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void OperatorDeclaration(Node parent, OperatorDeclarationSyntax node)
        {
            // 'public static C operator +(C a, C b)' gives modifiers, the return type, 'operator',
            // '+', parameters and the body.
            var result = this.Open(parent, CSTags.Operator, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Any(result, node.ReturnType);
            this.Tok(result, node.OperatorKeyword);
            this.Tok(result, node.OperatorToken);
            this.Any(result, node.ParameterList);
            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void ConversionOperator(Node parent, ConversionOperatorDeclarationSyntax node)
        {
            // 'public static implicit operator int(C c)' gives modifiers, 'implicit', 'operator',
            // the target type, parameters and the body.
            var result = this.Open(parent, CSTags.ConversionOperator, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.ImplicitOrExplicitKeyword);
            this.Tok(result, node.OperatorKeyword);
            this.Any(result, node.Type);
            this.Any(result, node.ParameterList);
            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void Field(Node parent, BaseFieldDeclarationSyntax node)
        {
            var result = this.Open(parent, CSTags.Field, node);
            var eventField = node as EventFieldDeclarationSyntax;
            // For 'public event EventHandler E;' the event keyword is passed as an extra so it
            // joins the Modifiers node. Plain fields pass a default token, which Modifiers drops.
            this.Modifiers(result, node.AttributeLists, node.Modifiers, eventField != null ? eventField.EventKeyword : default(SyntaxToken));
            this.Any(result, node.Declaration.Type);
            this.Declarators(result, node.Declaration);
            this.Tok(result, node.SemicolonToken);
        }

        private void Declarators(Node parent, VariableDeclarationSyntax declaration)
        {
            // A declaration with no declarators, which only broken code has, gives a synthetic
            // slot.
            if (declaration.Variables.Count == 0)
            {
                this.Syn(parent, CSTags.VariableDeclarators);
                return;
            }

            // 'int a, b = 1;' gives one VariableDeclarators node from 'a' to '1', holding a, ','
            // and the initializer of b.
            var span = TextSpan.FromBounds(declaration.Variables.First().SpanStart, declaration.Variables.Last().Span.End);
            var result = this.tree.AddNode(parent, CSTags.VariableDeclarators, this.Span(span));
            this.All(result, Separated(declaration.Variables));
        }

        private void Declarator(Node parent, VariableDeclaratorSyntax node)
        {
            // A declarator with no initializer and no brackets is just its name token.
            if (node.Initializer == null && node.ArgumentList == null)
            {
                this.Tok(parent, node.Identifier);
                return;
            }

            var result = this.Open(parent, CSTags.VariableInitializer, node);
            this.Tok(result, node.Identifier);
            // The bracketed list is the size of a fixed buffer, as in 'fixed int buf[10];'.
            if (node.ArgumentList != null)
            {
                this.Any(result, node.ArgumentList);
            }

            if (node.Initializer != null)
            {
                this.Tok(result, node.Initializer.EqualsToken);
                this.Any(result, node.Initializer.Value);
            }
        }

        /// <summary>
        /// A local declaration (also the one of a for, using or fixed header, without a semicolon).
        /// </summary>
        private void Declaration(Node parent, VariableDeclarationSyntax declaration, SyntaxToken semicolon, LocalDeclarationStatementSyntax statement)
        {
            SyntaxNode whole = (SyntaxNode)statement ?? declaration;
            // The end is the later of the construct's end and the semicolon's. In a for header the
            // declaration stops before ';', so 'for (int i = 0; ...' yields a LocalDeclaration
            // spanning 'int i = 0;'. A missing or absent semicolon leaves the end unchanged.
            int end = semicolon.RawKind != 0 && !semicolon.IsMissing ? System.Math.Max(whole.Span.End, semicolon.Span.End) : whole.Span.End;
            var result = this.tree.AddNode(parent, CSTags.LocalDeclaration, this.Span(TextSpan.FromBounds(whole.SpanStart, end)));
            if (statement != null)
            {
                // A statement's modifiers include await and using, as in 'await using var s =
                // Open();'.
                this.Modifiers(result, statement.AttributeLists, statement.Modifiers, statement.AwaitKeyword, statement.UsingKeyword);
            }
            else
            {
                // Header declarations have no modifiers, so the slot is synthetic.
                this.Syn(result, CSTags.Modifiers);
            }

            this.Any(result, declaration.Type);
            this.Declarators(result, declaration);
            // Declarations from using or fixed headers pass a default token here and get no
            // semicolon.
            if (semicolon.RawKind != 0)
            {
                this.Tok(result, semicolon);
            }
        }

        private void Property(Node parent, BasePropertyDeclarationSyntax node)
        {
            var indexer = node as IndexerDeclarationSyntax;
            // Indexers get their own tag, while properties and events share Property.
            var result = this.Open(parent, indexer != null ? CSTags.Indexer : CSTags.Property, node);
            var eventDeclaration = node as EventDeclarationSyntax;
            // The event keyword of 'event EventHandler E { add {} remove {} }' joins the
            // modifiers, as it does for event fields.
            this.Modifiers(result, node.AttributeLists, node.Modifiers, eventDeclaration != null ? eventDeclaration.EventKeyword : default(SyntaxToken));
            this.Any(result, node.Type);
            if (indexer != null)
            {
                // An indexer's name slot is its this keyword, qualified for an explicit
                // implementation such as 'int IList.this[int i]'.
                this.MemberName(result, indexer.ExplicitInterfaceSpecifier, indexer.ThisKeyword);
                this.Any(result, indexer.ParameterList);
                // After the parameters comes the accessor-list slot, filled through Opt when
                // absent. The arrow body and semicolon follow only when written.
                this.Opt(result, indexer.AccessorList, CSTags.AccessorList);
                if (indexer.ExpressionBody != null)
                {
                    this.Any(result, indexer.ExpressionBody);
                }

                if (indexer.SemicolonToken.RawKind != 0)
                {
                    this.Tok(result, indexer.SemicolonToken);
                }

                return;
            }

            var property = node as PropertyDeclarationSyntax;
            if (property != null)
            {
                // A property follows the same order: name, accessor-list slot, then an arrow body
                // and semicolon only when written.
                this.MemberName(result, property.ExplicitInterfaceSpecifier, property.Identifier);
                this.Opt(result, property.AccessorList, CSTags.AccessorList);
                if (property.ExpressionBody != null)
                {
                    this.Any(result, property.ExpressionBody);
                }

                if (property.Initializer != null)
                {
                    // '{ get; } = 5;' adds the initializer's '=' and value as direct children,
                    // then the semicolon.
                    this.Children(result, property.Initializer);
                }

                if (property.SemicolonToken.RawKind != 0)
                {
                    this.Tok(result, property.SemicolonToken);
                }

                return;
            }

            // Only events reach here, since Construct sends just properties, events and indexers
            // to this method.
            this.MemberName(result, eventDeclaration.ExplicitInterfaceSpecifier, eventDeclaration.Identifier);
            this.Opt(result, eventDeclaration.AccessorList, CSTags.AccessorList);
            if (eventDeclaration.SemicolonToken.RawKind != 0)
            {
                this.Tok(result, eventDeclaration.SemicolonToken);
            }
        }

        private void Accessor(Node parent, AccessorDeclarationSyntax node)
        {
            // Slots are modifiers, the accessor keyword, then the body. 'get;' adds its semicolon,
            // and 'get => x;' adds the arrow body and the semicolon.
            var result = this.Open(parent, CSTags.Accessor, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            this.Tok(result, node.Keyword);
            this.Body(result, node.Body, node.ExpressionBody, node.SemicolonToken);
        }

        private void Parameter(Node parent, ParameterSyntax node)
        {
            var result = this.Open(parent, CSTags.Parameter, node);
            this.Modifiers(result, node.AttributeLists, node.Modifiers);
            // The type slot goes through Opt because a parameter of an implicitly typed lambda, as
            // in '(x, y) => x', has no type.
            this.Opt(result, node.Type, CSTags.OtherConstruct);
            this.Tok(result, node.Identifier);
            // A default value '= 3' adds its '=' and value directly.
            if (node.Default != null)
            {
                this.Children(result, node.Default);
            }
        }

        private void If(Node parent, IfStatementSyntax node)
        {
            // Slots are if, '(', the condition, ')', the statement, the else keyword and the else
            // statement. 'else if' nests the second IfStatement in the last slot.
            var result = this.Open(parent, CSTags.IfStatement, node);
            this.Tok(result, node.IfKeyword);
            this.Tok(result, node.OpenParenToken);
            this.Any(result, node.Condition);
            this.Tok(result, node.CloseParenToken);
            this.Any(result, node.Statement);
            if (node.Else != null)
            {
                this.Tok(result, node.Else.ElseKeyword);
                this.Any(result, node.Else.Statement);
            }
            else
            {
                // Without an else, both else slots are synthetic, so they exist whether or not
                // else is written.
                this.Syn(result, CSTags.ElseKeyword);
                this.Syn(result, CSTags.Block);
            }
        }

        private void For(Node parent, ForStatementSyntax node)
        {
            // Slots are for, '(', the initializer part, the condition part, the incrementor part,
            // ')' and the statement.
            var result = this.Open(parent, CSTags.ForStatement, node);
            this.Tok(result, node.ForKeyword);
            this.Tok(result, node.OpenParenToken);

            if (node.Declaration != null)
            {
                // A declared initializer wraps a LocalDeclaration in a ForInitializer node
                // spanning the declaration and the first semicolon, or the declaration alone when
                // the semicolon is missing.
                var span = TextSpan.FromBounds(node.Declaration.SpanStart, node.FirstSemicolonToken.IsMissing ? node.Declaration.Span.End : node.FirstSemicolonToken.Span.End);
                var initializer = this.tree.AddNode(result, CSTags.ForInitializer, this.Span(span));
                this.Declaration(initializer, node.Declaration, node.FirstSemicolonToken, null);
            }
            else
            {
                // Expression initializers such as 'i = 0, j = 1' go in with their commas and the
                // first semicolon.
                this.ForPart(result, CSTags.ForInitializer, Separated(node.Initializers).ToList(), node.FirstSemicolonToken);
            }

            var condition = new List<SyntaxNodeOrToken>();
            if (node.Condition != null)
            {
                condition.Add(node.Condition);
            }

            // The condition part holds the condition and the second semicolon. 'for (;;)' gives an
            // initializer part and a condition part that each hold a lone ';'.
            this.ForPart(result, CSTags.ForCondition, condition, node.SecondSemicolonToken);
            // Incrementors also take the ForCondition tag and have no semicolon; with none, the
            // part is synthetic.
            this.ForPart(result, CSTags.ForCondition, Separated(node.Incrementors).ToList(), default(SyntaxToken));
            this.Tok(result, node.CloseParenToken);
            this.Any(result, node.Statement);
        }

        private void ForPart(Node parent, int tag, List<SyntaxNodeOrToken> items, SyntaxToken semicolon)
        {
            // Adds the semicolon that ends the part. The list is changed in place, so each caller
            // passes a fresh one.
            if (semicolon.RawKind != 0 && !semicolon.IsMissing)
            {
                items.Add(semicolon);
            }

            // Items with empty spans, such as missing tokens or missing expressions in broken
            // code, are dropped before the span is taken.
            items.RemoveAll(item => item.Span.IsEmpty);
            if (items.Count == 0)
            {
                this.Syn(parent, tag);
                return;
            }

            // For 'i < n;' the part spans from 'i' to ';'.
            var span = TextSpan.FromBounds(items[0].SpanStart, items[items.Count - 1].Span.End);
            var result = this.tree.AddNode(parent, tag, this.Span(span));
            this.All(result, items);
        }

        private void ForEach(Node parent, CommonForEachStatementSyntax node)
        {
            var result = this.Open(parent, CSTags.ForEachStatement, node);
            // 'await foreach' keeps its await token first, which shifts the other slots by one.
            if (node.AwaitKeyword.RawKind != 0)
            {
                this.Tok(result, node.AwaitKeyword);
            }

            this.Tok(result, node.ForEachKeyword);
            this.Tok(result, node.OpenParenToken);
            // Slots after '(' are synthetic modifiers, the type, the variable name, a synthetic
            // OtherConstruct, 'in', the collection, ')' and the statement.
            this.Syn(result, CSTags.Modifiers);
            var typed = node as ForEachStatementSyntax;
            if (typed != null)
            {
                this.Any(result, typed.Type);
                this.Tok(result, typed.Identifier);
            }
            else
            {
                // 'foreach (var (a, b) in pairs)' has one variable node in place of the type and
                // no name token, so the name slot is synthetic.
                this.Any(result, ((ForEachVariableStatementSyntax)node).Variable);
                this.Syn(result, CSTags.Identifier);
            }

            this.Syn(result, CSTags.OtherConstruct);
            this.Tok(result, node.InKeyword);
            this.Any(result, node.Expression);
            this.Tok(result, node.CloseParenToken);
            this.Any(result, node.Statement);
        }

        private void Switch(Node parent, SwitchStatementSyntax node)
        {
            var result = this.Open(parent, CSTags.SwitchStatement, node);
            this.Tok(result, node.SwitchKeyword);
            // The parentheses are absent when the expression is a tuple, as in 'switch (a, b)', so
            // each becomes a synthetic slot.
            this.Opt(result, node.OpenParenToken, CSTags.OpenParenthesis);
            this.Any(result, node.Expression);
            this.Opt(result, node.CloseParenToken, CSTags.CloseParenthesis);
            var sections = new List<SyntaxNodeOrToken>();
            // Sections are flattened: 'case 1: case 2: f(); break;' adds two labels, then two
            // statements, directly to one Block, with no node per section.
            foreach (var section in node.Sections)
            {
                sections.AddRange(Items(section.Labels));
                sections.AddRange(Items(section.Statements));
            }

            this.Braced(result, CSTags.Block, node, node.OpenBraceToken, sections, node.CloseBraceToken);
        }

        private void Catch(Node parent, CatchClauseSyntax node)
        {
            var result = this.Open(parent, CSTags.CatchClause, node);
            this.Tok(result, node.CatchKeyword);
            // 'catch (IOException e)' adds '(', the type, the name and ')' directly. A bare
            // 'catch' adds neither a declaration nor a placeholder.
            if (node.Declaration != null)
            {
                this.Children(result, node.Declaration);
            }

            if (node.Filter != null)
            {
                // A 'when (...)' filter is one node before the block.
                this.Any(result, node.Filter);
            }

            this.Any(result, node.Block);
        }

        /// <summary>
        /// A conditional expression is an infix node of the condition and the part from the question mark on.
        /// </summary>
        private void Conditional(Node parent, ConditionalExpressionSyntax node)
        {
            // 'a ? b : c' gives Binary [a, ConditionalPart ['?', b, ':', c]], with the part
            // spanning from '?' to the end of c.
            var result = this.Open(parent, CSTags.Binary, node);
            this.Any(result, node.Condition);
            var part = this.tree.AddNode(result, CSTags.ConditionalPart, this.Span(TextSpan.FromBounds(node.QuestionToken.SpanStart, node.Span.End)));
            this.Tok(part, node.QuestionToken);
            this.Any(part, node.WhenTrue);
            this.Tok(part, node.ColonToken);
            this.Any(part, node.WhenFalse);
        }

        private void ObjectCreation(Node parent, BaseObjectCreationExpressionSyntax node)
        {
            var result = this.Open(parent, CSTags.ObjectCreation, node);
            // Slots are new, the type, the argument list and the initializer. 'new C { X = 1 }'
            // gets an argument-list slot filled by Opt, and 'new()' gets a type slot filled the
            // same way.
            this.Tok(result, node.NewKeyword);
            var explicitCreation = node as ObjectCreationExpressionSyntax;
            this.Opt(result, explicitCreation != null ? explicitCreation.Type : null, CSTags.OtherConstruct);
            this.Opt(result, node.ArgumentList, CSTags.ArgumentList);
            this.Opt(result, node.Initializer, CSTags.ObjectInitializer);
        }

        private void Query(Node parent, QueryExpressionSyntax node)
        {
            var result = this.Open(parent, CSTags.Query, node);
            this.Any(result, node.FromClause);
            // Each pass adds one body's clauses and its select or group, then moves on to the
            // continuation's body. 'from x in xs select x into y where y > 0 select y' becomes one
            // flat Query.
            for (var body = node.Body; body != null; body = body.Continuation != null ? body.Continuation.Body : null)
            {
                this.All(result, Items(body.Clauses));
                this.Any(result, body.SelectOrGroup);
                if (body.Continuation != null)
                {
                    var continuation = body.Continuation;
                    // The 'into y' part is a QueryClause node of its own, from 'into' to the name;
                    // the continuation's body follows it.
                    var span = TextSpan.FromBounds(continuation.IntoKeyword.SpanStart, continuation.Identifier.Span.End);
                    var into = this.tree.AddNode(result, CSTags.QueryClause, this.Span(span));
                    this.Tok(into, continuation.IntoKeyword);
                    this.Tok(into, continuation.Identifier);
                }
            }
        }

        #endregion

        #region Tokens

        /// <summary>
        /// Maps a token to its tag. Most punctuation and common keywords have a tag of their own,
        /// and some share one.
        /// </summary>
        private static int TokenTag(SyntaxToken token)
        {
            switch (token.Kind())
            {
                case SyntaxKind.IdentifierToken: return CSTags.Identifier;
                case SyntaxKind.NumericLiteralToken: return CSTags.NumericLiteral;
                case SyntaxKind.StringLiteralToken:
                case SyntaxKind.SingleLineRawStringLiteralToken:
                case SyntaxKind.MultiLineRawStringLiteralToken:
                case SyntaxKind.Utf8StringLiteralToken:
                    return CSTags.StringLiteral;
                case SyntaxKind.CharacterLiteralToken: return CSTags.CharLiteral;
                case SyntaxKind.EqualsToken: return CSTags.Assign;
                case SyntaxKind.PlusEqualsToken: return CSTags.AddAssign;
                case SyntaxKind.MinusEqualsToken: return CSTags.SubtractAssign;
                // '*=', '/=' and '%=' all map to MultiplyAssign.
                case SyntaxKind.AsteriskEqualsToken:
                case SyntaxKind.SlashEqualsToken:
                case SyntaxKind.PercentEqualsToken:
                    return CSTags.MultiplyAssign;
                case SyntaxKind.AmpersandEqualsToken: return CSTags.AndAssign;
                case SyntaxKind.BarEqualsToken: return CSTags.OrAssign;
                case SyntaxKind.CaretEqualsToken: return CSTags.ExclusiveOrAssign;
                case SyntaxKind.LessThanLessThanEqualsToken: return CSTags.LeftShiftAssign;
                case SyntaxKind.GreaterThanGreaterThanEqualsToken: return CSTags.RightShiftAssign;
                case SyntaxKind.GreaterThanGreaterThanGreaterThanEqualsToken: return CSTags.UnsignedRightShiftAssign;
                case SyntaxKind.QuestionQuestionEqualsToken: return CSTags.CoalesceAssign;
                case SyntaxKind.EqualsEqualsToken: return CSTags.Equal;
                case SyntaxKind.AsteriskToken: return CSTags.Asterisk;
                case SyntaxKind.PlusToken: return CSTags.Plus;
                case SyntaxKind.ExclamationToken: return CSTags.Exclamation;
                case SyntaxKind.TildeToken: return CSTags.Tilde;
                case SyntaxKind.PlusPlusToken: return CSTags.PlusPlus;
                case SyntaxKind.MinusMinusToken: return CSTags.MinusMinus;
                case SyntaxKind.QuestionToken: return CSTags.Question;
                case SyntaxKind.MinusToken: return CSTags.Minus;
                case SyntaxKind.ColonColonToken: return CSTags.ColonColon;
                case SyntaxKind.MinusGreaterThanToken: return CSTags.Arrow;
                case SyntaxKind.SlashToken: return CSTags.Slash;
                case SyntaxKind.ColonToken: return CSTags.Colon;
                case SyntaxKind.PercentToken: return CSTags.Percent;
                case SyntaxKind.OpenBracketToken: return CSTags.OpenBracket;
                case SyntaxKind.CloseBracketToken: return CSTags.CloseBracket;
                case SyntaxKind.ExclamationEqualsToken: return CSTags.NotEqual;
                case SyntaxKind.AmpersandToken: return CSTags.Ampersand;
                case SyntaxKind.BarToken: return CSTags.Bar;
                case SyntaxKind.AmpersandAmpersandToken: return CSTags.AmpersandAmpersand;
                case SyntaxKind.CaretToken: return CSTags.Caret;
                case SyntaxKind.BarBarToken: return CSTags.BarBar;
                case SyntaxKind.LessThanToken: return CSTags.LessThan;
                case SyntaxKind.LessThanEqualsToken: return CSTags.LessThanEqual;
                case SyntaxKind.LessThanLessThanToken: return CSTags.LessThanLessThan;
                case SyntaxKind.GreaterThanToken: return CSTags.GreaterThan;
                case SyntaxKind.GreaterThanEqualsToken: return CSTags.GreaterThanEqual;
                case SyntaxKind.GreaterThanGreaterThanToken: return CSTags.GreaterThanGreaterThan;
                case SyntaxKind.GreaterThanGreaterThanGreaterThanToken: return CSTags.GreaterThanGreaterThanGreaterThan;
                case SyntaxKind.EqualsGreaterThanToken: return CSTags.Lambda;
                case SyntaxKind.OpenBraceToken: return CSTags.OpenBrace;
                case SyntaxKind.CloseBraceToken: return CSTags.CloseBrace;
                case SyntaxKind.OpenParenToken: return CSTags.OpenParenthesis;
                case SyntaxKind.CloseParenToken: return CSTags.CloseParenthesis;
                case SyntaxKind.SemicolonToken: return CSTags.Semicolon;
                case SyntaxKind.CommaToken: return CSTags.Comma;
                case SyntaxKind.DotToken: return CSTags.Dot;
                case SyntaxKind.QuestionQuestionToken: return CSTags.QuestionQuestion;
                case SyntaxKind.ElseKeyword: return CSTags.ElseKeyword;
                case SyntaxKind.ForKeyword: return CSTags.ForKeyword;
                case SyntaxKind.WhileKeyword: return CSTags.WhileKeyword;
                case SyntaxKind.DoKeyword: return CSTags.DoKeyword;
                case SyntaxKind.SwitchKeyword: return CSTags.SwitchKeyword;
                case SyntaxKind.CaseKeyword: return CSTags.CaseKeyword;
                case SyntaxKind.DefaultKeyword: return CSTags.DefaultKeyword;
                case SyntaxKind.BreakKeyword: return CSTags.BreakKeyword;
                case SyntaxKind.NewKeyword: return CSTags.NewKeyword;
                case SyntaxKind.LockKeyword: return CSTags.LockKeyword;
                case SyntaxKind.ForEachKeyword: return CSTags.ForEachKeyword;
                case SyntaxKind.CatchKeyword: return CSTags.CatchKeyword;
                case SyntaxKind.TryKeyword: return CSTags.TryKeyword;
                case SyntaxKind.FinallyKeyword: return CSTags.FinallyKeyword;
                case SyntaxKind.ReturnKeyword: return CSTags.ReturnKeyword;
                case SyntaxKind.InKeyword: return CSTags.InKeyword;
                case SyntaxKind.IfKeyword: return CSTags.IfKeyword;
                case SyntaxKind.PublicKeyword: return CSTags.PublicKeyword;
                case SyntaxKind.PrivateKeyword: return CSTags.PrivateKeyword;
                case SyntaxKind.ProtectedKeyword: return CSTags.ProtectedKeyword;
                case SyntaxKind.InternalKeyword: return CSTags.InternalKeyword;
                case SyntaxKind.StaticKeyword: return CSTags.StaticKeyword;
                case SyntaxKind.ReadOnlyKeyword: return CSTags.ReadonlyKeyword;
                case SyntaxKind.ConstKeyword: return CSTags.ConstKeyword;
                case SyntaxKind.ClassKeyword: return CSTags.ClassKeyword;
                case SyntaxKind.StructKeyword: return CSTags.StructKeyword;
                case SyntaxKind.InterfaceKeyword: return CSTags.InterfaceKeyword;
                case SyntaxKind.EnumKeyword: return CSTags.EnumKeyword;
                case SyntaxKind.NamespaceKeyword: return CSTags.NamespaceKeyword;
                case SyntaxKind.UsingKeyword: return CSTags.UsingKeyword;
                case SyntaxKind.DelegateKeyword: return CSTags.DelegateKeyword;
                case SyntaxKind.ThisKeyword: return CSTags.ThisKeyword;
                case SyntaxKind.BaseKeyword: return CSTags.BaseKeyword;
                case SyntaxKind.CheckedKeyword: return CSTags.CheckedKeyword;
                case SyntaxKind.UncheckedKeyword: return CSTags.UncheckedKeyword;
                case SyntaxKind.FixedKeyword: return CSTags.FixedKeyword;
                case SyntaxKind.ThrowKeyword: return CSTags.ThrowKeyword;
                case SyntaxKind.EventKeyword: return CSTags.EventKeyword;
                case SyntaxKind.OperatorKeyword: return CSTags.OperatorKeyword;
                case SyntaxKind.TypeOfKeyword: return CSTags.TypeOfKeyword;
                case SyntaxKind.SizeOfKeyword: return CSTags.SizeOfKeyword;
                case SyntaxKind.WhereKeyword: return CSTags.WhereKeyword;
                // The accessor keywords get, set, init, add and remove share AccessorKeyword.
                case SyntaxKind.GetKeyword:
                case SyntaxKind.SetKeyword:
                case SyntaxKind.InitKeyword:
                case SyntaxKind.AddKeyword:
                case SyntaxKind.RemoveKeyword:
                    return CSTags.AccessorKeyword;
                // Modifiers without a tag of their own, such as abstract or async, share
                // OtherModifierKeyword.
                case SyntaxKind.AbstractKeyword:
                case SyntaxKind.VirtualKeyword:
                case SyntaxKind.OverrideKeyword:
                case SyntaxKind.SealedKeyword:
                case SyntaxKind.ExternKeyword:
                case SyntaxKind.UnsafeKeyword:
                case SyntaxKind.VolatileKeyword:
                case SyntaxKind.AsyncKeyword:
                case SyntaxKind.PartialKeyword:
                case SyntaxKind.RequiredKeyword:
                    return CSTags.OtherModifierKeyword;
            }

            // Any other reserved or contextual keyword kind, such as 'int' or 'ref', becomes
            // OtherKeyword.
            if (SyntaxFacts.IsKeywordKind(token.Kind()))
            {
                return CSTags.OtherKeyword;
            }

            // Any remaining token, such as '..', becomes OtherToken.
            return CSTags.OtherToken;
        }

        #endregion

        #region Comments and preprocessor lines

        private void BuildTriviaTrees(CompilationUnitSyntax root, SyntaxTree comments, SyntaxTree preprocessor)
        {
            // Open regions are kept on a stack whose bottom is the preprocessor root, so
            // directives and disabled text go under the innermost open region.
            var containers = new Stack<Node>();
            containers.Push(preprocessor.GetRootNode());
            // Structured trivia is not entered, so each directive and each documentation comment
            // is read as one piece.
            foreach (var trivia in root.DescendantTrivia(descendIntoTrivia: false))
            {
                switch (trivia.Kind())
                {
                    case SyntaxKind.SingleLineCommentTrivia:
                        // All comment nodes are flat children of the comments root, in text order.
                        comments.AddNode(comments.GetRootNode(), CSTags.LineComment, this.Span(trivia.Span));
                        break;
                    case SyntaxKind.MultiLineCommentTrivia:
                        comments.AddNode(comments.GetRootNode(), CSTags.BlockComment, this.Span(trivia.Span));
                        break;
                    case SyntaxKind.MultiLineDocumentationCommentTrivia:
                        comments.AddNode(comments.GetRootNode(), CSTags.BlockComment, this.Span(this.WithoutLineBreaks(trivia.FullSpan)), NodeKinds.DocComment);
                        break;
                    case SyntaxKind.SingleLineDocumentationCommentTrivia:
                        // A run of '///' lines gets one node per line.
                        this.DocumentationLines(comments, trivia.FullSpan);
                        break;
                    case SyntaxKind.DisabledTextTrivia:
                        // Text skipped by '#if' is trimmed of its trailing line breaks, and text
                        // made only of line breaks adds nothing.
                        var disabled = this.WithoutLineBreaks(trivia.Span);
                        if (!disabled.IsEmpty)
                        {
                            preprocessor.AddNode(containers.Peek(), CSTags.DisabledText, this.Span(disabled));
                        }

                        break;
                    case SyntaxKind.RegionDirectiveTrivia:
                        // '#region A' opens a Region node holding a RegionDirective child of the
                        // same span. The region becomes the container for what follows.
                        var directive = this.Span(this.WithoutLineBreaks(trivia.Span));
                        var region = preprocessor.AddNode(containers.Peek(), CSTags.Region, directive);
                        preprocessor.AddNode(region, CSTags.RegionDirective, directive);
                        containers.Push(region);
                        break;
                    case SyntaxKind.EndRegionDirectiveTrivia:
                        var end = this.Span(this.WithoutLineBreaks(trivia.Span));
                        // A matched '#endregion' is added inside the innermost region, which is
                        // popped. Its span is widened from its directive to the end of this line,
                        // so it covers both directives and everything between.
                        if (containers.Count > 1)
                        {
                            var open = containers.Pop();
                            preprocessor.AddNode(open, CSTags.EndRegionDirective, end);
                            preprocessor.SetCodeSpan(open, new CodeSpan(preprocessor.GetStartLocation(open), end.EndLocation));
                        }
                        else
                        {
                            // An '#endregion' with no open region is added to the root, and
                            // nothing is popped. A region that is never closed keeps only its
                            // directive's span.
                            preprocessor.AddNode(containers.Peek(), CSTags.EndRegionDirective, end);
                        }

                        break;
                    default:
                        if (trivia.IsDirective)
                        {
                            preprocessor.AddNode(containers.Peek(), CSTags.OtherDirective, this.Span(this.WithoutLineBreaks(trivia.Span)));
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// A documentation comment of /// lines is a comment node a line.
        /// </summary>
        private void DocumentationLines(SyntaxTree comments, TextSpan span)
        {
            // The documentation trivia can run over several lines. The last line is found from the
            // position before the end, so a span ending right after a line break does not pull in
            // the next line.
            int first = this.text.Lines.GetLineFromPosition(span.Start).LineNumber;
            int last = this.text.Lines.GetLineFromPosition(span.End > span.Start ? span.End - 1 : span.Start).LineNumber;
            for (int line = first; line <= last; line++)
            {
                var lineSpan = this.text.Lines[line].Span;
                // The line is cut to the part inside the span, without its line break.
                var part = TextSpan.FromBounds(System.Math.Max(lineSpan.Start, span.Start), System.Math.Min(lineSpan.End, span.End));
                string content = this.text.ToString(part);
                // Lines without '///' are skipped.
                int start = content.IndexOf("///", System.StringComparison.Ordinal);
                if (start < 0)
                {
                    continue;
                }

                // The node runs from '///' to the last non-whitespace character. For '///
                // <summary>  ' it spans from the first slash to '>'.
                var comment = TextSpan.FromBounds(part.Start + start, part.Start + content.TrimEnd().Length);
                comments.AddNode(comments.GetRootNode(), CSTags.LineComment, this.Span(comment), NodeKinds.DocComment);
            }
        }

        #endregion
    }
}
