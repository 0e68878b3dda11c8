/*
 * Decides how a page rule's block is laid out: brace positions, whether braces and body are
 * reformatted, and how far brace and body should move. Settings come from the Less or the CSS
 * brace settings depending on AspectFormatterInteropHelper, and most node lookup and indentation
 * maths go to CssBracePositionHelper and BracePositionHelper. It matches the media rule provider
 * except for the node used to anchor the open brace, which falls back to the first child when the
 * child at index 1 is not in the text. Indentation results are the target indentation minus the
 * node's present one.
 */
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.BracePositions
{
    /// <summary>
    /// Most members are virtual for per-member overrides; ShouldIndentBody, ShouldIndentOpenBrace
    /// and the node getters are fixed.
    /// </summary>
    internal class PageRuleBracePositionProvider : IBracePositionProvider<CssBasedLanguagesCodeStyleSettings>
    {
        #region IBracePositionProvider<...> Members



        /// <summary>
        /// The page rule body is indented unconditionally.
        /// </summary>
        public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// The body is never merged onto the brace line here.
        /// </summary>
        public virtual bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        /// <summary>
        /// The open brace takes the blocks setting unchanged, Auto included.
        /// </summary>
        public virtual BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return this.GetBlocksBracePosition(operationContext);
        }

        public virtual BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var bracePosition = this.GetBlocksBracePosition(operationContext);
            // Only the closing brace maps Auto to its own line; the open brace keeps Auto for
            // later code to handle.
            if (bracePosition == BracePosition.Auto)
            {
                return BracePosition.OwnLine;
            }

            return bracePosition;
        }



        /// <summary>
        /// Anything that is not Less settings is cast to CSS settings, so a third settings type
        /// would throw an invalid cast here.
        /// </summary>
        private BracePosition GetBlocksBracePosition(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return ((LessCodeStyleSettings) operationContext.Settings).BracePositionSettings.BlocksBracePosition;
            }

            return ((CssCodeStyleSettings) operationContext.Settings).BracePositionSettings.BlocksBracePosition;
        }
        /// <summary>
        /// Picks the same settings source as GetBlocksBracePosition and returns the Value of its
        /// single-line switch.
        /// </summary>
        private bool GetFormatRulesOnSingleLine(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return ((LessCodeStyleSettings)operationContext.Settings).BracePositionSettings.FormatRulesOnSingleLine.Value;
            }

            return ((CssCodeStyleSettings)operationContext.Settings).BracePositionSettings.FormatRulesOnSingleLine.Value;
        }

        /// <summary>
        /// Multi-line rules are always formatted; single-line rules only when the single-line
        /// switch is enabled.
        /// </summary>
        public virtual bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (!CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.IsSingleLineRule(segmentNode, operationContext))
            {
                return true;
            }

            return this.GetFormatRulesOnSingleLine(operationContext);
        }

        /// <summary>
        /// Indentation of the open brace depends on its chosen position and is decided by the
        /// shared CSS helper.
        /// </summary>
        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
        }

        public virtual bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.ShouldIndentCloseBrace(segmentNode, operationContext, bracePosition);
        }

        /// <summary>
        /// Uses the same condition as the body and close brace, so the three formatting decisions
        /// stay in step.
        /// </summary>
        public virtual bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (!CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.IsSingleLineRule(segmentNode, operationContext))
            {
                return true;
            }

            return this.GetFormatRulesOnSingleLine(operationContext);
        }

        /// <summary>
        /// The passed bracePosition plays no part in the result.
        /// </summary>
        public virtual bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
                                                  BracePosition bracePosition)
        {
            if (!CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.IsSingleLineRule(segmentNode, operationContext))
            {
                return true;
            }

            return this.GetFormatRulesOnSingleLine(operationContext);
        }

        /// <summary>
        /// When child 1 is not present in the text, the first child is used instead, so the brace
        /// is not anchored to a node that is absent.
        /// </summary>
        public virtual Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // the brace follows the page selector when there is one
            var selectorNode = operationContext.Ast.GetChildNode(segmentNode, 1);
            return operationContext.Ast.DoesTextuallyExist(selectorNode, true) ? selectorNode : operationContext.Ast.GetFirstChildNode(segmentNode);
        }



        /// <summary>
        /// Block-specific brace amount, kept apart from the base indentation added by the caller.
        /// </summary>
        private int GetBlockBraceIndentationSize(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
                                                 BracePosition bracePosition, ushort indentationSize)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
        }

        private int GetBlockBodyIndentationSize(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext,
                                                BracePosition bracePosition, ushort indentationSize)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
        }



        /// <summary>
        /// Example: base 2, block amount 2, brace now at 0 gives 2 + 2 - 0 = 4, so the brace moves
        /// right by four; a negative value moves it left.
        /// </summary>
        public virtual int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            var blockBraceIndentationSize = this.GetBlockBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            var baseIndentationSize = CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
            var braceIndentationSize = BracePositionHelper<CssBasedLanguagesCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            var result = baseIndentationSize + blockBraceIndentationSize - braceIndentationSize;

            return result;
        }

        /// <summary>
        /// Uses the first node after the open brace as the measure of where the body currently
        /// sits.
        /// </summary>
        public virtual int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            var firstNode = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            // With nothing after the open brace, as in an empty block, the body needs no shift.
            if (firstNode == Node.None)
            {
                return 0;
            }

            var blockBodyIndentationSize = this.GetBlockBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            var bodyIndentationSize = BracePositionHelper<CssBasedLanguagesCodeStyleSettings>.InferNodeIndentation(firstNode, operationContext);
            var baseIndentationSize = CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
            // Example: base 4, block amount 4, first body node at 8 gives 4 + 4 - 8 = 0, no
            // change.
            return baseIndentationSize + blockBodyIndentationSize - bodyIndentationSize;
        }

        /// <summary>
        /// The open brace is taken as the child at index 2, whether or not the selector at index 1
        /// exists in the text.
        /// </summary>
        public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetChildNode(segmentNode, 2);
        }

        public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return CssBracePositionHelper<CssBasedLanguagesCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
        }

        /// <summary>
        /// The body's first node is the right sister of that index-2 child; GetBodyIndentationSize
        /// relies on this.
        /// </summary>
        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
            var firstNode = operationContext.Ast.GetRightSisterNode(openBraceNode);
            return firstNode;
        }

        /// <summary>
        /// The node after the segment and the last node before the close brace come from the shared
        /// helper, not from child positions.
        /// </summary>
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
