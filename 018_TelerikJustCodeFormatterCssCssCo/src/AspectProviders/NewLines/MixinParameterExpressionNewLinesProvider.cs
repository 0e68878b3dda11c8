/*
 * Handles line breaks inside a Less mixin parameter expression. The one-line decision comes from
 * MixinParametersNewLinesProvider.GetFormatOnSingleLineOptionValue, evaluated on an enclosing
 * node. GetNewLineElements passes the segment's parent, and ShouldPlaceNodeOnNewLine passes the
 * node's grandparent. For a node that is one of the listed children these are the same node, so
 * both methods read the same setting.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.Common.Interfaces;
    internal class MixinParameterExpressionNewLinesProvider : NewLinesProvider<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings>
    {
        public override System.Collections.Generic.IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(segmentNode);
            var shouldFormatOnSingleLine = MixinParametersNewLinesProvider.GetFormatOnSingleLineOptionValue(parent, operationContext);
            // When the option is on, the children after the first are listed; otherwise the list
            // is empty, so nothing inside the expression is checked.
            if (shouldFormatOnSingleLine)
            {
                // skip first argument
                return operationContext.Ast.GetChildNodes(segmentNode).Skip(1);
            }

            return Enumerable.Empty<Node>();
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(node);
            var parentsParent = operationContext.Ast.GetParentNode(parent);
            // Node, then the parameter expression, then its parent: this is the node the other
            // method reaches with a single step up from the segment.
            var shouldFormatOnSingleLine = MixinParametersNewLinesProvider.GetFormatOnSingleLineOptionValue(parentsParent, operationContext);
            if (shouldFormatOnSingleLine)
            {
                // False answers that the node is not placed on a new line; null gives no answer
                // for this node.
                return false;
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);
            // The first child has no previous sibling, so the parameter expression's own previous
            // sibling is compared with the node instead.
            if (leftSister == Node.None)
            {
                // we get the parent and then we check for its left sister
                var parent = operationContext.Ast.GetParentNode(node);
                leftSister = operationContext.Ast.GetLeftSisterNode(parent);
            }

            return CssNewLinesHelper.AreTwoNodesOnTheSameLine(leftSister, node, operationContext);
        }
    }
}
