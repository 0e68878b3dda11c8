/*
 * Decides where the braces of a C# array, object or collection initializer go and how far they and
 * the body are indented, answering a brace-position formatter through IBracePositionProvider.
 * Formatting calls combine the single-line, simple-block and brace-position settings from the
 * context with the shape of the syntax tree. The Infer methods run while learning settings from
 * existing code and compare brace nodes against an anchor node. Anchor nodes are found by walking
 * left sisters and parents of the initializer and comparing syntax tags with the constants below.
 * The two constructor flags are the only instance state.
 */
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class ArrayInitializerBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Values compared with Ast.GetSyntaxTag results to recognise the node kinds their names
        /// give; they must match the tag numbering of the syntax tree the context supplies.
        /// </summary>
        private const int AssignTag = 17;
        private const int NewTag = 63;
        private const int RightBracketTag = 153;
        private const int ArrayCreationTag = 258;
        private const int VariableDeclarationTag = 265;
        private const int ObjectInitializerTag = 267;
        private const int VariableDeclarationNameTag = 271;
        private const int TypeNameTag = 300;
        private const int IdentifierTag = 305;
        private const int ArgumentsTag = 323;
        private const int ImplicitArrayCreationTag = 362;
        private const int ArrayInitializerTag = 363;

        /// <summary>
        /// Passed to BracePositionHelper.IsSingleLineInitializer on every single-line check made by
        /// this provider.
        /// </summary>
        private readonly bool useCurrentState;
        /// <summary>
        /// When true, single-line initializers are formatted even if the
        /// FormatSingleLineInitializers setting is off.
        /// </summary>
        private readonly bool forceFormat;

        /// <summary>
        /// Leaves both flags false, so single-line decisions follow the settings alone.
        /// </summary>
        public ArrayInitializerBracePositionProvider()
        {
        }

        public ArrayInitializerBracePositionProvider(bool useCurrentState, bool forceFormat)
        {
            this.useCurrentState = useCurrentState;
            this.forceFormat = forceFormat;
        }

        /// <summary>
        /// A single-line initializer is never unwrapped. Any other initializer is unwrapped only
        /// when FormatSimpleBlocksOnSingleLine is on and the block has two or three children.
        /// </summary>
        public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (IsSingleLineInitializer(segmentNode, operationContext))
            {
                return false;
            }

            return ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        public bool ShouldFormatBody(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            return ShouldProcessBody(context, initializerNode);
        }

        /// <summary>
        /// Shared by ShouldFormatBody, ShouldIndentBody and ShouldFormatCloseBrace, so all three
        /// agree. A single-line initializer is processed only if forced or allowed by the setting.
        /// A multi-line one is processed unless it is a simple block that the settings keep on one
        /// line.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> context, Node initializerNode)
        {
            if (IsSingleLineInitializer(initializerNode, context))
            {
                return forceFormat || context.Settings.BracePositionSettings.FormatSingleLineInitializers.Value;
            }

            return !ShouldFormatOnSingleLineIfSimpleBlock(initializerNode, context);
        }

        /// <summary>
        /// True when the parent is itself an object or array initializer, as for an inner
        /// initializer in a jagged array.
        /// </summary>
        public bool IsNestedInArrayOrObjectInitializer(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var parentNode = context.Ast.GetParentNode(initializerNode);
            return context.Ast.GetSyntaxTag(parentNode) == ObjectInitializerTag
                    || context.Ast.GetSyntaxTag(parentNode) == ArrayInitializerTag;
        }

        /// <summary>
        /// Node and context are not consulted; only a SameLine open brace stays unindented.
        /// </summary>
        public bool ShouldIndentOpenBrace(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context, BracePosition bracePosition)
        {
            if (bracePosition == BracePosition.SameLine)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The checks run in this order. A simple block kept on one line never gets an indented
        /// close brace. ShouldFormatIfSingleLineInitializer is true for every multi-line
        /// initializer, so the SameLine test below is reached only by single-line initializers that
        /// neither forceFormat nor the setting lets be formatted.
        /// </summary>
        public bool ShouldIndentCloseBrace(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context, BracePosition bracePosition)
        {
            if (ShouldFormatOnSingleLineIfSimpleBlock(initializerNode, context))
            {
                return false;
            }

            if (ShouldFormatIfSingleLineInitializer(initializerNode, context))
            {
                return true;
            }

            if (bracePosition == BracePosition.SameLine)
            {
                return false;
            }

            return true;
        }

        public bool ShouldIndentBody(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            return ShouldProcessBody(context, initializerNode);
        }

        /// <summary>
        /// A single-line initializer left alone keeps its open brace on the same line. Every other
        /// initializer takes the configured position.
        /// </summary>
        public BracePosition GetOpenBracePosition(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            if (!ShouldFormatIfSingleLineInitializer(initializerNode, context))
            {
                return BracePosition.SameLine;
            }

            return context.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value;
        }

        /// <summary>
        /// A SameLine setting gives NewLine here. With `new[] { 1,` on the first line, the closing
        /// brace therefore lands on a line of its own. NewLine and other values are returned
        /// unchanged.
        /// </summary>
        public BracePosition GetCloseBracePosition(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            if (!ShouldFormatIfSingleLineInitializer(initializerNode, context))
            {
                return BracePosition.SameLine;
            }

            if (context.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition == BracePosition.SameLine)
            {
                return BracePosition.NewLine;
            }

            return context.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value;
        }

        public bool ShouldIndentAtInitializer(FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.IndentAtInitializer.Value;
        }

        /// <summary>
        /// Returns null for single-line initializers that would not be formatted and for
        /// initializers without an anchor node. It first compares the open brace with the anchor,
        /// the `new` node or the declaration's first child. If that yields nothing, it compares
        /// against the first node on the anchor's line, so an anchor in the middle of a line can
        /// still be matched.
        /// </summary>
        public BracePosition? InferArrayObjectAndCollectionInitializerBracePosition(Node initializerNode, LearnOperationContext<CSharpCodeStyleSettings> context)
        {
            if (!ShouldFormatIfSingleLineInitializer(initializerNode, context))
            {
                return null;
            }

            var openBraceNode = GetOpenBraceNode(initializerNode, context);
            var previousNodeForIndentation = GetNodeForIndentation(initializerNode, context);
            if (previousNodeForIndentation == Node.None)
            {
                return null;
            }

            var bracePosForFirstLine = BracePositionCondition.InferBracePosition(openBraceNode, previousNodeForIndentation, context);
            if (bracePosForFirstLine != null)
            {
                return bracePosForFirstLine;
            }

            var firstNodeOnPreviousNodeLine = context.Maintainer.GetFirstNodeOnLine(context.Ast, previousNodeForIndentation);
            var bracePosForIndentationLine = BracePositionCondition.InferBracePosition(openBraceNode, firstNodeOnPreviousNodeLine, context);
            return bracePosForIndentationLine;
        }

        /// <summary>
        /// Only a missing anchor gives null. A close brace inferred as NewLine or NewLineIndented
        /// relative to the anchor gives true, and any other result, null included, gives false.
        /// </summary>
        public bool? InferIndentAtInitializer(Node initializerNode, LearnOperationContext<CSharpCodeStyleSettings> context)
        {
            var closeBraceNode = GetCloseBraceNode(initializerNode, context);
            var previousNodeForIndentation = GetNodeForIndentation(initializerNode, context);

            if (previousNodeForIndentation == Node.None)
            {
                return null;
            }

            var braceForIndentationLine = BracePositionCondition.InferBracePosition(closeBraceNode, previousNodeForIndentation, context);
            if (braceForIndentationLine == BracePosition.NewLine || braceForIndentationLine == BracePosition.NewLineIndented)
            {
                return true;
            }

            return false;
        }

        public bool IsSingleLineInitializer(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(initializerNode, operationContext, useCurrentState);
        }

        /// <summary>
        /// The braces are taken to be the first and last child of the initializer node.
        /// </summary>
        public Node GetOpenBraceNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            return context.Ast.GetFirstChildNode(initializerNode);
        }

        /// <summary>
        /// Children come from ModificationsMaintainer rather than Ast. Synthetic nodes and the open
        /// brace are skipped, and the first remaining child is returned.
        /// </summary>
        public Node GetFirstNodeAfterOpenBrace(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var childNodes = context.ModificationsMaintainer.GetChildNodes(context.Ast, initializerNode);
            var openBraceNode = GetOpenBraceNode(initializerNode, context);
            var firstSegmentNode = childNodes.FirstOrDefault(x => !context.Ast.IsSyntheticNode(x) && x != openBraceNode);
            return firstSegmentNode;
        }

        /// <summary>
        /// Mirror of GetFirstNodeAfterOpenBrace: the last non-synthetic child other than the close
        /// brace.
        /// </summary>
        public Node GetLastNodeBeforeCloseBrace(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var childNodes = context.ModificationsMaintainer.GetChildNodes(context.Ast, initializerNode);
            var closeBraceNode = GetCloseBraceNode(initializerNode, context);
            var lastSegmentNode = childNodes.LastOrDefault(x => !context.Ast.IsSyntheticNode(x) && x != closeBraceNode);
            return lastSegmentNode;
        }

        public Node GetCloseBraceNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            return context.Ast.GetLastChildNode(initializerNode);
        }

        /// <summary>
        /// Walks left from the initializer and returns the nearest Arguments node. Node.None is
        /// returned once the left sisters run out.
        /// </summary>
        public Node GetArgumentsNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var leftSisterNode = context.Ast.GetLeftSisterNode(initializerNode);
            while (leftSisterNode != Node.None)
            {
                if (IsArgumentsNode(leftSisterNode, context))
                {
                    return leftSisterNode;
                }

                leftSisterNode = context.Ast.GetLeftSisterNode(leftSisterNode);
            }

            return Node.None;
        }

        /// <summary>
        /// Only the immediate left sister is checked, so an `=` further to the left is not found.
        /// </summary>
        public Node GetAssignNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var assignNode = context.Ast.GetLeftSisterNode(initializerNode);

            if (context.Ast.GetSyntaxTag(assignNode) == AssignTag)
            {
                return assignNode;
            }

            return Node.None;
        }

        /// <summary>
        /// The type name must sit immediately left of the Arguments node; otherwise Node.None is
        /// returned.
        /// </summary>
        public Node GetTypeNameNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var argumentsNode = GetArgumentsNode(initializerNode, context);
            if (argumentsNode != Node.None)
            {
                var typeNameNode = context.Ast.GetLeftSisterNode(argumentsNode);
                if (context.Ast.GetSyntaxTag(typeNameNode) == TypeNameTag)
                {
                    return typeNameNode;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Zero when no anchor exists, for example for an initializer nested in another
        /// initializer.
        /// </summary>
        public int GetInitializerIndentation(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var previousNodeForIndentation = GetNodeForIndentation(initializerNode, context);
            if (previousNodeForIndentation == Node.None)
            {
                return 0;
            }

            return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(previousNodeForIndentation, context);
        }

        /// <summary>
        /// Picks the node the open brace is placed relative to, and the first matching case wins.
        /// First comes a `]` directly left of the initializer with an identifier before it. Next,
        /// when an Arguments sister exists, comes its closing bracket, or else the `new` node. Then
        /// come `=` in a field or variable declaration, the `]` of an implicit array creation, and
        /// finally the node just left of a nested initializer. Node.None is returned when nothing
        /// matches.
        /// </summary>
        public Node GetNodeForOpenBracePosition(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var leftSisterNode = context.Ast.GetLeftSisterNode(initializerNode);
            if (leftSisterNode != Node.None && context.Ast.GetSyntaxTag(leftSisterNode) == RightBracketTag)
            {
                var firstLeftSister = context.Ast.GetLeftSisterNode(leftSisterNode);
                if (firstLeftSister != Node.None && context.Ast.GetSyntaxTag(firstLeftSister) == IdentifierTag)
                {
                    return leftSisterNode;
                }
            }

            var argumentsNode = GetArgumentsNode(initializerNode, context);
            if (argumentsNode != Node.None)
            {
                var argumentsRightBracketNode = GetArgumentsRightBracketNode(initializerNode, context);
                if (argumentsRightBracketNode != Node.None)
                {
                    return argumentsRightBracketNode;
                }

                var newNode = GetNewNode(initializerNode, context);
                return newNode;
            }

            if (IsFieldOrVariableAssignment(initializerNode, context))
            {
                var assignNode = GetAssignNode(initializerNode, context);
                if (assignNode != Node.None)
                {
                    return assignNode;
                }
            }

            if (IsImplicitArrayCreation(initializerNode, context))
            {
                var rightBracketNode = GetImplicitArrayCreationRightBracketNode(initializerNode, context);
                return rightBracketNode;
            }

            if (IsNestedInArrayOrObjectInitializer(initializerNode, context))
            {
                var node = context.Ast.GetLeftSisterNode(initializerNode);
                return node;
            }

            return Node.None;
        }

        /// <summary>
        /// Only the immediate left sister is tested; any other tag gives Node.None.
        /// </summary>
        private Node GetImplicitArrayCreationRightBracketNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var leftSisterNode = context.Ast.GetLeftSisterNode(initializerNode);
            if (context.Ast.GetSyntaxTag(leftSisterNode) == RightBracketTag)
            {
                return leftSisterNode;
            }

            return Node.None;
        }

        /// <summary>
        /// With arguments present, the last child of the Arguments node must be the right bracket.
        /// With no children, the initializer's own left sister is tested instead.
        /// </summary>
        private Node GetArgumentsRightBracketNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var argumentsNode = GetArgumentsNode(initializerNode, context);
            if (argumentsNode == Node.None)
            {
                return Node.None;
            }

            Node lastArgment = Node.None;
            if (context.Ast.GetChildCount(argumentsNode) > 0)
            {
                lastArgment = context.Ast.GetLastChildNode(argumentsNode);
            } 
            else
            {
                lastArgment = context.Ast.GetLeftSisterNode(initializerNode); // in case there are no parameters this might be an empty ()
            }

            if (context.Ast.GetSyntaxTag(lastArgment) == RightBracketTag)
            {
                return lastArgment;
            }

            return Node.None;
        }

        /// <summary>
        /// The `new` node must be the first child of the initializer's parent, or Node.None is
        /// returned.
        /// </summary>
        private Node GetNewNode(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var parentNode = context.Ast.GetParentNode(initializerNode);
            var firstChildNode = context.Ast.GetFirstChildNode(parentNode);
            if (context.Ast.GetSyntaxTag(firstChildNode) == NewTag)
            {
                return firstChildNode;
            }

            return Node.None;
        }

        private bool IsImplicitArrayCreation(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var parentNode = context.Ast.GetParentNode(initializerNode);
            return context.Ast.GetSyntaxTag(parentNode) == ImplicitArrayCreationTag;
        }

        /// <summary>
        /// Counts both explicit and implicit array creations, unlike IsImplicitArrayCreation.
        /// </summary>
        private bool IsArrayCreation(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var parentNode = context.Ast.GetParentNode(initializerNode);
            return context.Ast.GetSyntaxTag(parentNode) == ArrayCreationTag
                    || context.Ast.GetSyntaxTag(parentNode) == ImplicitArrayCreationTag;
        }

        /// <summary>
        /// A parent tagged as a variable declaration or a declaration name counts, which covers
        /// fields as well as locals.
        /// </summary>
        private bool IsFieldOrVariableAssignment(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var parentNode = context.Ast.GetParentNode(initializerNode);
            return context.Ast.GetSyntaxTag(parentNode) == VariableDeclarationTag
                   || context.Ast.GetSyntaxTag(parentNode) == VariableDeclarationNameTag;
        }

        public bool IsArgumentsNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            return context.Ast.GetSyntaxTag(node) == ArgumentsTag;
        }

        /// <summary>
        /// Declarations are tested before array creations. For a declaration the anchor is the
        /// parent's first child. For an array creation it is the `new` node, which is Node.None
        /// when `new` is not the parent's first child.
        /// </summary>
        public Node GetNodeForIndentation(Node initializerNode, FormatOperationContext<CSharpCodeStyleSettings> context)
        {
            var parentNode = context.Ast.GetParentNode(initializerNode);
            if (IsFieldOrVariableAssignment(initializerNode, context))
            {
                return context.Ast.GetFirstChildNode(parentNode);
            }

            if (IsArrayCreation(initializerNode, context))
            {
                return GetNewNode(initializerNode, context);
            }

            return Node.None;
        }

        /// <summary>
        /// Climbs from the parent for as long as ancestors start on the parent's start line and
        /// takes the outermost of them. For `var a = new[] { new[] {` the climb passes both
        /// creations and the declaration, so the inner braces indent from the line's start. A node
        /// without a parent gets 0.
        /// </summary>
        private int GetBaseIndentation(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(node);
            if (parent != Node.None)
            {
                var parentStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, parent);
                Node rootInitializer = parent;
                while (parent != Node.None && operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, parent) == parentStartLine)
                {
                    rootInitializer = parent;
                    parent = operationContext.Ast.GetParentNode(parent);
                }

                return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(rootInitializer, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// Returns a difference, not an absolute column: target base plus the offset for the brace
        /// position, minus the brace's current indentation. With base 8, offset 4 and the brace now
        /// at 6, the result is 6. The base comes from the initializer anchor or from the line-start
        /// climb, depending on IndentAtInitializer.
        /// </summary>
        public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            var baseIndentation = 0;
            var bracePositionIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            var braceIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            var indentAtInitializer = ShouldIndentAtInitializer(operationContext);
            if (indentAtInitializer)
            {
                baseIndentation = GetInitializerIndentation(segmentNode, operationContext);
            }
            else
            {
                baseIndentation = GetBaseIndentation(segmentNode, operationContext);
            }

            return baseIndentation + bracePositionIndentation - braceIndentation;
        }

        /// <summary>
        /// Same arithmetic as GetBraceIndentationSize, measured on the first node after the open
        /// brace. It returns 0 when that node is Node.None, so an empty body is left as it is.
        /// </summary>
        public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            var firstNodeAfterOpenBrace = GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            if (firstNodeAfterOpenBrace == Node.None)
            {
                return 0;
            }

            var bodyIndentationSize = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            var nodeIndent = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeAfterOpenBrace, operationContext);
            var baseIndentation = 0;
            var indentAtInitializer = ShouldIndentAtInitializer(operationContext);
            if (indentAtInitializer)
            {
                baseIndentation = GetInitializerIndentation(segmentNode, operationContext);
            }
            else
            {
                baseIndentation = GetBaseIndentation(segmentNode, operationContext);
            }

            return baseIndentation + bodyIndentationSize - nodeIndent;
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

        /// <summary>
        /// The open brace is formatted unless this is a single-line initializer that neither
        /// forceFormat nor the setting allows.
        /// </summary>
        public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldFormatIfSingleLineInitializer(segmentNode, operationContext);
        }

        /// <summary>
        /// bracePosition is ignored; the close brace follows the same rule as the body.
        /// </summary>
        public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// True for any multi-line initializer. For single-line ones it is true only with
        /// forceFormat or FormatSingleLineInitializers on.
        /// </summary>
        private bool ShouldFormatIfSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineInitializers.Value || !IsSingleLineInitializer(segmentNode, operationContext);
        }

        private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value && IsSimpleInitializerBlock(segmentNode, operationContext);
        }

        /// <summary>
        /// With the braces as first and last child, two or three children leave room for at most
        /// one node between them, such as `{ }` or `{ x }`.
        /// </summary>
        private bool IsSimpleInitializerBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int childCount = operationContext.Ast.GetChildCount(segmentNode);
            return childCount >= 2 && childCount <= 3;
        }
    }
}
