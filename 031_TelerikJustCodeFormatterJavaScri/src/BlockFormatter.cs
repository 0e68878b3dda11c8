/*
 * Formats JavaScript block nodes. It first chooses a brace-position formatter based on the kind of
 * construct that owns the block. It then adjusts the empty rows, spaces and statement wraps among
 * the block's children. The constructor fills a table that maps a parent node tag to a brace
 * formatter, with one fallback formatter for any other owner. Format, IndentWithoutChildren and
 * Indent all get their formatter through GetBracePositionFormatter, which also looks past the
 * ExpressionList that wraps a block inside a switch to find the case or default label the block
 * follows. The blank-line and wrapping steps run only when the current settings turn them on, and
 * spacing is handed to a separate spacing formatter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.General.ExplicitStyles;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    class BlockFormatter : JavaScriptCodeSegmentFormatter
    {
        /// <summary>
        /// Brace-position provider for blocks whose owner has no entry in the table below; the
        /// fallback formatter on the next line is built on it.
        /// </summary>
        protected IBracePositionProvider<JavaScriptCodeStyleSettings> defaultBracePositionProvider;
        /// <summary>
        /// Used whenever GetBracePositionFormatter finds no table entry for the owning node's tag,
        /// such as a block under an ExpressionList that is not inside a switch case.
        /// </summary>
        protected BracePositionAspectFormatter<JavaScriptCodeStyleSettings> defaultBracePositionFormatter;

        /// <summary>
        /// Maps the syntax tag of the node that owns a block to the brace formatter for that
        /// construct. It is filled only in the constructor, and each tag holds one entry, so
        /// assigning the same key again would replace the earlier formatter.
        /// </summary>
        private readonly Dictionary<int/*node type*/, BracePositionAspectFormatter<JavaScriptCodeStyleSettings>> bracePositionFormatters =
            new Dictionary<int, BracePositionAspectFormatter<JavaScriptCodeStyleSettings>>();

        /// <summary>
        /// Serves the Space pass and is built once per BlockFormatter with block-specific spacing
        /// rules.
        /// </summary>
        protected readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;

        public BlockFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(
                new AspectProviders.Spacing.BlockSpacesProvider(),
                new AspectProviders.Spacing.JavaScriptSpacesHelper());

            this.defaultBracePositionProvider = new AspectProviders.BracePositions.BlockBracePositionProvider();
            this.defaultBracePositionFormatter = new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                this.defaultBracePositionProvider, new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            //switch, case, default
            this.bracePositionFormatters[(int)JavaScriptNodeType.SwitchStatement] =
                new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                    new AspectProviders.BracePositions.SwitchStatementBracePositionProvider(),
                    new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            // One instance serves both labels, so case and default blocks share the same brace
            // rules.
            var caseAndDefaultFormatter = new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                new AspectProviders.BracePositions.CaseAndDefaultLabelBracePositionProvider(),
                new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.CaseLabel] = caseAndDefaultFormatter;
            this.bracePositionFormatters[(int)JavaScriptNodeType.DefaultLabel] = caseAndDefaultFormatter;

            //try catch finally
            this.bracePositionFormatters[(int)JavaScriptNodeType.TryStatement] =
                    new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                        new AspectProviders.BracePositions.TryStatementBracePositionProvider(),
                        new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.CatchClause] =
                     new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                            new AspectProviders.BracePositions.CatchClauseBracePositionProvider(),
                            new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.FinallyClause] =
                     new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                            new AspectProviders.BracePositions.FinallyClauseBracePositionProvider(),
                            new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            //With
            this.bracePositionFormatters[(int)JavaScriptNodeType.WithStatement] =
                     new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                            new AspectProviders.BracePositions.WithStatementBracePositionProvider(),
                            new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            //FunctionBlock
            this.bracePositionFormatters[(int)JavaScriptNodeType.FunctionBlockStatement] =
                     new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                            new AspectProviders.BracePositions.FunctionBodyBracePositionProvider(),
                            new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.DoWhileStatement] =
                    new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                        new AspectProviders.BracePositions.DoWhileStatementBracePositionProvider(),
                        new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.WhileStatement] =
                    new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                        new AspectProviders.BracePositions.WhileStatementBracePositionProvider(),
                        new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            // Then and Else share this instance, so both branches of an if place their braces the
            // same way.
            var ifElse = new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                     new AspectProviders.BracePositions.IfElseStatementBracePositionProvider(),
                    new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.Then] = ifElse;
            this.bracePositionFormatters[(int)JavaScriptNodeType.Else] = ifElse;

            this.bracePositionFormatters[(int)JavaScriptNodeType.ForStatement] =
                     new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                            new AspectProviders.BracePositions.ForStatementBracePositionProvider(),
                            new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));

            this.bracePositionFormatters[(int)JavaScriptNodeType.ForeachStatement] =
                     new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(
                            new AspectProviders.BracePositions.ForeachStatementBracePositionProvider(),
                            new AspectFormatters.JavaScriptAspectFormatterInteropHelper(this));
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var formatOperationContext = this.formatter.FormatOperationContext;

            // The formatter is chosen from the block's parent, or from the case or default label
            // before it, not from the block node itself.
            var bracePositionFormatter = this.GetBracePositionFormatter(node, formatOperationContext);
            bracePositionFormatter.Format(node, formatOperationContext);

            // The steps below treat the first child as the opening brace and the last child as the
            // closing brace.
            IList<Node> children = maintainer.GetChildNodes(ast, node);

            //We are interested in the new lines start and end nodes and every syntax node between them
            EnsureOnlyOneEmptyRowBetweenNodes(ast, maintainer, children);

            // Removes blank rows right after the opening brace, using the first child that is
            // neither synthetic nor the brace itself. If the block holds only '{' and '}', that
            // child is the closing brace, so the gap inside an empty block is handled here.
            if (CurrentSettings.BlankLines.OpeningBraceNoEmptyLine)
            {
                var openBraceNode = children[0]; // OpenBrace
                if (openBraceNode != Node.None)
                {
                    var firstNonSyntheticNode = children.Where(x => !ast.IsSyntheticNode(x) &&
                                                           x != openBraceNode).ToList();

                    if (firstNonSyntheticNode.Any())
                    {
                        var node2 = firstNonSyntheticNode.First();
                        // Acts only when the node exists in the text; otherwise no rows are
                        // changed.
                        if (ast.DoesTextuallyExist(node2, true))
                        {
                            EnsureZeroEmptyRowBetweenNodes(ast, maintainer, openBraceNode, node2);
                        }
                    }
                }
            }

            // The Count > 2 guard requires at least one child between the braces, because a block
            // of just '{' and '}' was already handled by the opening-brace step. For example, the
            // children '{', 'a();', '}' give node1 = 'a();'.
            if (CurrentSettings.BlankLines.ClosingBraceNoEmptyLine &&
                children.Count > 2)
            {
                var closeBraceNode = children.LastOrDefault();
                if (closeBraceNode != Node.None)
                {
                    var firstNonSyntheticNode = children.Where(x => !ast.IsSyntheticNode(x) &&
                                                                     x != closeBraceNode).ToList();

                    if (firstNonSyntheticNode.Any())
                    {
                        // The last qualifying child is the one nearest the closing brace.
                        var node1 = firstNonSyntheticNode.Last();
                        if (ast.DoesTextuallyExist(node1, true))
                        {
                            EnsureZeroEmptyRowBetweenNodes(ast, maintainer, node1, closeBraceNode);
                        }
                    }
                }
            }
            var parent = ast.GetParentNode(node);
            var parentTag = ast.GetSyntaxTag(parent);

            //One space between the node itself and each of its child nodes
            this.EnsureOnlyOneSpaceBetweenChildrenNodes(ast, maintainer, node);

            // Forces a line wrap between each pair of neighbouring children that both exist in the
            // text. A child missing from the text resets the anchor, so no wrap is forced across
            // it. For the children '{', a, missing, b, '}', wraps are ensured between '{' and a
            // and between b and '}', but not between a and b.
            if (CurrentSettings.Wrapping.StatementWrap)
            {
                var lastNode = children[0];
                for (int i = 1; i < children.Count; i++)
                {
                    var child = children[i];
                    if (!ast.DoesTextuallyExist(child, true))
                    {
                        lastNode = Node.None;
                        continue;
                    }

                    // After a missing node, the next existing child becomes the new anchor without
                    // being wrapped to anything.
                    if (lastNode == Node.None)
                    {
                        lastNode = child;
                        continue;
                    }

                    this.EnsureWrapIfNot(ast, maintainer, lastNode, child);
                    lastNode = child;
                }
            }
        }

        /// <summary>
        /// Applies only the brace formatter's indentation for this block; Indent calls this first
        /// and then runs the base implementation.
        /// </summary>
        public void IndentWithoutChildren(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            var formatOperationContext = this.formatter.FormatOperationContext;

            var bracePositionFormatter = this.GetBracePositionFormatter(node, formatOperationContext);
            bracePositionFormatter.Indent(node, formatOperationContext, updateIndentation);
        }

        /// <summary>
        /// The block's braces are indented first, then the base implementation runs for the same
        /// node.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            this.IndentWithoutChildren(ast, maintainer, node, updateIndentation);

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Empty override, so no indentation options are learned from block nodes.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
        }

        /// <summary>
        /// Looks up the brace formatter by the syntax tag of the block's parent and falls back to
        /// the default formatter when the table has no entry for that tag.
        /// </summary>
        private BracePositionAspectFormatter<JavaScriptCodeStyleSettings> GetBracePositionFormatter(Node blockNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(blockNode);
            var definingNodeTag = operationContext.Ast.GetSyntaxTag(parentNode);

            //Checks whether the block belongs to a case or default.
            //If so, the block starts from a ExpressionList node
            //whose parent is the switch statement.
            if (definingNodeTag == (int)JavaScriptNodeType.ExpressionList)
            {
                // Only a switch grandparent starts the label search; an ExpressionList anywhere
                // else keeps its own tag and so gets the default formatter.
                var switchNode = operationContext.Ast.GetParentNode(parentNode);
                if (switchNode != Node.None)
                {
                    var switchTag = operationContext.Ast.GetSyntaxTag(switchNode);
                    if (switchTag == (int)JavaScriptNodeType.SwitchStatement)
                    {
                        //We have to get the left sister node of the block node,
                        //because it is not given
                        for (var blockLeftSisterNode = operationContext.Ast.GetLeftSisterNode(blockNode);
                            blockLeftSisterNode != Node.None;
                            blockLeftSisterNode = operationContext.Ast.GetLeftSisterNode(blockLeftSisterNode))
                        {
                            var sisterTag = operationContext.Ast.GetSyntaxTag(blockLeftSisterNode);
                            // Reaching a break first keeps the ExpressionList tag, and the default
                            // formatter applies. For example, in 'case 1: f(); { }' the walk
                            // passes 'f();' and stops at the CaseLabel, while in 'case 1: break; {
                            // }' it stops at the break.
                            if (sisterTag == (int)JavaScriptNodeType.BreakStatement)
                            {
                                break;
                            }

                            if (sisterTag == (int)JavaScriptNodeType.CaseLabel ||
                                sisterTag == (int)JavaScriptNodeType.DefaultLabel)
                            {
                                // The label's tag replaces the parent's tag, which selects the
                                // shared case/default formatter.
                                definingNodeTag = sisterTag;
                                break;
                            }
                        }
                    }
                }
            }

            //End of case default check

            BracePositionAspectFormatter<JavaScriptCodeStyleSettings> bracePositionFormatter = null;
            if (this.bracePositionFormatters.TryGetValue(definingNodeTag, out bracePositionFormatter))
            {
                return bracePositionFormatter;
            }
            else
            {
                return this.defaultBracePositionFormatter;
            }
        }

        /// <summary>
        /// Hands spacing to the block spacing formatter, which works from the shared operation
        /// context.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
