/*
 * Decides where the braces and body of a JavaScript object literal go and how far they are
 * indented, implementing IBracePositionProvider directly rather than through
 * BlockBracePositionProvider. Whether an initializer is left as it is comes down to one test that
 * combines the forceFormat flag, the FormatSingleLineInitializers setting and
 * BracePositionHelper.IsSingleLineInitializer; the should-format, should-indent-body and
 * brace-position methods all go through it. Placement reads the syntax tree held in the context. A
 * literal whose parent carries tag 140 or 196 counts as nested and is indented by its nesting
 * depth, a literal under a tag-197 parent follows the ArgumentIndent setting, and every other
 * literal defers to BracePositionHelper. The indentation methods return a shift from a node's
 * inferred indentation, not an absolute column.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.WhiteSpace;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class ObjectLiteralsBracePositionProvider : IBracePositionProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Forwarded to IsSingleLineInitializer on every single-line check. Both flags stay false
        /// when the parameterless constructor is used.
        /// </summary>
        private readonly bool useCurrentState;
        /// <summary>
        /// When true, single-line initializers are formatted like any other literal, overriding
        /// both the FormatSingleLineInitializers setting and the single-line test.
        /// </summary>
        private readonly bool forceFormat;

        public ObjectLiteralsBracePositionProvider()
        {
        }

        public ObjectLiteralsBracePositionProvider(bool useCurrentState, bool forceFormat)
        {
            this.useCurrentState = useCurrentState;
            this.forceFormat = forceFormat;
        }

        /// <summary>
        /// Object literal bodies are never unwrapped, whatever the node or settings.
        /// </summary>
        public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return false;
        }

        public bool ShouldFormatBody(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            return ShouldProcessBody(context, initializerNode);
        }

        /// <summary>
        /// Shared by ShouldFormatBody and ShouldIndentBody, so formatting the body and indenting it
        /// always give the same answer.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<JavaScriptCodeStyleSettings> context, Node initializerNode)
        {
            return ShouldProcessSingleLineInitializers(initializerNode, context);
        }

        public bool IsNested(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            // Nesting is judged only from the direct parent's syntax tag. GetNestingLevel repeats
            // this test up the tree to get a depth.
            Node parentNode = context.Ast.GetParentNode(initializerNode);
            int parentNodeKind = context.Ast.GetSyntaxTag(parentNode);

            return parentNodeKind == 140 || parentNodeKind == 196;
        }

        public bool ShouldIndentOpenBrace(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context, BracePosition bracePosition)
        {
            // A literal whose parent has tag 197 never has its opening brace indented; this is
            // checked before the general rule in BracePositionHelper is consulted.
            if (IsParentArgumentsNode(initializerNode, context))
            {
                return false;
            }

            return BracePositionHelper<JavaScriptCodeStyleSettings>.ShouldIndentOpenBrace(initializerNode, context, bracePosition);
        }

        private bool IsParentArgumentsNode(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            Node parentNode = context.Ast.GetParentNode(initializerNode);
            // Node.None is checked first, so a literal without a parent answers false.
            if (parentNode != Node.None && context.Ast.GetSyntaxTag(parentNode) == 197)
            {
                return true;
            }

            return false;
        }

        public bool ShouldIndentCloseBrace(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context, BracePosition bracePosition)
        {
            if (IsParentArgumentsNode(initializerNode, context))
            {
                return false;
            }

            // When nothing forces formatting, the brace sits on the same line and the literal is
            // single-line, the closing brace is left unindented. This check reads the position
            // passed in, not the FormatSingleLineInitializers setting.
            if (!forceFormat && bracePosition == BracePosition.SameLine &&
                BracePositionHelper<JavaScriptCodeStyleSettings>.IsSingleLineInitializer(initializerNode, context, useCurrentState))
            {
                return false;
            }

            return true;
        }

        public bool ShouldIndentBody(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            return ShouldProcessBody(context, initializerNode);
        }

        public BracePosition GetOpenBracePosition(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {            
            // A single-line literal reports SameLine so that it stays on one line, unless
            // forceFormat or FormatSingleLineInitializers asks for it to be formatted.
            // GetCloseBracePosition repeats the same check first.
            if (!forceFormat && 
                !context.Settings.Wrapping.FormatSingleLineInitializers.Value && 
                BracePositionHelper<JavaScriptCodeStyleSettings>.IsSingleLineInitializer(initializerNode, context, useCurrentState))
            {
                return BracePosition.SameLine;
            }

            return context.Settings.BracePositionSettings.ObjectLiteralBracePosition.Value;
        }

        public BracePosition GetCloseBracePosition(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            if (!forceFormat &&
                !context.Settings.Wrapping.FormatSingleLineInitializers.Value &&
                BracePositionHelper<JavaScriptCodeStyleSettings>.IsSingleLineInitializer(initializerNode, context, useCurrentState))
            {
                return BracePosition.SameLine;
            }

            // Once formatting applies, a same-line setting still moves the closing brace to the
            // next line, as the block providers do.
            if (context.Settings.BracePositionSettings.ObjectLiteralBracePosition == BracePosition.SameLine)
            {
                return BracePosition.NextLine;
            }

            return context.Settings.BracePositionSettings.ObjectLiteralBracePosition.Value;
        }

        public Node GetOpenBraceNode(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            // The braces are taken to be the initializer's first and last child nodes.
            return context.Ast.GetFirstChildNode(initializerNode);
        }

        public Node GetCloseBraceNode(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            return context.Ast.GetLastChildNode(initializerNode);
        }

        public Node GetAssignNode(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            Node leftSisterNode = context.Ast.GetLeftSisterNode(initializerNode);

            // Only a left sibling with syntax tag 17 counts as the assign node; otherwise
            // Node.None is returned.
            if (leftSisterNode != Node.None && context.Ast.GetSyntaxTag(leftSisterNode) == 17)
            {
                return leftSisterNode;
            }
            return Node.None;
        }

        public Node GetNodeForOpenBracePosition(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            // The node the opening brace is placed against is chosen in order: first the assign
            // node; then, for nested literals or those under a tag-197 parent, the immediately
            // preceding sibling; otherwise Node.None.
            Node assignNode = GetAssignNode(initializerNode, context);

            if (assignNode != Node.None)
            {
                return assignNode;
            }

            if (IsNested(initializerNode, context) || IsParentArgumentsNode(initializerNode, context))
            {
                return GetNodePrecedingInitializer(initializerNode, context);
            }

            return Node.None;
        }

        public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            // The result is a shift: the target column (the segment's base indentation plus the
            // computed indentation) minus the brace's inferred current indentation. For example,
            // base 4, indentationSize 4, nesting level 2 and a brace at 6 give 4 + 8 - 6 = 6.
            int nodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            int segmentNodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

            int indentation = 0;
            // Nested literals indent their braces by one indentationSize per nesting level. Other
            // literals use the helper's rule for the given brace position.
            if (IsNested(segmentNode, operationContext))
            {
                int nestingLevel = GetNestingLevel(segmentNode, operationContext);
                indentation = indentationSize * nestingLevel;
            }
            else
            {
                indentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            }

            return segmentNodeIndentation + indentation - nodeIndentation;
        }

        public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            Node nodeToPosition = GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            // An empty body has no node to move, so a shift of 0 is returned.
            if (nodeToPosition == Node.None)
            {
                return 0;
            }

            int nodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(nodeToPosition, operationContext);

            int preferedIndentation;
            int baseIndentation;
            // Under a tag-197 parent, the base is taken from another node instead of the literal.
            // Without ArgumentIndent it is the first node on the literal's line plus two indent
            // steps; with it, it is the parent's child at index 1 plus one step.
            if (IsParentArgumentsNode(segmentNode, operationContext))
            {
                Node node;
                if (!operationContext.Settings.Indentation.ArgumentIndent)
                {
                    node = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
                    preferedIndentation = indentationSize * 2;
                }
                else
                {
                    Node parent = operationContext.Ast.GetParentNode(segmentNode);
                    node = GetFirstNodeAfterOpenParenthesis(parent, operationContext);
                    preferedIndentation = indentationSize;
                }

                baseIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(node, operationContext);
            }
            else
            {
                baseIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

                if (IsNested(segmentNode, operationContext))
                {
                    int nestingLevel = GetNestingLevel(segmentNode, operationContext);
                    // The body sits one level deeper than the nested braces. For example, base 0,
                    // indentationSize 4 and level 1 give 8, and a first body node at 2 yields 0 +
                    // 8 - 2 = 6.
                    preferedIndentation = indentationSize * (nestingLevel + 1);
                }
                else
                {
                    preferedIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
                }
            }

            return baseIndentation + preferedIndentation - nodeIndentation;
        }

        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
        }

        public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
        }

        public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return ShouldProcessSingleLineInitializers(segmentNode, operationContext);
        }

        /// <summary>
        /// The bracePosition argument is not used. Both braces follow the same single-line test as
        /// the body.
        /// </summary>
        public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return ShouldProcessSingleLineInitializers(segmentNode, operationContext);
        }

        private bool ShouldProcessSingleLineInitializers(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Processing is skipped only when nothing forces it, the setting is off and the
            // literal is single-line.
            return forceFormat ||
                   operationContext.Settings.Wrapping.FormatSingleLineInitializers.Value
                   ||
                   !BracePositionHelper<JavaScriptCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, useCurrentState);
        }

        private Node GetFirstNodeAfterOpenParenthesis(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Returns the child at index 1 of the given node; GetBodyIndentationSize passes in the
            // literal's parent.
            return operationContext.Ast.GetChildNode(segmentNode, 1);
        }

        private Node GetNodePrecedingInitializer(Node initializerNode, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            return context.Ast.GetLeftSisterNode(initializerNode);
        }

        private int GetNestingLevel(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> context)
        {
            int nestingLevel = 0;
            Node currentNode = node;
            // Climbs while IsNested holds. If the literal's parent has tag 140 and that parent's
            // own parent has tag 196, but the next parent up has neither, the loop runs twice and
            // returns 2. A literal that is not nested yields 0.
            while (IsNested(currentNode, context))
            {
                nestingLevel = nestingLevel + 1;
                currentNode = context.Ast.GetParentNode(currentNode);
            }

            return nestingLevel;
        }
    }
}
