/*
 * Formats brace-delimited C# blocks: brace placement, indentation, spacing inside the block, blank
 * lines and statement wrapping. The constructor fills two tables keyed by the syntax tag of the
 * block's owner, which select brace-position and spacing aspect formatters; tags not in a table
 * get a default formatter. Format applies brace position first, then evens out blank rows among
 * the block's child nodes. It can then remove blank rows next to the braces, and finally either
 * handles enum members (enum and interface bodies) or enforces single spaces and one statement per
 * line. Indent and Space use the same tag lookup, so a block that follows a case or default label
 * in a switch is formatted as that label's block.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// Block formatter whose behaviour depends on the tag of the block's owner node rather than on
    /// the block itself.
    /// </summary>
    internal class BlockFormatter : CSCodeSegmentFormatter
    {
        /// <summary>
        /// Maps an owner syntax tag to its brace-position formatter. Only 13 tags are registered;
        /// any other owner, such as a namespace or type body, falls back to
        /// defaultBracePositionFormatter.
        /// </summary>
        private readonly Dictionary<int, BracePositionAspectFormatter<CSharpCodeStyleSettings>> bracePositionFormatters = new Dictionary<int, BracePositionAspectFormatter<CSharpCodeStyleSettings>>();
        /// <summary>
        /// Maps an owner syntax tag to its spacing formatter. It has 15 entries, including
        /// NAMESPACE_DECL and TYPE_BODY, which have no brace-position entry.
        /// </summary>
        private readonly Dictionary<int, SpacingAspectFormatter<CSharpCodeStyleSettings>> spacingFormatters = new Dictionary<int, SpacingAspectFormatter<CSharpCodeStyleSettings>>();

        /// <summary>
        /// Default provider and formatter, returned by GetBracePositionFormatter when the owner tag
        /// has no entry in bracePositionFormatters.
        /// </summary>
        protected IBracePositionProvider<CSharpCodeStyleSettings> defaultBracePositionProvider;
        protected BracePositionAspectFormatter<CSharpCodeStyleSettings> defaultBracePositionFormatter;

        /// <summary>
        /// Default spacing pair, returned by GetSpacingFormatter when no tag matches.
        /// </summary>
        protected SpacingAspectFormatter<CSharpCodeStyleSettings> defaultSpacingFormatter;
        protected ISpacingProvider<CSharpCodeStyleSettings> defaultSpacingProvider;

        /// <summary>
        /// Every table entry gets its own formatter instance, even where several tags share a
        /// provider type. Dictionary.Add throws on a duplicate key, so registering a tag twice
        /// fails at construction.
        /// </summary>
        public BlockFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            defaultBracePositionProvider = new BlockBracePositionProvider();
            defaultBracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(defaultBracePositionProvider, new AspectFormatterInteropHelper(this));

            defaultSpacingProvider = new BlockSpacesProvider();
            defaultSpacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(defaultSpacingProvider, new CSharpSpacesHelper());

            // Constructor, destructor, method and static constructor share
            // MethodBracePositionProvider; case and default labels share
            // CaseAndDefaultLabelBracePositionProvider.
            bracePositionFormatters.Add(CSharpSyntaxTags.ANONYMOUS_METHOD_EXPR, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new AnonymousMethodBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.CONSTRUCTOR_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new MethodBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.DESTRUCTOR_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new MethodBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.METHOD_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new MethodBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.STATIC_CONSTRUCTOR_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new MethodBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.IMPLICIT_LAMBDA_EXPR, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new ImplicitLambdaBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.EXPLICIT_LAMBDA_EXPR, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new ExplicitLambdaBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.CASE_LABEL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new CaseAndDefaultLabelBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.DEFAULT_LABEL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new CaseAndDefaultLabelBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.SWITCH_STATEMENT, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new SwitchStatementBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.PROPERTY_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new PropertyBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.INDEXER_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new IndexerBracePositionProvider(), new AspectFormatterInteropHelper(this)));
            bracePositionFormatters.Add(CSharpSyntaxTags.ACCESSOR_DECL, new BracePositionAspectFormatter<CSharpCodeStyleSettings>(new AccessorBracePositionProvider(), new AspectFormatterInteropHelper(this)));

            // The spacing table lists the same member kinds as the brace table, plus namespace and
            // type bodies.
            spacingFormatters.Add(CSharpSyntaxTags.CONSTRUCTOR_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new MethodBodySpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.DESTRUCTOR_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new MethodBodySpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.METHOD_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new MethodBodySpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.STATIC_CONSTRUCTOR_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new MethodBodySpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.NAMESPACE_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new NamespaceBodySpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.TYPE_BODY, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new TypeSpacesProvider(), new CSharpSpacesHelper()));

            spacingFormatters.Add(CSharpSyntaxTags.ANONYMOUS_METHOD_EXPR, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new AnonymousMethodSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.IMPLICIT_LAMBDA_EXPR, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ImplicitLambdaSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.EXPLICIT_LAMBDA_EXPR, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ExplicitLambdaSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.CASE_LABEL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new CaseAndDefaultLabelSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.DEFAULT_LABEL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new CaseAndDefaultLabelSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.SWITCH_STATEMENT, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new SwitchStatementSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.PROPERTY_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new PropertySpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.INDEXER_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new IndexerSpacesProvider(), new CSharpSpacesHelper()));
            spacingFormatters.Add(CSharpSyntaxTags.ACCESSOR_DECL, new SpacingAspectFormatter<CSharpCodeStyleSettings>(new AccessorSpacesProvider(), new CSharpSpacesHelper()));
        }

        /// <summary>
        /// Brace position is handled before the blank-row and wrapping passes. The later steps take
        /// the child list from the maintainer and treat its first element as the opening brace and
        /// its last as the closing brace.
        /// </summary>
        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var operationContext = this.formatter.FormatOperationContext;
            var braceFormatter = this.GetBracePositionFormatter(node, operationContext);

            braceFormatter.Format(node, operationContext);

            var allNodes = maintainer.GetChildNodes(ast, node);
            // Blank rows between any two children are reduced to at most one before the
            // brace-specific rules below remove them entirely where the settings require.
            EnsureOnlyOneEmptyRowBetweenNodes(ast, maintainer, allNodes);

            // When the setting is on, the blank rows between the opening brace and the first real
            // child are removed. For example, "{", an empty line and then "int x;" becomes "{"
            // followed directly by "int x;".
            if (CurrentSettings.BlankLines.OpeningBraceNoEmptyLine)
            {
                var openBraceNode = allNodes[0];
                if (openBraceNode != Node.None && !ast.IsSyntheticNode(openBraceNode))
                {
                    // Synthetic nodes are skipped, so a generated placeholder cannot become the
                    // anchor for the row removal. The child must also textually exist, or nothing
                    // is changed.
                    var nodesAfterOpenBrace = allNodes.Where(x => !ast.IsSyntheticNode(x) && x != openBraceNode);
                    if (nodesAfterOpenBrace.Any())
                    {
                        var firstNode = nodesAfterOpenBrace.First();
                        if (ast.DoesTextuallyExist(firstNode, true))
                        {
                            EnsureZeroEmptyRowBetweenNodes(ast, maintainer, openBraceNode, firstNode);
                        }
                    }
                }

            }

            // Mirror of the opening-brace rule. Count > 2 requires at least one child between the
            // braces, so an empty "{ }" is left untouched.
            if (CurrentSettings.BlankLines.ClosingBraceNoEmptyLine && allNodes.Count > 2)
            {
                var closeBraceNode = allNodes.LastOrDefault();
                if (closeBraceNode != Node.None && !ast.IsSyntheticNode(closeBraceNode))
                {
                    var nodesBeforeCloseBrace = allNodes.Where(x => !ast.IsSyntheticNode(x) && x != closeBraceNode);
                    if (nodesBeforeCloseBrace.Any())
                    {
                        var lastNode = nodesBeforeCloseBrace.Last();
                        if (ast.DoesTextuallyExist(lastNode, true))
                        {
                            EnsureZeroEmptyRowBetweenNodes(ast, maintainer, lastNode, closeBraceNode);
                        }
                    }
                }
            }

            // The owner is examined here rather than the block itself. Enum and interface bodies
            // get only the enum-member handling below and return before spacing and statement
            // wrapping.
            var tag = ast.GetSyntaxTag(ast.GetParentNode(node));
            if (tag == CSharpSyntaxTags.INTERFACE_BODY || tag == CSharpSyntaxTags.ENUM_BODY)
            {
                // after the opening brace of the block
                for (int i = 1; i < allNodes.Count; i++)
                {
                    var current = allNodes[i];

                    // For each real enum member, a wrap is ensured between it and the following
                    // node, and an unwrap between the preceding node and the member.
                    if (!ast.IsSyntheticNode(current) && ast.GetSyntaxTag(current) == CSharpSyntaxTags.ENUM_MEMBER)
                    {
                        var next = allNodes[i + 1];
                        EnsureWrapIfNot(ast, maintainer, current, next);

                        var prev = allNodes[i - 1];
                        EnsureUnwrap(ast, maintainer, prev, current);
                    }
                }

                // Returning here means these bodies never go through
                // EnsureOnlyOneSpaceBetweenChildrenNodes or the statement-wrapping loop.
                return;
            }

            this.EnsureOnlyOneSpaceBetweenChildrenNodes(ast, maintainer, node);

            // Statement wrapping forces a line break between consecutive children that exist in
            // the text, so each statement and each brace sits on its own line.
            if (CurrentSettings.WrappingSettings.StatementWrap)
            {
                // Three or fewer children means the two braces plus at most one node. For example,
                // "{ return x; }" gives 3 children and is left on one line.
                if (allNodes.Count <= 3)
                {
                    return;
                }

                if (ast.GetSyntaxTag(node) == CSharpSyntaxTags.ACCESSOR_LIST && AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(ast, node) && !CurrentSettings.NewLines.AutoImplementedPropertiesOnSeparateLine)
                {
                    // there's nothing really to wrap
                    return;
                }

                // Blocks owned by anonymous methods and lambdas are exempt when they are
                // single-line initializers, checked below.
                var declNode = operationContext.Ast.GetParentNode(node);
                var tagOfDeclNode = operationContext.Ast.GetSyntaxTag(declNode);
                if (tagOfDeclNode == CSharpSyntaxTags.ANONYMOUS_METHOD_EXPR ||
                    tagOfDeclNode == CSharpSyntaxTags.IMPLICIT_LAMBDA_EXPR ||
                    tagOfDeclNode == CSharpSyntaxTags.EXPLICIT_LAMBDA_EXPR)
                {
                    if (BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(node, operationContext, true))
                    {
                        // NOTE: we need this so that we can handle the case when the initializer is single line and its parent has "Wrap All" policy
                        return;
                    }
                }

                // prevNode holds the last child that exists in the text. A missing child resets it
                // to Node.None, so no wrap is forced across the gap. For example, with children
                // "{", a, missing, b, "}", wraps are ensured for "{"–a and b–"}" only; a and b
                // keep their current layout.
                var prevNode = allNodes[0];
                for (int i = 1; i < allNodes.Count; i++)
                {
                    var currentNode = allNodes[i];

                    if (!ast.DoesTextuallyExist(currentNode, true))
                    {
                        prevNode = Node.None;
                        continue;
                    }

                    // The first existing child after a gap only becomes the new anchor; it is not
                    // wrapped against anything.
                    if (prevNode == Node.None)
                    {
                        prevNode = currentNode;
                        continue;
                    }

                    this.EnsureWrapIfNot(ast, maintainer, prevNode, currentNode);
                    prevNode = currentNode;
                }
            }
        }

        /// <summary>
        /// Applies the brace formatter's indentation only when the node lies in the formatter's
        /// indentation area. Unlike Indent, it does not call base.Indent.
        /// </summary>
        public void IndentWithoutChildren(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> increaseIndentaionAtLine)
        {
            if (this.formatter.IsInIndentationArea(node))
            {
                var operationContext = this.formatter.FormatOperationContext;
                var braceFormatter = this.GetBracePositionFormatter(node, operationContext);

                braceFormatter.Indent(node, operationContext, increaseIndentaionAtLine);
            }
        }

        /// <summary>
        /// The block's own brace indentation is applied first, then the base class indentation.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> increaseIndentaionAtLine)
        {
            this.IndentWithoutChildren(ast, maintainer, node, increaseIndentaionAtLine);

            base.Indent(ast, maintainer, node, increaseIndentaionAtLine);
        }

        /// <summary>
        /// Spacing uses the formatter chosen by GetSpacingFormatter, which checks only the
        /// immediate left sibling for a case or default label.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = this.formatter.FormatOperationContext;
            var spacingFormatter = this.GetSpacingFormatter(node, operationContext);

            spacingFormatter.Format(node, operationContext);
        }

        /// <summary>
        /// Resolves the owner tag for brace formatting. The usual key is the parent's tag, but a
        /// block nested in a BLOCK directly under a SWITCH_STATEMENT is keyed by the nearest
        /// preceding label instead.
        /// </summary>
        private BracePositionAspectFormatter<CSharpCodeStyleSettings> GetBracePositionFormatter(Node blockNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(blockNode);
            var parentNodeTag = operationContext.Ast.GetSyntaxTag(parentNode);

            // This branch applies only when the parent is itself a block and the grandparent is a
            // switch statement; any other nesting uses the parent tag unchanged.
            if (parentNodeTag == CSharpSyntaxTags.BLOCK)
            {
                var blockParentNodeNode = operationContext.Ast.GetParentNode(parentNode);
                if (blockParentNodeNode != Node.None)
                {
                    var tag2 = operationContext.Ast.GetSyntaxTag(blockParentNodeNode);
                    if (tag2 == CSharpSyntaxTags.SWITCH_STATEMENT)
                    {
                        int tag3 = 0;

                        // Walks left siblings from the block outward. A case or default label
                        // replaces the tag and ends the walk; a sibling tagged 224 ends it without
                        // a change; any other tag continues to the next left sibling. For example,
                        // "case 1:" then "{...}" resolves to CASE_LABEL and selects the label
                        // brace provider.
                        for (var sister = operationContext.Ast.GetLeftSisterNode(blockNode); sister != Node.None; sister = operationContext.Ast.GetLeftSisterNode(sister))
                        {
                            tag3 = operationContext.Ast.GetSyntaxTag(sister);

                            switch (tag3)
                            {
                                case CSharpSyntaxTags.CASE_LABEL:
                                case CSharpSyntaxTags.DEFAULT_LABEL:
                                    parentNodeTag = tag3;
                                    break;
                                case 224:
                                    break;
                                default:
                                    continue;
                            }

                            // Reached only from the label and 224 cases, since the default case
                            // continues the for loop before getting here.
                            break;
                        }
                    }
                }
            }

            BracePositionAspectFormatter<CSharpCodeStyleSettings> result;
            // If neither the parent tag nor a label tag is registered, the default block formatter
            // is used.
            if (bracePositionFormatters.TryGetValue(parentNodeTag, out result))
            {
                return result;
            }

            return defaultBracePositionFormatter;
        }

        /// <summary>
        /// Spacing lookup, simpler than the brace lookup. Only the immediate left sibling is
        /// checked for a label, and no switch ancestor is required.
        /// </summary>
        private SpacingAspectFormatter<CSharpCodeStyleSettings> GetSpacingFormatter(Node blockNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(blockNode);
            var parentNodeTag = operationContext.Ast.GetSyntaxTag(parentNode);

            var leftNode = operationContext.Ast.GetLeftSisterNode(blockNode);
            // The tag is read even when leftNode is Node.None; the check below keeps that value
            // from being used.
            var leftNodeTag = operationContext.Ast.GetSyntaxTag(leftNode);

            if (leftNode != Node.None)
            {
                if (leftNodeTag == CSharpSyntaxTags.CASE_LABEL || leftNodeTag == CSharpSyntaxTags.DEFAULT_LABEL)
                {
                    parentNodeTag = leftNodeTag;
                }
            }

            SpacingAspectFormatter<CSharpCodeStyleSettings> result;
            if (spacingFormatters.TryGetValue(parentNodeTag, out result))
            {
                return result;
            }

            return defaultSpacingFormatter;
        }
    }
}
