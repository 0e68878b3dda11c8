/*
 * Decides how the braces and body of an anonymous method are positioned, indented, formatted or
 * unwrapped, reading the brace settings from the operation context and leaving most node lookup
 * and indentation inference to BracePositionHelper. The segment node is the method body, and its
 * parent, the anonymous method expression, supplies the delegate keyword and an optional parameter
 * list that anchor the open brace and, when IndentAtAnonymousMethod is on, the target indentation.
 * Two settings combine throughout: single-line anonymous methods are touched only when
 * FormatSingleLineAnonymousMethods is on, and simple blocks stay on one line when
 * FormatSimpleBlocksOnSingleLine is on. Indentation methods return the target column plus the
 * added indentation minus the node's current indentation.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using BracePosition = Telerik.JustCode.CodeStyleSettings.Common.BracePosition;


namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    class AnonymousMethodBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
    {
        public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Indenting the body follows the same decision as formatting it, so the two can't
            // disagree.
            return this.ShouldProcessBody(operationContext, segmentNode);
        }

        public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A method already on one line is never unwrapped; otherwise it is unwrapped only when
            // it is a simple block and the setting for keeping simple blocks on one line is on.
            if (this.IsSingleLineAnonymousMethod(segmentNode, operationContext))
                return false;
            return this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A single-line method with its formatting turned off gets None instead of the
            // configured position.
            if (!this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
                return BracePosition.None;
            return operationContext.Settings.BracePositionSettings.AnonymousMethodBracePosition.Value;
        }

        public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (!this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
                return BracePosition.None;
            // A configured position of None is turned into OwnLine for the close brace only, so
            // the open brace may stay put while the close brace still gets its own line.
            if (operationContext.Settings.BracePositionSettings.AnonymousMethodBracePosition == BracePosition.None)
                return BracePosition.OwnLine;
            return operationContext.Settings.BracePositionSettings.AnonymousMethodBracePosition.Value;
        }

        public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.ShouldProcessBody(operationContext, segmentNode);
        }

        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
        {
            // Single-line methods follow the single-line setting alone; any other body is
            // processed unless it is a simple block that will be kept on one line.
            if (this.IsSingleLineAnonymousMethod(segmentNode, operationContext))
                return operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousMethods.Value;
            return !this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        public Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The segment is the body, so its parent is the anonymous method expression that holds
            // the delegate keyword and parameters.
            var anonymousMethodExpressionNode = operationContext.Ast.GetParentNode(segmentNode);
            Node parameterListNode = this.GetParametersNode(anonymousMethodExpressionNode, operationContext);
            // For `delegate (int x) {`, the open brace is placed relative to the parameter list's
            // close parenthesis; for a bare `delegate {`, relative to the delegate keyword.
            if (parameterListNode != Node.None)
            {
                var parametersCloseParenthesis = this.GetParametersCloseParenthesisNode(parameterListNode, operationContext);
                return parametersCloseParenthesis;
            }
            else
            {
                var delegateNode = this.GetDelegateNode(anonymousMethodExpressionNode, operationContext);
                if (delegateNode != Node.None)
                    return delegateNode;
            }
            return Node.None;
        }

        /// <summary>
        /// Child index 1 of the anonymous method expression is taken as the delegate keyword;
        /// callers still compare the result with Node.None.
        /// </summary>
        private Node GetDelegateNode(Node anonymousMethodNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // the default expression is : delegate
            var delegateNode = operationContext.Ast.GetChildNode(anonymousMethodNode, 1);
            return delegateNode;
            
        }

        private Node GetParametersCloseParenthesisNode(Node parametersNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The last child of the parameter list is taken as its close parenthesis.
            var closeParenthesisNode = operationContext.Ast.GetLastChildNode(parametersNode);
            return closeParenthesisNode;
        }

        private Node GetParametersNode(Node anonymousMethodNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // With fewer than four children the expression is treated as having no parameter list;
            // with four or more, child index 2 is read as the parameters.
            if (operationContext.Ast.GetChildCount(anonymousMethodNode) < 4)
                return Node.None; //delegate node is mandatory

            // the parameter is an optional node
            var parametersNode = operationContext.Ast.GetChildNode(anonymousMethodNode, 2);
            return parametersNode;
        }

        public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            int indentToValue = 0;
            // The added amount comes from the brace position and indentation size, and the
            // subtracted amount is where the brace sits now.
            int addedIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int substractedIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);

            // With IndentAtAnonymousMethod on, the target is the indentation of the delegate
            // keyword's line; otherwise the helper's base indentation for the segment.
            bool indentAtAnonymousMethod = this.GetIndentAtAnonymousMethod(segmentNode, operationContext);
            if (indentAtAnonymousMethod)
            {
                indentToValue = this.GetIndentationSizeAtAnonymousMethod(segmentNode, operationContext);
            }
            else
            {
                indentToValue = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
            }

            // Example: a target of 8, an added 4 and a brace currently at 6 give 8 + 4 - 6 = 6.
            return indentToValue + addedIndentation - substractedIndentation;
        }

        public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            Node firstNode = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);

            // An empty body has no first node, so 0 is returned.
            if (firstNode == Node.None)
                return 0;

            // current indent size coming from the line of the first node in the anonymous method
            int addedIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            // indent size of the line of the first node
            int substractedIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNode, operationContext);

            // expected indent size of the first line in the body of the anonymous method
            int indentToValue = 0;
            bool indentAtAnonymousMethod = this.GetIndentAtAnonymousMethod(segmentNode, operationContext);
            if (indentAtAnonymousMethod)
            {
                indentToValue = this.GetIndentationSizeAtAnonymousMethod(segmentNode, operationContext);
            }
            else
            {
                indentToValue = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
            }

            // Same arithmetic as the brace, but measured from the first node in the body, e.g.
            // target 4, added 4, first node at 12 gives 4 + 4 - 12 = -4.
            return indentToValue + addedIndentation - substractedIndentation;
        }

        #region Get Nodes

        /// <summary>
        /// The node getters in this region all pass straight through to BracePositionHelper.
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

        #endregion Get Nodes

        #region Helpers

        private bool IsSingleLineAnonymousMethod(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, false);
        }

        private bool GetIndentAtAnonymousMethod(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.IndentAtAnonymousMethod.Value;
        }

        private int GetIndentationSizeAtAnonymousMethod(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node nodeForIndentationSize = this.GetNodeForIndentation(segmentNode, operationContext);
            // Without a delegate node the target indentation is 0.
            if (nodeForIndentationSize == Node.None)
                return 0;
            return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentationSize, operationContext);
        }

        /// <summary>
        /// Gets the delegate node from an anonymous method
        /// </summary>
        private Node GetNodeForIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Unlike the open brace anchor, indentation is always taken from the delegate keyword,
            // even when a parameter list exists.
            var anonymousMethodExpressionNode = operationContext.Ast.GetParentNode(segmentNode);
            var delegateNode = this.GetDelegateNode(anonymousMethodExpressionNode, operationContext);
            if (delegateNode != Node.None)
                return delegateNode;
            return Node.None;
        }

        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // The open brace is indented whenever it has any position other than None.
            if (bracePosition == BracePosition.None)
                return false;
            return true;
        }

        public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // A simple block kept on one line, or a skipped single-line method, leaves the close
            // brace unindented before any other check.
            if (this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext)
                || !this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
                return false;
            // IndentAtAnonymousMethod makes the close brace indented even when its position is
            // None.
            if (this.GetIndentAtAnonymousMethod(segmentNode, operationContext))
                return true;
            if (bracePosition == BracePosition.None)
                return false;
            return true;
        }

        public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The open brace is formatted whenever the single-line check allows it, even for a
            // simple block kept on one line.
            return this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext);
        }

        public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // The close brace follows the body decision, so a simple block kept on one line leaves
            // its close brace untouched while its open brace may still be formatted.
            return this.ShouldProcessBody(operationContext, segmentNode);
        }

        private bool ShouldFormatIfSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // False only for a single-line method when FormatSingleLineAnonymousMethods is off.
            return operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousMethods.Value || !this.IsSingleLineAnonymousMethod(segmentNode, operationContext);
        }

        private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Both the setting and the simple-block check must hold; the setting is read first.
            return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value
                && AspectFormatterInteropHelper.IsSimpleBlock(operationContext, segmentNode);
        }

        #endregion Helpers
    }
}
