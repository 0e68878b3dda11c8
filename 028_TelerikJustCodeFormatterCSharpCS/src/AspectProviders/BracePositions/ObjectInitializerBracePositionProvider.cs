/*
 * Decides where the braces of a brace-delimited segment go and how far the braces and body are
 * indented during formatting, and infers the matching settings from existing code during learning.
 * It reads the initializer brace settings: ArrayObjectAndCollectionInitializerBracePosition,
 * FormatSingleLineInitializers, FormatSimpleBlocksOnSingleLine and IndentAtInitializer. Related
 * nodes are found by walking the segment's left siblings or parent and comparing syntax tags with
 * the constants below. Two flags fixed at construction shape every decision: one is passed into
 * the single-line test, and the other forces formatting of single-line segments. Most node
 * locating and base indentation work is delegated to BracePositionHelper.
 */
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    /// <summary>
    /// Holds no state besides the two flags, so each answer depends only on the flags, the settings
    /// and the syntax tree it is given.
    /// </summary>
    internal class ObjectInitializerBracePositionProvider
        : IBracePositionProvider<CSharpCodeStyleSettings>
    {
        #region Ctors

        /// <summary>
        /// Forwarded unchanged to BracePositionHelper.IsSingleLineInitializer on every single-line
        /// check.
        /// </summary>
        private readonly bool useCurrentState;
        /// <summary>
        /// When true, single-line segments are formatted even if FormatSingleLineInitializers is
        /// off.
        /// </summary>
        private readonly bool forceFormat;

        /// <summary>
        /// Compared against Ast.GetSyntaxTag results to recognise sibling and parent nodes; every
        /// node lookup below returns Node.None when a tag does not match.
        /// </summary>
        private const int IdentifierNameSyntaxTag = 1;
        private const int AssignSyntaxTag = 17;
        private const int NewNodeSyntaxTag = 63;
        private const int ObjectCreationExpressionSyntaxTag = 259;
        private const int ArgumentsSyntaxTag = 268;
        private const int TypeNameSyntaxTag = 300;
        private const int PredefinedTypeSyntaxTag = 302;
        private const int ObjectInitializerSyntaxTag = 364;

        /// <summary>
        /// Leaves both flags false, so formatting of single-line segments depends on the setting
        /// alone.
        /// </summary>
        public ObjectInitializerBracePositionProvider()
        {
        }

        public ObjectInitializerBracePositionProvider(bool useCurrentState, bool forceFormat)
        {
            this.useCurrentState = useCurrentState;
            this.forceFormat = forceFormat;
        }

        #endregion

        #region IBracePositionProvider<CSharpCodeStyleSettings> Members

        /// <summary>
        /// ShouldIndentBody, ShouldFormatBody and ShouldFormatCloseBrace all use ShouldProcessBody,
        /// so they always agree for a given segment.
        /// </summary>
        public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// Single-line segments are never unwrapped; other segments are unwrapped only when the
        /// simple-block rule applies.
        /// </summary>
        public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (IsSingleLineInitializer(segmentNode, operationContext))
                return false;

            return ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        /// <summary>
        /// A single-line segment that is left alone reports EndOfLine, so its open brace is not
        /// moved; otherwise the configured position is used.
        /// </summary>
        public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (!ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
                return BracePosition.EndOfLine;

            return operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value;
        }

        public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (!ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
                return BracePosition.EndOfLine;

            // EndOfLine is not used for the closing brace: a setting of EndOfLine gives an open
            // brace at EndOfLine and a close brace on its own line.
            if (operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition == BracePosition.EndOfLine)
                return BracePosition.OwnLine;

            return operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value;
        }

        public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// Single-line segments are processed only when forced or enabled by the setting.
        /// Multi-line segments are processed unless they are to be collapsed as a simple block; for
        /// example, with FormatSimpleBlocksOnSingleLine on and three children, this returns false.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
        {
            if (IsSingleLineInitializer(segmentNode, operationContext))
                return forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineInitializers.Value;

            return !ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        /// <summary>
        /// Chooses the node the open brace is positioned after. When an arguments-tagged left
        /// sibling exists, this is its last child, unless its first child is synthetic; then it is
        /// the type-name node, which can be Node.None. Without arguments, it is an assign-tagged
        /// immediate left sibling, or Node.None.
        /// </summary>
        public Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node argumentsNode = GetArgumentsNode(segmentNode, operationContext);
            if (argumentsNode != Node.None)
            {
                if (IsArgumentsNodeSynthetic(argumentsNode, operationContext))
                    return GetTypeNameNode(segmentNode, operationContext);

                Node argumentCloseParentheseNode = GetArgumentsCloseParenthesisNode(argumentsNode, operationContext);
                return argumentCloseParentheseNode;
            }

            Node assignNode = GetAssignNode(segmentNode, operationContext);
            if (assignNode != Node.None)
                return assignNode;

            return Node.None;
        }

        private int GetBaseIndentation(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node parentNode = operationContext.Ast.GetParentNode(node);

            if (parentNode != Node.None)
            {
                int line = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, parentNode);
                Node lastCurrentLineStartParentNode = parentNode;
                while (
                    parentNode != Node.None &&
                    operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, parentNode) == line)
                {
                    lastCurrentLineStartParentNode = parentNode;
                    parentNode = operationContext.Ast.GetParentNode(parentNode);
                }

                return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(lastCurrentLineStartParentNode, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// Returns a shift rather than an absolute column: the base indentation plus the helper's
        /// block brace indentation, minus the brace's current indentation. For example, base 8,
        /// block 4 and brace currently at 12 give 0, meaning no move.
        /// </summary>
        public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            int initializerBraseIndentation = 0;
            int blockBraceIndentation = BracePositionHelper<CSharpCodeStyleSettings>
                .GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int braceIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            bool indentAtInitializer = GetIndentAtInitializerOption(operationContext);

            // IndentAtInitializer measures from the new or identifier anchor node; otherwise it
            // measures from the start of the enclosing line.
            if (indentAtInitializer)
                initializerBraseIndentation = GetIndentationSizeAtInitializer(segmentNode, operationContext);
            else
                initializerBraseIndentation = GetBaseIndentation(segmentNode, operationContext);

            return initializerBraseIndentation + blockBraceIndentation - braceIndentation;
        }

        /// <summary>
        /// Uses the same shift formula as the brace, measured from the first node after the open
        /// brace; an empty body with no such node yields 0.
        /// </summary>
        public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            Node firstNodeAfterOpenBraceNode = GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            if (firstNodeAfterOpenBraceNode == Node.None)
                return 0;

            int blockBodyIndentation = BracePositionHelper<CSharpCodeStyleSettings>
                .GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int bodyInitialIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeAfterOpenBraceNode, operationContext);

            int initializerBrayceIndentation = 0;
            bool indentAtInitializer = GetIndentAtInitializerOption(operationContext);

            if (indentAtInitializer)
                initializerBrayceIndentation = GetIndentationSizeAtInitializer(segmentNode, operationContext);
            else
                initializerBrayceIndentation = GetBaseIndentation(segmentNode, operationContext);

            return initializerBrayceIndentation + blockBodyIndentation - bodyInitialIndentation;
        }

        /// <summary>
        /// These node locators pass straight through to BracePositionHelper; the indentation,
        /// inference and close-brace logic here build on them.
        /// </summary>
        public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
        }

        public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
        }

        #endregion

        #region Learn Methods

        /// <summary>
        /// Returns null for a single-line segment that would not be formatted, so it gives no
        /// evidence. It first compares the open brace with the indentation anchor. If that is
        /// inconclusive, it compares with the first node on the anchor's line.
        /// </summary>
        public BracePosition? InferArrayObjectAndCollectionInitializerBracePosition(
            Node initializerNode, LearnOperationContext<CSharpCodeStyleSettings> context)
        {
            if (!ShouldFormatIfSingleLineInitializer(initializerNode, context))
                return null;

            Node openBraceNode = GetOpenBraceNode(initializerNode, context);
            Node nodeForIndentation = GetNodeForIndentation(initializerNode, context);

            var result = BracePositionCondition.InferBracePosition(openBraceNode, nodeForIndentation, context);
            if (result != null)
                return result;

            // The anchor from GetNodeForIndentation may be Node.None when the parent tag matches
            // neither case.
            Node firstNodeOnLine = context.Maintainer.GetFirstNodeOnLine(context.Ast, nodeForIndentation);
            result = BracePositionCondition.InferBracePosition(openBraceNode, firstNodeOnLine, context);

            return result;
        }

        /// <summary>
        /// Reports true only when the close brace is at NewLine or OwnLine relative to the anchor.
        /// Any other result, including null, gives false, so this never returns null.
        /// </summary>
        public bool? InferIndentAtInitializer(Node initializerNode, LearnOperationContext<CSharpCodeStyleSettings> context)
        {
            Node closeBraceNode = GetCloseBraceNode(initializerNode, context);
            Node nodeForIndentation = GetNodeForIndentation(initializerNode, context);

            BracePosition? inferenceResult = BracePositionCondition.InferBracePosition(closeBraceNode, nodeForIndentation, context);

            if (inferenceResult == BracePosition.NewLine || inferenceResult == BracePosition.OwnLine)
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// Public so callers use the same useCurrentState mode as the decisions inside this
        /// provider.
        /// </summary>
        public bool IsSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, useCurrentState);
        }

        #region Private methods

        /// <summary>
        /// Only the first child is checked; when it is synthetic, the open-brace anchor falls back
        /// to the type-name node.
        /// </summary>
        private bool IsArgumentsNodeSynthetic(Node argumentsNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstChildNode = operationContext.Ast.GetFirstChildNode(argumentsNode);
            return operationContext.Ast.IsSyntheticNode(firstChildNode);
        }

        /// <summary>
        /// The last child of the arguments node is used as the open-brace anchor when the arguments
        /// are not synthetic.
        /// </summary>
        private Node GetArgumentsCloseParenthesisNode(Node argumentsNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetLastChildNode(argumentsNode);
        }

        private bool IsArgumentsNode(Node argumentsNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetSyntaxTag(argumentsNode) == ArgumentsSyntaxTag;
        }

        /// <summary>
        /// Scans every left sibling, nearest first, and returns the first arguments-tagged one, so
        /// other nodes may lie between it and the segment.
        /// </summary>
        private Node GetArgumentsNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(segmentNode);
            while (leftSisterNode != Node.None)
            {
                if (IsArgumentsNode(leftSisterNode, operationContext))
                    return leftSisterNode;

                leftSisterNode = operationContext.Ast.GetLeftSisterNode(leftSisterNode);
            }

            return Node.None;
        }

        /// <summary>
        /// The type-name node must sit immediately left of the arguments node; otherwise the result
        /// is Node.None.
        /// </summary>
        private Node GetTypeNameNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node argumentsNode = GetArgumentsNode(segmentNode, operationContext);
            if (argumentsNode != Node.None)
            {
                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(argumentsNode);
                if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == TypeNameSyntaxTag)
                    return leftSisterNode;
            }

            return Node.None;
        }
        /// <summary>
        /// Unlike GetArgumentsNode, this checks only the immediate left sibling.
        /// </summary>
        private Node GetAssignNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(segmentNode);

            if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == AssignSyntaxTag)
                return leftSisterNode;

            return Node.None;
        }

        private bool GetIndentAtInitializerOption(FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.IndentAtInitializer.Value;
        }

        /// <summary>
        /// With no anchor node, the result is 0 rather than an error.
        /// </summary>
        private int GetIndentationSizeAtInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node nodeForIndentation = GetNodeForIndentation(segmentNode, operationContext);
            if (nodeForIndentation == Node.None)
                return 0;

            return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentation, operationContext);
        }

        /// <summary>
        /// The anchor is chosen by the parent's tag. An object-creation parent uses the new node,
        /// and an object-initializer parent uses the identifier before the assign node. Any other
        /// parent gives Node.None.
        /// </summary>
        private Node GetNodeForIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (operationContext.Ast.GetSyntaxTag(parentNode) == ObjectCreationExpressionSyntaxTag)
            {
                Node newNode = GetNewNode(segmentNode, operationContext);
                return newNode;
            }

            if (operationContext.Ast.GetSyntaxTag(parentNode) == ObjectInitializerSyntaxTag)
            {
                Node identifierNode = GetIdentifierNode(segmentNode, operationContext);
                return identifierNode;
            }

            return Node.None;
        }

        /// <summary>
        /// Tries the type-name path, then the predefined-type path; both require a new-tagged node
        /// immediately to their left.
        /// </summary>
        private Node GetNewNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node typeNameNode = GetTypeNameNode(segmentNode, operationContext);
            if (typeNameNode != Node.None)
            {
                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(typeNameNode);
                if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == NewNodeSyntaxTag)
                    return leftSisterNode;
            }

            Node primitiveTypeNode = GetPrimitiveTypeNode(segmentNode, operationContext);
            if (primitiveTypeNode != Node.None)
            {
                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(primitiveTypeNode);
                if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == NewNodeSyntaxTag)
                    return leftSisterNode;
            }

            return Node.None;
        }

        /// <summary>
        /// Finds the identifier-tagged node directly left of the assign-tagged node, which must
        /// itself be directly left of the segment.
        /// </summary>
        private Node GetIdentifierNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node assignNode = GetAssignNode(segmentNode, operationContext);
            if (assignNode != Node.None)
            {
                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(assignNode);
                if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == IdentifierNameSyntaxTag)
                    return leftSisterNode;
            }

            return Node.None;
        }

        /// <summary>
        /// Mirrors GetTypeNameNode, but matches a predefined-type tag left of the arguments node.
        /// </summary>
        private Node GetPrimitiveTypeNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node argumentsNode = GetArgumentsNode(segmentNode, operationContext);
            if (argumentsNode != Node.None)
            {
                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(argumentsNode);
                if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == PredefinedTypeSyntaxTag)
                    return leftSisterNode;
            }

            return Node.None;
        }

        /// <summary>
        /// The open brace is indented for every position except EndOfLine.
        /// </summary>
        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            if (bracePosition == BracePosition.EndOfLine)
                return false;

            return true;
        }

        /// <summary>
        /// The order of checks matters. A simple block being collapsed never indents its close
        /// brace. A formatted segment with IndentAtInitializer on always indents it, even at
        /// EndOfLine. Otherwise it follows the open-brace rule.
        /// </summary>
        public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            if (ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext))
                return false;

            if (ShouldFormatIfSingleLineInitializer(segmentNode, operationContext) &&
                GetIndentAtInitializerOption(operationContext))
                return true;

            if (bracePosition == BracePosition.EndOfLine)
                return false;

            return true;
        }

        public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldFormatIfSingleLineInitializer(segmentNode, operationContext);
        }

        public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// False only for a single-line segment when neither forceFormat nor
        /// FormatSingleLineInitializers is set.
        /// </summary>
        private bool ShouldFormatIfSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineInitializers.Value ||
                !IsSingleLineInitializer(segmentNode, operationContext);
        }

        /// <summary>
        /// Requires both the setting and a simple block; either one alone does not collapse the
        /// segment.
        /// </summary>
        private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value &&
                IsSimpleInitializerBlock(segmentNode, operationContext);
        }

        /// <summary>
        /// A segment counts as simple only with two or three direct children; for example, four
        /// children do not count.
        /// </summary>
        private bool IsSimpleInitializerBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int childCount = operationContext.Ast.GetChildCount(segmentNode);
            return childCount >= 2 && childCount <= 3;
        }

        #endregion
    }
}
