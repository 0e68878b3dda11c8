/*
 * Turns Visual Basic source text into three trees of the common language model: the code tree, the
 * comments tree and the preprocessor tree. Parse hands the compiler package's syntax tree to Any,
 * which dispatches on the node kind and recurses through Tok, Block, Construct, Select, Generic
 * and Children, each adding nodes under the parent it is given in text order. PlaceSyntheticNodes
 * runs once the code tree is complete, because it locates each empty part from its positioned left
 * sisters or its parent. The trivia trees are filled afterwards from the same compiler root, one
 * node per nonblank line.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Microsoft.CodeAnalysis.VisualBasic;
using Microsoft.CodeAnalysis.VisualBasic.Syntax;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using SyntaxTree = Telerik.JustCode.CommonLanguageModel.Core.SyntaxTree;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// Builds the trees of a Visual Basic file from the syntax tree of the VB compiler package. In the code
    /// tree a construct that holds statements keeps the parts of its opening statement as its own children,
    /// then the block of its statements, then its closing statement, so that the block is a sibling between
    /// the opening and the closing lines; an absent part is a synthetic node placed, empty, where it would be.
    /// Comments, directives and lines of disabled text are line nodes of the comments and preprocessor trees.
    /// </summary>
    internal class VBTreeBuilder : RoslynTreeBuilder
    {
        private static readonly ILanguage codeLanguage = new VBLanguage();
        private static readonly ILanguage commentsLanguage = new VBCommentsLanguage();
        private static readonly ILanguage preprocessorLanguage = new VBPreprocessorLanguage();

        private VBTreeBuilder(Model model, SourceText text)
            : base(model, text)
        {
        }

        /// <summary>
        /// The code, comments and preprocessor trees of the content, in the order in which they are formatted:
        /// the comment and directive lines that their formatters leave as written are taken from the code's indentation.
        /// </summary>
        public static List<SyntaxTree> Parse(Model model, FileEntry file, string content)
        {
            // A null content is parsed as empty text, so Parse still returns the three trees, each
            // with its root.
            var text = SourceText.From(content ?? string.Empty);
            // The compiler parser recovers from errors, so the root is a compilation unit even for
            // broken text, with absent tokens marked missing, which Token turns into synthetic
            // nodes.
            var root = (CompilationUnitSyntax)VisualBasicSyntaxTree.ParseText(text).GetRoot();
            var builder = new VBTreeBuilder(model, text);
            var whole = builder.Span(new TextSpan(0, text.Length));

            builder.tree = new SyntaxTree(model, file, codeLanguage, VBTags.CompilationUnit, whole);
            var code = builder.tree;
            // The root's children go straight under the code tree's root, which already stands for
            // the compilation unit; the end-of-file token is skipped so that it adds no empty
            // token node at the end.
            foreach (var child in root.ChildNodesAndTokens())
            {
                if (!child.IsKind(SyntaxKind.EndOfFileToken))
                {
                    builder.Any(code.GetRootNode(), child);
                }
            }

            // Must run after the whole code tree is built, because a synthetic node takes its
            // position from the nearest positioned sister to its left, or from the start of its
            // parent.
            builder.PlaceSyntheticNodes();

            // Both trivia trees share the code tree's span and have a TriviaRoot root whose only
            // children are Line nodes.
            var comments = new SyntaxTree(model, file, commentsLanguage, VBTags.TriviaRoot, whole);
            var preprocessor = new SyntaxTree(model, file, preprocessorLanguage, VBTags.TriviaRoot, whole);
            builder.BuildTriviaTrees(root, comments, preprocessor);

            return new List<SyntaxTree> { code, comments, preprocessor };
        }

        #region Building blocks

        /// <summary>
        /// Maps a token to its tag with TokenTag and adds the keyword and literal flags; for
        /// example `42` gets Literal with NodeKinds.Literal, and the Integer of `As Integer` gets
        /// Keyword with NodeKinds.Keyword.
        /// </summary>
        protected override Node Tok(Node parent, SyntaxToken token)
        {
            int tag = TokenTag(token);
            var kinds = NodeKinds.None;
            if (SyntaxFacts.IsKeywordKind(token.Kind()))
            {
                kinds |= NodeKinds.Keyword;
            }

            // True, False and Nothing are keyword tokens, so they get the Keyword tag and only the
            // keyword flag, not the literal flag.
            if (tag == VBTags.StringLiteral || tag == VBTags.Literal)
            {
                kinds |= NodeKinds.Literal;
            }

            // Only identifier tokens have their name registered in the model, by the token's
            // ValueText.
            return this.Token(parent, token, tag, kinds, token.IsKind(SyntaxKind.IdentifierToken));
        }

        /// <summary>
        /// The items as the children of a block node with the tag, or a synthetic block when there are none.
        /// </summary>
        private Node Block(Node parent, int tag, IEnumerable<SyntaxNode> items)
        {
            // Zero-width items, such as nodes the parser supplied for missing text, are dropped,
            // so a block never starts or ends at an empty item.
            var list = items.Where(item => !item.Span.IsEmpty).ToList();
            if (list.Count == 0)
            {
                // With nothing left the block is a synthetic node, positioned later by
                // PlaceSyntheticNodes, so the construct still has a block child between its
                // opening parts and its closing statement.
                return this.Syn(parent, tag);
            }

            // The block runs from the first kept item's start to the last one's end, leaving out
            // the trivia before the first statement and after the last.
            var span = TextSpan.FromBounds(list[0].SpanStart, list[list.Count - 1].Span.End);
            var block = this.tree.AddNode(parent, tag, this.Span(span), NodeKinds.Block);
            foreach (var item in list)
            {
                this.Any(block, item);
            }

            return block;
        }

        /// <summary>
        /// A construct of an opening statement, its block and its closing statement.
        /// </summary>
        private Node Construct(Node parent, int tag, SyntaxNode node, SyntaxNode opening, int blockTag, IEnumerable<SyntaxNode> items, SyntaxNode closing)
        {
            // The construct spans the whole compiler node; the opening statement gets no node of
            // its own, its tokens and parts become direct children ahead of the block.
            var result = this.Open(parent, tag, node);
            this.Children(result, opening);
            this.Block(result, blockTag, items);
            // A null closing is passed for parts without a closing statement of their own, such as
            // ElseIf, Else, Catch and Finally; a closing that exists but is empty becomes a
            // synthetic EndStatement through Opt.
            if (closing != null)
            {
                this.Opt(result, closing, VBTags.EndStatement);
            }

            return result;
        }

        #endregion

        #region Constructs

        protected override void Any(Node parent, SyntaxNode node)
        {
            switch (node.Kind())
            {
                // A name is a single token, so it adds a token node with no construct around it.
                case SyntaxKind.IdentifierName:
                    this.Tok(parent, ((IdentifierNameSyntax)node).Identifier);
                    return;
                // Each of these expressions is one token, so its first token stands for the whole
                // node and `Nothing` or `Me` adds no extra level.
                case SyntaxKind.PredefinedType:
                case SyntaxKind.NumericLiteralExpression:
                case SyntaxKind.StringLiteralExpression:
                case SyntaxKind.CharacterLiteralExpression:
                case SyntaxKind.DateLiteralExpression:
                case SyntaxKind.TrueLiteralExpression:
                case SyntaxKind.FalseLiteralExpression:
                case SyntaxKind.NothingLiteralExpression:
                case SyntaxKind.MeExpression:
                case SyntaxKind.MyBaseExpression:
                case SyntaxKind.MyClassExpression:
                    this.Tok(parent, node.GetFirstToken());
                    return;
                // These are not split into parts: the whole span becomes one StringLiteral node,
                // so the expressions embedded in them get no nodes.
                case SyntaxKind.InterpolatedStringExpression:
                case SyntaxKind.XmlDocument:
                case SyntaxKind.XmlElement:
                case SyntaxKind.XmlEmptyElement:
                    // a literal whose lines after the first keep their layout
                    this.tree.AddNode(parent, VBTags.StringLiteral, this.Span(node.Span), NodeKinds.Literal);
                    return;

                case SyntaxKind.NamespaceBlock:
                    var ns = (NamespaceBlockSyntax)node;
                    var namespaceNode = this.Open(parent, VBTags.Namespace, node);
                    // Only the keyword and the name's tokens are taken from the Namespace
                    // statement, as flat token nodes, so a dotted name `A.B` gives the three
                    // sibling tokens A, the dot and B.
                    this.Tok(namespaceNode, ns.NamespaceStatement.NamespaceKeyword);
                    foreach (var token in ns.NamespaceStatement.Name.DescendantTokens())
                    {
                        this.Tok(namespaceNode, token);
                    }

                    // Members go into a MemberBlock, synthetic when the namespace has none.
                    this.Block(namespaceNode, VBTags.MemberBlock, ns.Members);
                    this.Opt(namespaceNode, ns.EndNamespaceStatement, VBTags.EndStatement);
                    return;
                case SyntaxKind.ClassBlock:
                case SyntaxKind.ModuleBlock:
                case SyntaxKind.StructureBlock:
                case SyntaxKind.InterfaceBlock:
                    var type = (TypeBlockSyntax)node;
                    // Inherits and Implements statements are put ahead of the members in one
                    // MemberBlock, so a class with `Inherits Base` and two methods gets a block of
                    // three children.
                    var members = type.Inherits.Cast<SyntaxNode>().Concat(type.Implements).Concat(type.Members);
                    this.Construct(parent, TypeTag(node.Kind()), node, type.BlockStatement, VBTags.MemberBlock, members, type.EndBlockStatement);
                    return;
                case SyntaxKind.EnumBlock:
                    var enumBlock = (EnumBlockSyntax)node;
                    this.Construct(parent, VBTags.Enum, node, enumBlock.EnumStatement, VBTags.MemberBlock, enumBlock.Members, enumBlock.EndEnumStatement);
                    return;
                case SyntaxKind.SubBlock:
                case SyntaxKind.FunctionBlock:
                case SyntaxKind.ConstructorBlock:
                case SyntaxKind.OperatorBlock:
                case SyntaxKind.GetAccessorBlock:
                case SyntaxKind.SetAccessorBlock:
                case SyntaxKind.AddHandlerAccessorBlock:
                case SyntaxKind.RemoveHandlerAccessorBlock:
                case SyntaxKind.RaiseEventAccessorBlock:
                    var method = (MethodBlockBaseSyntax)node;
                    // Methods and accessors share this path; MethodTag picks the construct tag,
                    // and every accessor kind gets Accessor.
                    this.Construct(parent, MethodTag(node.Kind()), node, method.BlockStatement, VBTags.StatementBlock, method.Statements, method.EndBlockStatement);
                    return;
                case SyntaxKind.SubStatement:
                case SyntaxKind.FunctionStatement:
                    // A Sub or Function statement without a body, such as an interface member,
                    // becomes a flat construct of its parts.
                    this.Generic(parent, node.IsKind(SyntaxKind.SubStatement) ? VBTags.Sub : VBTags.Function, node);
                    return;
                case SyntaxKind.PropertyBlock:
                    var property = (PropertyBlockSyntax)node;
                    // Property and event accessors go into an AccessorList block rather than a
                    // StatementBlock.
                    this.Construct(parent, VBTags.Property, node, property.PropertyStatement, VBTags.AccessorList, property.Accessors, property.EndPropertyStatement);
                    return;
                case SyntaxKind.PropertyStatement:
                    // A property with no accessor block, such as an auto-implemented property, is
                    // a flat construct of its parts.
                    this.Generic(parent, VBTags.Property, node);
                    return;
                case SyntaxKind.EventBlock:
                    var eventBlock = (EventBlockSyntax)node;
                    this.Construct(parent, VBTags.Event, node, eventBlock.EventStatement, VBTags.AccessorList, eventBlock.Accessors, eventBlock.EndEventStatement);
                    return;
                case SyntaxKind.EventStatement:
                    this.Generic(parent, VBTags.Event, node);
                    return;
                // Declarations without a body are Generic constructs: every child node or token of
                // the compiler node in order.
                case SyntaxKind.FieldDeclaration:
                    this.Generic(parent, VBTags.Field, node);
                    return;
                case SyntaxKind.DelegateSubStatement:
                    this.Generic(parent, VBTags.DelegateSub, node);
                    return;
                case SyntaxKind.DelegateFunctionStatement:
                    this.Generic(parent, VBTags.DelegateFunction, node);
                    return;
                case SyntaxKind.EnumMemberDeclaration:
                    this.Generic(parent, VBTags.EnumMember, node);
                    return;
                case SyntaxKind.Parameter:
                    this.Generic(parent, VBTags.Parameter, node);
                    return;
                case SyntaxKind.VariableDeclarator:
                    // Each declarator is its own node, so `Dim a, b As Integer` gives a declarator
                    // node for each name under the Field, or under an OtherConstruct for a local
                    // declaration.
                    this.Generic(parent, VBTags.VariableDeclarator, node);
                    return;
                case SyntaxKind.EqualsValue:
                    // the = and the value belong to the declarator, the parameter or the enum member
                    this.Children(parent, node);
                    return;

                case SyntaxKind.MultiLineIfBlock:
                    var ifBlock = (MultiLineIfBlockSyntax)node;
                    var ifNode = this.Open(parent, VBTags.If, node);
                    // The If statement's parts come first, then the Then block, then the ElseIf
                    // and Else constructs, so every branch is a sibling of the first block rather
                    // than nested in it.
                    this.Children(ifNode, ifBlock.IfStatement);
                    this.Block(ifNode, VBTags.StatementBlock, ifBlock.Statements);
                    foreach (var elseIf in ifBlock.ElseIfBlocks)
                    {
                        // Each ElseIf and the Else get their own StatementBlock, synthetic when
                        // empty, and no closing, since only the whole If has one.
                        this.Construct(ifNode, VBTags.ElseIf, elseIf, elseIf.ElseIfStatement, VBTags.StatementBlock, elseIf.Statements, null);
                    }

                    if (ifBlock.ElseBlock != null)
                    {
                        this.Construct(ifNode, VBTags.Else, ifBlock.ElseBlock, ifBlock.ElseBlock.ElseStatement, VBTags.StatementBlock, ifBlock.ElseBlock.Statements, null);
                    }

                    // A multi-line If without its End If gets a synthetic EndStatement here.
                    this.Opt(ifNode, ifBlock.EndIfStatement, VBTags.EndStatement);
                    return;
                case SyntaxKind.SingleLineIfStatement:
                    var singleIf = (SingleLineIfStatementSyntax)node;
                    // A one-line If has no closing line, so it gets SingleLineStatementBlock and
                    // no EndStatement.
                    var singleIfNode = this.Open(parent, VBTags.SingleLineStatementBlock, node);
                    this.Tok(singleIfNode, singleIf.IfKeyword);
                    this.Any(singleIfNode, singleIf.Condition);
                    this.Tok(singleIfNode, singleIf.ThenKeyword);
                    // The statements after Then, as in `If a Then b() : c()`, go into one
                    // StatementBlock holding the two calls.
                    this.Block(singleIfNode, VBTags.StatementBlock, singleIf.Statements);
                    if (singleIf.ElseClause != null)
                    {
                        // The Else clause is a nested SingleLineStatementBlock holding the Else
                        // keyword and its own StatementBlock.
                        var elseNode = this.Open(singleIfNode, VBTags.SingleLineStatementBlock, singleIf.ElseClause);
                        this.Tok(elseNode, singleIf.ElseClause.ElseKeyword);
                        this.Block(elseNode, VBTags.StatementBlock, singleIf.ElseClause.Statements);
                    }

                    return;
                case SyntaxKind.ForBlock:
                    var forBlock = (ForBlockSyntax)node;
                    var forStatement = forBlock.ForStatement;
                    // For is laid out part by part instead of through Construct, which lets an
                    // absent Step clause stand as a synthetic Step node ahead of the block.
                    var forNode = this.Open(parent, VBTags.For, node);
                    this.Tok(forNode, forStatement.ForKeyword);
                    this.Any(forNode, forStatement.ControlVariable);
                    this.Tok(forNode, forStatement.EqualsToken);
                    this.Any(forNode, forStatement.FromValue);
                    this.Tok(forNode, forStatement.ToKeyword);
                    this.Any(forNode, forStatement.ToValue);
                    this.Opt(forNode, forStatement.StepClause, VBTags.Step);
                    this.Block(forNode, VBTags.StatementBlock, forBlock.Statements);
                    // The Next statement is the closing; a null or empty one gives a synthetic
                    // EndStatement.
                    this.Opt(forNode, forBlock.NextStatement, VBTags.EndStatement);
                    return;
                case SyntaxKind.ForEachBlock:
                    var forEach = (ForEachBlockSyntax)node;
                    this.Construct(parent, VBTags.ForEach, node, forEach.ForEachStatement, VBTags.StatementBlock, forEach.Statements, forEach.NextStatement);
                    return;
                case SyntaxKind.WhileBlock:
                    var whileBlock = (WhileBlockSyntax)node;
                    // While, With, Using, SyncLock and Do loops all get BlockStatement and differ
                    // only in the opening and closing statements passed.
                    this.Construct(parent, VBTags.BlockStatement, node, whileBlock.WhileStatement, VBTags.StatementBlock, whileBlock.Statements, whileBlock.EndWhileStatement);
                    return;
                case SyntaxKind.WithBlock:
                    var withBlock = (WithBlockSyntax)node;
                    this.Construct(parent, VBTags.BlockStatement, node, withBlock.WithStatement, VBTags.StatementBlock, withBlock.Statements, withBlock.EndWithStatement);
                    return;
                case SyntaxKind.UsingBlock:
                    var usingBlock = (UsingBlockSyntax)node;
                    this.Construct(parent, VBTags.BlockStatement, node, usingBlock.UsingStatement, VBTags.StatementBlock, usingBlock.Statements, usingBlock.EndUsingStatement);
                    return;
                case SyntaxKind.SyncLockBlock:
                    var syncLock = (SyncLockBlockSyntax)node;
                    this.Construct(parent, VBTags.BlockStatement, node, syncLock.SyncLockStatement, VBTags.StatementBlock, syncLock.Statements, syncLock.EndSyncLockStatement);
                    return;
                case SyntaxKind.SimpleDoLoopBlock:
                case SyntaxKind.DoWhileLoopBlock:
                case SyntaxKind.DoUntilLoopBlock:
                case SyntaxKind.DoLoopWhileBlock:
                case SyntaxKind.DoLoopUntilBlock:
                    var doLoop = (DoLoopBlockSyntax)node;
                    // The Loop statement is the closing, so a condition written after Loop, as in
                    // `Loop While x`, lands in the closing part.
                    this.Construct(parent, VBTags.BlockStatement, node, doLoop.DoStatement, VBTags.StatementBlock, doLoop.Statements, doLoop.LoopStatement);
                    return;
                case SyntaxKind.TryBlock:
                    var tryBlock = (TryBlockSyntax)node;
                    // Try follows the If layout: its own block, one Catch construct per Catch, a
                    // Finally construct, neither with a closing, then End Try.
                    var tryNode = this.Open(parent, VBTags.Try, node);
                    this.Children(tryNode, tryBlock.TryStatement);
                    this.Block(tryNode, VBTags.StatementBlock, tryBlock.Statements);
                    foreach (var catchBlock in tryBlock.CatchBlocks)
                    {
                        this.Construct(tryNode, VBTags.Catch, catchBlock, catchBlock.CatchStatement, VBTags.StatementBlock, catchBlock.Statements, null);
                    }

                    if (tryBlock.FinallyBlock != null)
                    {
                        this.Construct(tryNode, VBTags.Finally, tryBlock.FinallyBlock, tryBlock.FinallyBlock.FinallyStatement, VBTags.StatementBlock, tryBlock.FinallyBlock.Statements, null);
                    }

                    this.Opt(tryNode, tryBlock.EndTryStatement, VBTags.EndStatement);
                    return;
                case SyntaxKind.SelectBlock:
                    this.Select(parent, (SelectBlockSyntax)node);
                    return;
                case SyntaxKind.MultiLineSubLambdaExpression:
                case SyntaxKind.MultiLineFunctionLambdaExpression:
                    var lambda = (MultiLineLambdaExpressionSyntax)node;
                    // A multi-line lambda is laid out like a method: its Sub or Function header's
                    // parts, a StatementBlock and its End statement.
                    this.Construct(parent, VBTags.Lambda, node, lambda.SubOrFunctionHeader, VBTags.StatementBlock, lambda.Statements, lambda.EndSubOrFunctionStatement);
                    return;
                case SyntaxKind.SingleLineSubLambdaExpression:
                case SyntaxKind.SingleLineFunctionLambdaExpression:
                    var singleLambda = (SingleLineLambdaExpressionSyntax)node;
                    // A single-line lambda has no block: its body follows the header's parts
                    // directly under the Lambda node.
                    var lambdaNode = this.Open(parent, VBTags.Lambda, node);
                    this.Children(lambdaNode, singleLambda.SubOrFunctionHeader);
                    this.Any(lambdaNode, singleLambda.Body);
                    return;
                case SyntaxKind.LabelStatement:
                    this.Generic(parent, VBTags.Label, node);
                    return;
                case SyntaxKind.AnonymousObjectCreationExpression:
                    var anonymous = (AnonymousObjectCreationExpressionSyntax)node;
                    // The initializer gets no node of its own: With, the braces and each field
                    // initializer of `New With { .A = 1 }` become children of the AnonymousObject
                    // node.
                    var anonymousNode = this.Open(parent, VBTags.AnonymousObject, node);
                    this.Tok(anonymousNode, anonymous.NewKeyword);
                    this.Children(anonymousNode, anonymous.Initializer);
                    return;
                case SyntaxKind.ObjectMemberInitializer:
                    this.Generic(parent, VBTags.ObjectInitializer, node);
                    return;
                case SyntaxKind.NamedFieldInitializer:
                    this.Generic(parent, VBTags.NamedFieldInitializer, node);
                    return;
                case SyntaxKind.CollectionInitializer:
                    this.Generic(parent, VBTags.CollectionInitializer, node);
                    return;
                case SyntaxKind.ArgumentList:
                    this.Generic(parent, VBTags.ArgumentList, node);
                    return;
            }

            // Kinds not listed fall back by type: every assignment statement, compound ones like
            // `x += 1` too, is AssignmentStatement, every binary expression is Infix, and anything
            // else, such as a call, is an OtherConstruct of its parts.
            if (node is AssignmentStatementSyntax)
            {
                this.Generic(parent, VBTags.AssignmentStatement, node);
            }
            else if (node is BinaryExpressionSyntax)
            {
                this.Generic(parent, VBTags.Infix, node);
            }
            else
            {
                this.Generic(parent, VBTags.OtherConstruct, node);
            }
        }

        /// <summary>
        /// Select Case: the parts of its opening statement, the list of the cases (each Case statement followed
        /// by its statements as siblings) and the two keywords of End Select.
        /// </summary>
        private void Select(Node parent, SelectBlockSyntax node)
        {
            var result = this.Open(parent, VBTags.Select, node);
            this.Children(result, node.SelectStatement);
            // Empty case blocks are dropped as in Block; with none left, a synthetic CaseList
            // keeps its place.
            var cases = node.CaseBlocks.Where(block => !block.Span.IsEmpty).ToList();
            if (cases.Count == 0)
            {
                this.Syn(result, VBTags.CaseList);
            }
            else
            {
                var span = TextSpan.FromBounds(cases[0].SpanStart, cases[cases.Count - 1].Span.End);
                // Unlike Block, the CaseList has no Block flag, and each Case statement and the
                // statements after it become siblings in it: `Case 1` followed by two statements
                // gives a Case node and two statement nodes.
                var list = this.tree.AddNode(result, VBTags.CaseList, this.Span(span));
                foreach (var caseBlock in cases)
                {
                    this.Generic(list, VBTags.Case, caseBlock.CaseStatement);
                    foreach (var statement in caseBlock.Statements)
                    {
                        this.Any(list, statement);
                    }
                }
            }

            // End Select gets no EndStatement node: its End and Select keywords are direct
            // children of the Select node, and missing ones are added as synthetic nodes by Token.
            this.Tok(result, node.EndSelectStatement.EndKeyword);
            this.Tok(result, node.EndSelectStatement.BlockKeyword);
        }

        /// <summary>
        /// Only called for the four type block kinds, so the default stands for InterfaceBlock.
        /// </summary>
        private static int TypeTag(SyntaxKind kind)
        {
            switch (kind)
            {
                case SyntaxKind.ClassBlock: return VBTags.Class;
                case SyntaxKind.ModuleBlock: return VBTags.Module;
                case SyntaxKind.StructureBlock: return VBTags.Structure;
                default: return VBTags.Interface;
            }
        }

        /// <summary>
        /// Called for the nine method and accessor block kinds; the five accessor kinds fall to the
        /// default Accessor.
        /// </summary>
        private static int MethodTag(SyntaxKind kind)
        {
            switch (kind)
            {
                case SyntaxKind.SubBlock: return VBTags.Sub;
                case SyntaxKind.FunctionBlock: return VBTags.Function;
                case SyntaxKind.ConstructorBlock: return VBTags.Constructor;
                case SyntaxKind.OperatorBlock: return VBTags.OperatorBlock;
                default: return VBTags.Accessor;
            }
        }

        #endregion

        private static int TokenTag(SyntaxToken token)
        {
            switch (token.Kind())
            {
                case SyntaxKind.IdentifierToken: return VBTags.Identifier;
                case SyntaxKind.StringLiteralToken:
                    return VBTags.StringLiteral;
                case SyntaxKind.IntegerLiteralToken:
                case SyntaxKind.FloatingLiteralToken:
                case SyntaxKind.DecimalLiteralToken:
                case SyntaxKind.CharacterLiteralToken:
                case SyntaxKind.DateLiteralToken:
                    return VBTags.Literal;
                case SyntaxKind.EqualsToken:
                    // The = of a default value such as `Optional p As Integer = 0` sits in an
                    // equals-value clause, not a binary expression, so it gets Assign too.
                    return token.Parent is BinaryExpressionSyntax ? VBTags.Equal : VBTags.Assign;
                case SyntaxKind.PlusEqualsToken: return VBTags.AddAssign;
                case SyntaxKind.MinusEqualsToken: return VBTags.SubtractAssign;
                case SyntaxKind.AsteriskEqualsToken: return VBTags.MultiplyAssign;
                case SyntaxKind.SlashEqualsToken: return VBTags.DivideAssign;
                case SyntaxKind.BackslashEqualsToken: return VBTags.IntegerDivideAssign;
                case SyntaxKind.CaretEqualsToken: return VBTags.ExponentiateAssign;
                case SyntaxKind.AmpersandEqualsToken: return VBTags.ConcatAssign;
                case SyntaxKind.LessThanLessThanEqualsToken: return VBTags.LeftShiftAssign;
                case SyntaxKind.GreaterThanGreaterThanEqualsToken: return VBTags.RightShiftAssign;
                case SyntaxKind.OpenParenToken: return VBTags.OpenParenthesis;
                case SyntaxKind.CloseParenToken: return VBTags.CloseParenthesis;
                case SyntaxKind.CommaToken: return VBTags.Comma;
                case SyntaxKind.DotToken: return VBTags.Dot;
                case SyntaxKind.OpenBraceToken: return VBTags.OpenBrace;
                case SyntaxKind.CloseBraceToken: return VBTags.CloseBrace;
            }

            // Checked after the switch, so the tokens listed there keep their own tag; keywords
            // such as And or Mod inside a binary expression get Keyword, not OperatorToken.
            if (SyntaxFacts.IsKeywordKind(token.Kind()))
            {
                return VBTags.Keyword;
            }

            // Remaining punctuation is OperatorToken under a binary or unary expression, such as +
            // in `a + b` or - in `-a`, and OtherToken elsewhere.
            return token.Parent is BinaryExpressionSyntax || token.Parent is UnaryExpressionSyntax ? VBTags.OperatorToken : VBTags.OtherToken;
        }

        #region Comments and preprocessor lines

        private void BuildTriviaTrees(CompilationUnitSyntax root, SyntaxTree comments, SyntaxTree preprocessor)
        {
            // Without descending into trivia, a directive or documentation comment is visited once
            // as a whole and split into lines by Lines, rather than yielding the trivia of its
            // inner tokens.
            foreach (var trivia in root.DescendantTrivia(descendIntoTrivia: false))
            {
                if (trivia.IsKind(SyntaxKind.CommentTrivia) || trivia.IsKind(SyntaxKind.DocumentationCommentTrivia))
                {
                    // Documentation comments get the DocComment flag on each of their line nodes;
                    // other comments get none.
                    this.Lines(comments, trivia.Span, trivia.IsKind(SyntaxKind.DocumentationCommentTrivia) ? NodeKinds.DocComment : NodeKinds.None);
                }
                else if (trivia.IsDirective || trivia.IsKind(SyntaxKind.DisabledTextTrivia))
                {
                    // Directives and disabled text, the code skipped by an #If whose condition is
                    // false, both go to the preprocessor tree.
                    this.Lines(preprocessor, trivia.Span, NodeKinds.None);
                }
            }
        }

        /// <summary>
        /// A line node for each line of the span that holds more than white space.
        /// </summary>
        private void Lines(SyntaxTree trivia, TextSpan span, NodeKinds kinds)
        {
            int first = this.text.Lines.GetLineFromPosition(span.Start).LineNumber;
            // The last line is found from the last character rather than the end, so a span ending
            // just after a line break does not take in the next line; an empty span uses its start
            // line.
            int last = this.text.Lines.GetLineFromPosition(span.End > span.Start ? span.End - 1 : span.Start).LineNumber;
            for (int line = first; line <= last; line++)
            {
                var lineSpan = this.text.Lines[line].Span;
                // Each line is clipped to the span, so a comment after code yields only the
                // comment: `x = 1 ' note` gives a node for `' note`.
                var part = TextSpan.FromBounds(System.Math.Max(lineSpan.Start, span.Start), System.Math.Min(lineSpan.End, span.End));
                string content = this.text.ToString(part);
                string trimmed = content.Trim();
                // Lines of only white space, as often found in disabled text, get no node.
                if (trimmed.Length == 0)
                {
                    continue;
                }

                // The node starts after the leading white space and is as long as the trimmed
                // text: a line `    ' a  ` gives a node of 3 characters that starts 4 characters
                // in.
                int start = part.Start + content.Length - content.TrimStart().Length;
                trivia.AddNode(trivia.GetRootNode(), VBTags.Line, this.Span(new TextSpan(start, trimmed.Length)), kinds);
            }
        }

        #endregion
    }
}
