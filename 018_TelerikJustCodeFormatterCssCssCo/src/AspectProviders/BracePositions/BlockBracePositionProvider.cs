/*
 * Supplies the brace and body layout decisions for CSS and Less rule blocks to the shared
 * brace-position formatter, through the IBracePositionProvider contract. Brace placement and the
 * single-line switch are read from either the Less or the CSS code style settings, depending on
 * which kind the operation context carries. Node lookups and most indentation rules are passed on
 * to CssBracePositionHelper. Indentation sizes are returned as deltas: the target indentation,
 * built from the first node on the rule's line, minus the indentation the node already has.
 * Single-line rules are formatted only when FormatRulesOnSingleLine is enabled.
 */
namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.BracePositions
{
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.Css;
    using Telerik.JustCode.CodeStyleSettings.Less;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

    /// <summary>
    /// Most members are virtual and may be overridden, but ShouldIndentBody, ShouldIndentOpenBrace
    /// and the node lookup methods are not.
    /// </summary>
    internal class BlockBracePositionProvider : IBracePositionProvider<CssBasedLanguagesCodeStyleSettings>
    {
        #region IBracePositionProvider Implementation

        /// <summary>
        /// Block bodies are indented whatever the settings say.
        /// </summary>
        public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// This provider never asks for a body to be unwrapped onto the brace line.
        /// </summary>
        public virtual bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        public virtual BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return this.GetBlocksBracePosition(operationContext);
        }

        public virtual BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // If there's no body ("{}") Telerik JustCode currently treats the braces as the close brace and thus gives us the position for the body. 
            // The position of the close brace doesn't matter because ShouldFormatBody and ShouldFormatCloseBrace return information if those nodes 
            // should be formatted according to FormatRulesOnSingleLine. However in case we have collapsed style we still have to format the brace, so 
            // we use the open brace position as well as the close brace position.
            BracePosition position = this.GetBlocksBracePosition(operationContext);

            // A Same setting is turned into NextLine for the close brace, and every other value
            // passes through unchanged; with Same configured, "a {" keeps its open brace on the
            // selector line while "}" goes on a line of its own.
            if (position == BracePosition.Same)
            {
                return BracePosition.NextLine;
            }

            return position;
        }

        /// <summary>
        /// Casts Settings to the Less type when the interop helper identifies Less settings and to
        /// the CSS type otherwise, because each type carries its own
        /// BracePositionSettings.BlocksBracePosition.
        /// </summary>
        private BracePosition GetBlocksBracePosition(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return ((LessCodeStyleSettings)operationContext.Settings).BracePositionSettings.BlocksBracePosition;
            }
            else
            {
                return ((CssCodeStyleSettings)operationContext.Settings).BracePositionSettings.BlocksBracePosition;
            }
        }

        public virtual bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // A multi-line rule is always formatted; only a single-line rule consults the
            // FormatRulesOnSingleLine setting.
            if (!CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.IsSingleLineRule(segmentNode, operationContext))
            {
                return true;
            }

            return this.GetFormatRulesOnSingleLine(operationContext);
        }

        /// <summary>
        /// Uses the same Less or CSS dispatch as GetBlocksBracePosition, but reads the single-line
        /// switch instead of the brace position.
        /// </summary>
        private bool GetFormatRulesOnSingleLine(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return ((LessCodeStyleSettings)operationContext.Settings).BracePositionSettings.FormatRulesOnSingleLine.Value;
            }
            else
            {
                return ((CssCodeStyleSettings)operationContext.Settings).BracePositionSettings.FormatRulesOnSingleLine.Value;
            }
        }

        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
            BracePosition bracePosition)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
        }

        public virtual bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, 
            BracePosition bracePosition)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.ShouldIndentCloseBrace(segmentNode, operationContext, bracePosition);
        }

        public virtual bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Uses the same test as ShouldFormatBody, so the open brace and the body of a
            // single-line rule are either both formatted or both left alone.
            if (!CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.IsSingleLineRule(segmentNode, operationContext))
            {
                return true;
            }

            return this.GetFormatRulesOnSingleLine(operationContext);
        }

        public virtual bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
            BracePosition bracePosition)
        {
            if (!CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.IsSingleLineRule(segmentNode, operationContext))
            {
                return true;
            }

            // The close brace for css rules should not be formatted and thus moved on a new
            // line if the rule is a single line and the FormatRulesOnSingleLine setting is false.
            return this.GetFormatRulesOnSingleLine(operationContext);
        }

        /// <summary>
        /// Finds the node that the open brace is placed against by walking left from the open brace
        /// past sisters whose code span is empty, and returns the first sister with a non-empty
        /// span. If no such sister exists, or there is no open brace node so the loop never runs,
        /// it falls back to the segment node's own left sister.
        /// </summary>
        public virtual Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            Node openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
            CodeSpan codeSpan = CodeSpan.None;
            Node currentNode = openBraceNode;

            // The loop stops at the first sister with a non-empty span, or when there are no
            // sisters left.
            while (codeSpan.IsEmpty && currentNode != Node.None)
            {
                currentNode = operationContext.Ast.GetLeftSisterNode(currentNode);

                if (currentNode != Node.None)
                {
                    codeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, currentNode);
                }
            }

            if (currentNode == Node.None)
            {
                return operationContext.Ast.GetLeftSisterNode(segmentNode);
            }

            return currentNode;
        }

        private int GetBlockBraceIndentationSize(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
            BracePosition bracePosition, ushort indentationSize)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBraceIndentationSize(segmentNode,operationContext,bracePosition,indentationSize);
        }

        private int GetBlockBodyIndentationSize(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
            BracePosition bracePosition, ushort indentationSize)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
        }

        /// <summary>
        /// Returns how far the brace must move. Because
        /// CssBracePositionHelper.GetBraceIndentationSize yields 0, the target is the base
        /// indentation itself; for a base of 4 and a brace currently at 8, the result is 4 + 0 - 8
        /// = -4, a shift four to the left.
        /// </summary>
        public virtual int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, 
            BracePosition bracePosition, ushort indentationSize)
        {
            int sizeToAdd = this.GetBlockBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int baseIndentation = CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBaseIndentation(segmentNode,operationContext);
            int nodeIndentation = BracePositionHelper<CssBasedLanguagesCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);

            return baseIndentation + sizeToAdd - nodeIndentation;
        }

        public virtual int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, 
            BracePosition bracePosition, ushort indentationSize)
        {
            // The first body node is the open brace's right sister, as found by
            // GetFirstNodeAfterOpenBraceNode.
            Node firstBodyNode = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);

            // An empty body such as "{}" has nothing to indent, so no shift is requested.
            if (firstBodyNode == Node.None)
            {
                return 0;
            }

            int sizeToAdd = this.GetBlockBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int nodeIndentation = BracePositionHelper<CssBasedLanguagesCodeStyleSettings>.InferNodeIndentation(firstBodyNode, operationContext);
            int baseIndentation = CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

            // For example, with a base of 0, a sizeToAdd of 4 from the shared helper and a first
            // body node at 2, the result is 0 + 4 - 2 = 2.
            return baseIndentation + sizeToAdd - nodeIndentation;
        }

        public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            Node openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
            // This takes the immediate right sister without skipping synthetic nodes, unlike
            // CssBracePositionHelper.GetFirstNodeAfterOpenBraceNode.
            Node firstNode = operationContext.Ast.GetRightSisterNode(openBraceNode);

            return firstNode;
        }

        public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
        }

        public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
        }
        #endregion
    }
}
